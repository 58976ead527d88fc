using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using State = GameController.GameState;

/// <summary>
/// The tower, cross-centre, closing-wall and mirror-circle levels (indices 10-14), won and lost by
/// play, and the rules they rest on.
/// </summary>
public class LevelsTowersTests
{
	static Level Current => GameController.Instance.currentLevel;

	static State Now => GameController.Instance.gameState;

	/// <summary>
	/// Runs frames until the condition holds, at most the given seconds; returns the seconds run.
	/// </summary>
	static float Until(Launch game, Func<bool> done, float most)
	{
		float time = 0;
		for (; !done() && time < most; time += Host.FrameTime)
			game.Run("wait 0.0167");
		Assert.True(done());
		return time;
	}

	static string Name<T>() where T : GameZone
	{
		return UnityEngine.Object.FindObjectOfType<T>().name;
	}

	/// <summary>
	/// Nothing holds the tower on its base in the stand-in, so it sinks from the start: a late
	/// first press finds its top below the line.
	/// </summary>
	[Fact]
	public void BalanceTowerIsLostWhenTheTowerHasSunkAndWonByHoldingOnInTime()
	{
		using (Launch game = Launch.Start(10))
		{
			game.Run("wait 3", "press TowerBase", "wait 0.05");
			Assert.Equal(State.Lose, Now);
			game.Run("release", "wait 1.2");
			game.Ends(State.Lose, "LoseMenu");
			game.Restart();
			game.Run("press TowerBase", "drag 420 640", "wait 1.9");
			Assert.Equal(State.Play, Now);
			game.Run("wait 0.5");
			game.Ends(State.Win, "WinMenu");
		}
	}

	/// <summary>
	/// windMaxSameDirect is 2 and windPower 10: a third gust the same way turns, a repeat is
	/// halved; a gust pushes the tower with ten times its eased power.
	/// </summary>
	[Fact]
	public void GustsTurnAfterTwoTheSameWayTheRepeatIsWeakerAndTheyPushTheTower()
	{
		using (Launch game = Launch.Start(10))
		{
			LevelBalanceTower level = (LevelBalanceTower)Current;
			FieldInfo target = typeof(WindByTriangle).GetField("power", BindingFlags.NonPublic | BindingFlags.Instance);
			float last = 0;
			int run = 0;
			for (int i = 0; i < 60; i++)
			{
				level.MakeWind();
				float power = (float)target.GetValue(level.wind);
				run = Math.Sign(power) == Math.Sign(last) ? run + 1 : 1;
				Assert.InRange(run, 1, 2);
				if (i > 0)
					Assert.InRange(Math.Abs(power), 5f / run, 10f / run);
				last = power;
			}
			level.CancelInvoke();
			Rigidbody2D tower = level.tower.GetRigidbody2D();
			level.wind.MakeWind(5, 10);
			game.Run("wait 1");
			Assert.InRange(tower.velocity.x, 35f, 42f);
			level.wind.MakeWind(-5, 10);
			game.Run("wait 2");
			Assert.InRange(tower.velocity.x, -42f, -35f);
		}
	}

	/// <summary>
	/// The rope hangs while the pressed base stays within 20 of the tower's anchor; on release the
	/// camera eases to the base, the line following it, and goes back to the centre at the end.
	/// </summary>
	[Fact]
	public void PressHangsTheRopeUntilTheBaseStraysAndTheCameraFollowsTheRelease()
	{
		using (Launch game = Launch.Start(10))
		{
			LevelBalanceTower level = (LevelBalanceTower)Current;
			GameObject rope = level.tower.transform.Find("Rope").gameObject;
			Assert.False(rope.activeSelf);
			game.Run("press TowerBase", "drag 370 640", "wait 0.05");
			Assert.True(rope.activeSelf);
			game.Run("drag 400 640", "wait 0.05");
			Assert.False(rope.activeSelf);
			game.Run("release", "wait 1");
			Assert.InRange(Camera.main.transform.position.x, 39.5f, 40f);
			Assert.Equal(Camera.main.transform.position.x, level.winPlane.position.x);
			game.Run("wait 1.5");
			Assert.Equal(State.Win, Now);
			Assert.Equal(0f, Camera.main.transform.position.x);
		}
	}

	/// <summary>
	/// Carrying only the base leaves the tower to sink (the joint pulls nothing in the stand-in);
	/// carrying the tower itself past the flag wins.
	/// </summary>
	[Fact]
	public void MoveTowerIsLostCarryingTheBaseAloneAndWonCarryingTheTowerPastTheFlag()
	{
		using (Launch game = Launch.Start(11))
		{
			game.Run("press TowerBase", "drag 560 640", "wait 4", "release");
			game.Ends(State.Lose, "LoseMenu");
			game.Restart();
			game.Run("press Tower", "drag 500 640", "release", "wait 0.2");
			Assert.Equal(State.Play, Now);
			float cameraX = Camera.main.transform.position.x;
			Assert.InRange(cameraX, 50, 140);
			Assert.Equal(cameraX, Current.GetComponentInChildren<BackScreenMaker>().transform.position.x);
			game.Run("press Tower", "drag 640 640", "wait 0.05");
			Assert.Equal(State.Win, Now);
			Assert.Equal(38, Current.progress.GetValue());
			game.Run("wait 0.5");
			game.Ends(State.Win, "WinMenu");
		}
	}

	[Fact]
	public void CrossCenterIsLostJumpingIntoTheLineAndWonJumpingThereAndBackBetweenLines()
	{
		using (Launch game = Launch.Start(12))
		{
			game.Run("press 360 200", "wait 0.45", "release", "wait 0.3");
			Assert.Equal(State.Lose, Now);
			game.Run("wait 1.2");
			game.Ends(State.Lose, "LoseMenu");
			game.Restart();
			game.Run("wait 0.6", "press 360 200", "wait 0.65", "release", "wait 0.1", "press 360 200", "wait 0.45");
			Assert.Equal(1, Current.progress.GetValue());
			game.Run("release", "wait 0.6");
			game.Ends(State.Win, "WinMenu");
		}
	}

	/// <summary>
	/// The 40 wide block scores once its far edge is past x 0, then only after crossing back.
	/// </summary>
	[Fact]
	public void CrossingScoresOnceTheWholeBlockIsOverAndThenOnlyBackFromTheOtherSide()
	{
		using (Launch game = Launch.Start(12))
		{
			Transform block = ((LevelCrossCenter)Current).jumpBlock.transform;
			float[] places = { 19, 20, 300, -19, -20, -300, 20 };
			int[] scores = { 0, 1, 1, 1, 2, 2, 3 };
			for (int i = 0; i < places.Length; i++)
			{
				block.position = new Vector3(places[i], -60, 0);
				game.Run("wait 0.0167");
				Assert.Equal(scores[i], Current.progress.GetValue());
			}
		}
	}

	static bool Caught(HorizontalSidePlanes walls)
	{
		return walls.leftPlane.isMustLose || walls.rightPlane.isMustLose;
	}

	/// <summary>
	/// Held under the meeting walls, the round is lost lastChanceDuration (0.5 s) later; letting
	/// go within it and pressing again once they have opened wins. The next full close is 8 s
	/// later (fullColsePeriod), after the win.
	/// </summary>
	[Fact]
	public void ClosingWallsAreLostHeldUnderThemPastTheGraceAndWonLettingGoWithinIt()
	{
		using (Launch game = Launch.Start(13))
		{
			HorizontalSidePlanes walls = Current.GetComponentInChildren<HorizontalSidePlanes>();
			game.Run("press " + Name<BlackCircleZone>());
			Until(game, () => Caught(walls), 4);
			Assert.InRange(Until(game, () => Now == State.Lose, 1), 0.45f, 0.6f);
			game.Run("wait 1.2", "release");
			game.Ends(State.Lose, "LoseMenu");
			game.Restart();
			walls = Current.GetComponentInChildren<HorizontalSidePlanes>();
			game.Run("press " + Name<BlackCircleZone>());
			Until(game, () => Caught(walls), 4);
			game.Run("wait 0.3", "release");
			Assert.False(Caught(walls));
			Until(game, () => walls.leftPlane.transform.localScale.x < 100, 1);
			game.Run("press " + Name<BlackCircleZone>(), "wait 4");
			game.Ends(State.Win, "WinMenu");
		}
	}

	/// <summary>
	/// The first full close comes fullColseFirst (2 s) after the first press, the next one
	/// fullColsePeriod (8 s) after it, each ±0.25 s and after any fake close under way.
	/// </summary>
	[Fact]
	public void FullClosesAfterTheFirstComeFullColsePeriodApart()
	{
		using (Launch game = Launch.Start(13))
		{
			Current.GetComponent<WhiteOnRelease>().fadeWhiteSpeed = 0;
			HorizontalSidePlanes walls = Current.GetComponentInChildren<HorizontalSidePlanes>();
			Func<bool> shut = () => walls.leftPlane.transform.localScale.x >= 359;
			game.Run("tap " + Name<BlackCircleZone>());
			Assert.InRange(Until(game, shut, 4), 2.2f, 3.8f);
			game.Run("wait 0.1");
			Assert.InRange(Until(game, shut, 10), 7.6f, 9.3f);
			Assert.Equal(State.Play, Now);
		}
	}

	/// <summary>
	/// The circle shrinks away and comes back elsewhere: staying put turns the screen white,
	/// following it wins (the last level: the completion screen).
	/// </summary>
	[Fact]
	public void MirrorCircleIsLostStayingWhereItWasAndWonFollowingIt()
	{
		using (Launch game = Launch.Start(14))
		{
			string first = Name<BlackCircleZoneCanInvPos>();
			game.Run("press " + first, "wait 2.6");
			Assert.NotEqual(first, Name<BlackCircleZoneCanInvPos>());
			Assert.Equal(State.Play, Now);
			game.Run("wait 2.5", "release");
			game.Ends(State.Lose, "LoseMenu");
			game.Restart();
			game.Run("press " + Name<BlackCircleZoneCanInvPos>(), "wait 2.6");
			game.Run("drag " + Name<BlackCircleZoneCanInvPos>(), "wait 2");
			game.Ends(State.Win, "ComplitedMenu");
		}
	}

	/// <summary>
	/// A respawn whose random point lies within two radii (280) of the old circle comes back at
	/// the old circle's point mirrored through the centre.
	/// </summary>
	[Fact]
	public void ACircleThatWouldOverlapTheOldOneComesBackAtTheMirroredPoint()
	{
		using (Launch game = Launch.Start(14))
		{
			GameZone zone = UnityEngine.Object.FindObjectOfType<BlackCircleZoneCanInvPos>();
			int mirrored = 0;
			for (int i = 0; i < 100; i++)
			{
				GameZone next = GameZone.GetGameZone(zone);
				Vector3 old = zone.transform.position, now = next.transform.position;
				if (now.x == -old.x && now.y == -old.y)
					mirrored++;
				else
					Assert.True(Vector3.Distance(old, now) >= 280);
				zone = next;
			}
			Assert.InRange(mirrored, 10, 90);
		}
	}
}
