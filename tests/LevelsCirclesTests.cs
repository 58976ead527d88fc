using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The circle levels (indices 0-5): hold, tap, saved and counted circles, won and lost by play.
/// </summary>
public class LevelsCirclesTests
{
	static Level Current => GameController.Instance.currentLevel;

	/// <summary>
	/// The live black circle that a tap can hit: the largest, as the one shrinking away is below 10.
	/// </summary>
	static BlackCircleZone Circle()
	{
		return Object.FindObjectsOfType<BlackCircleZone>().Where(z => z.GetType() == typeof(BlackCircleZone) && z.GetComponent<Collider2D>().enabled)
			.OrderByDescending(z => z.radius).FirstOrDefault();
	}

	static string TapCircle(Launch game)
	{
		return game.Run("tap " + Circle().name);
	}

	[Fact]
	public void HoldCircleIsLostByLettingGoAndWonByHoldingToTheEnd()
	{
		using (Launch game = Launch.Start(0))
		{
			game.Run("press " + Circle().name, "wait 1", "release", "wait 1.5");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			game.Run("press " + Circle().name, "wait 3.2");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}

	[Fact]
	public void TimeTaskCountsDownOnlyWhileTheCircleIsHeld()
	{
		using (Launch game = Launch.Start(0))
		{
			game.Run("tap 40 40", "wait 1");
			Assert.Equal(3000, Current.progress.GetValue());
			Assert.Equal(0f, Current.fadeWhiteFactor);
			game.Run("press 360 640", "wait 1");
			int held = Current.progress.GetValue();
			Assert.InRange(held, 1950, 2050);
			game.Run("drag 40 40", "wait 0.2");
			held = Current.progress.GetValue();
			game.Run("wait 0.1");
			Assert.Equal(held, Current.progress.GetValue());
			Assert.InRange(Current.fadeWhiteFactor, 0.5f, 0.7f);
			game.Run("drag 400 600", "wait 1");
			Assert.InRange(Current.progress.GetValue(), held - 1050, held - 950);
			game.Run("wait 1.3");
			Assert.Equal(0, Current.progress.GetValue());
			Assert.Equal(GameController.GameState.Win, GameController.Instance.gameState);
		}
	}

	/// <summary>
	/// A tap beside the circle while it is still growing: the circle that then grows under the
	/// released pointer has not been touched, so nothing fades.
	/// </summary>
	[Fact]
	public void ACircleGrowingUnderAReleasedPointerIsNotTouched()
	{
		using (Launch game = Launch.Start(0))
		{
			Assert.True(Circle().radius < 145);
			game.Run("tap 505 640", "wait 1");
			Assert.Equal(150, Circle().radius);
			Assert.False(Current.isFirstZoneTapped);
			Assert.Equal(0f, Current.fadeWhiteFactor);
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
		}
	}

	/// <summary>
	/// The background fills the screen above the 32-pixel banner, whatever the camera's size and
	/// the scale the background was placed with.
	/// </summary>
	[Fact]
	public void TheBackgroundFillsTheScreenAboveTheBanner()
	{
		using (Launch game = new Launch())
		{
			GameController.Instance.lvlPrefabs[0].boundBack.transform.localScale = new Vector3(2, 2, 1);
			game.Play(0);
			Bounds back = Current.boundBack.GetBounds();
			Assert.Equal(new Vector3(-360, -608, 0), back.min);
			Assert.Equal(new Vector3(360, 640, 0), back.max);
			Camera.main.orthographicSize = 6.4f;
			game.Run("wait 0.02");
			back = Current.boundBack.GetBounds();
			Assert.Equal(-6.08f, back.min.y, 4);
			Assert.Equal(6.4f, back.max.y, 4);
		}
	}

	/// <summary>
	/// A zone without a prefab copies itself, with its starting radius, and stays on the screen.
	/// </summary>
	[Theory]
	[InlineData(1)]
	[InlineData(14)]
	public void AZoneWithoutAPrefabSpawnsACopyOfItself(int index)
	{
		using (Launch game = Launch.Start(index))
		{
			GameZone zone = Object.FindObjectsOfType<GameZone>().First(z => z.name.StartsWith("Circle"));
			zone.SetPrefab(null, Current, 0);
			zone.SpawnClone();
			GameZone copy = Object.FindObjectsOfType<GameZone>().Single(z => z.name.StartsWith(zone.name) && z != zone);
			Assert.True(zone.gameObject.activeSelf && copy.gameObject.activeSelf);
			Assert.Equal(Current.transform, copy.transform.parent);
		}
	}

	[Fact]
	public void TapCirclesIsLostOnTheWhiteCircleAndWonAtFivePoints()
	{
		using (Launch game = Launch.Start(1))
		{
			Assert.Equal("TAP THE CIRCLES\nGET 5 POINTS", Current.GetComponentInChildren<Tuttorial>().tuttorText.text);
			TapCircle(game);
			game.Run("tap " + Object.FindObjectOfType<WhiteCircleZone>().name);
			Assert.Equal(GameController.GameState.Lose, GameController.Instance.gameState);
			game.Run("wait 1.5");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			for (int i = 0; i < 4; i++)
				TapCircle(game);
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			Assert.Equal(4, Current.progress.GetValue());
			TapCircle(game);
			game.Run("wait 1");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}

	[Fact]
	public void ScoreReachedOnTheFrameTheScreenTurnsWhiteLoses()
	{
		using (Launch game = Launch.Start(1))
		{
			TapCircle(game);
			Current.AddScore(4);
			Current.fadeWhiteFactor = 1;
			game.Run("wait 0.02");
			Assert.Equal(GameController.GameState.Lose, GameController.Instance.gameState);
		}
	}

	/// <summary>
	/// The tapped first circle's successor is respawn 1; each one that shrinks away brings the
	/// next until respawn 3 (respawnTimes), which brings none; then only the fade is left.
	/// </summary>
	[Fact]
	public void UntappedCirclesComeBackOnlyUpToRespawnTimes()
	{
		using (Launch game = Launch.Start(1))
		{
			TapCircle(game);
			HashSet<string> seen = new HashSet<string>();
			for (int i = 0; i < 70; i++)
			{
				game.Run("wait 0.1");
				foreach (BlackCircleZone zone in Object.FindObjectsOfType<BlackCircleZone>())
					seen.Add(zone.name);
			}
			Assert.Equal(new[] { "Circle3", "Circle4", "Circle5", "WhiteCircle2" }, seen.OrderBy(n => n));
			Assert.Null(Circle());
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			game.Run("wait 1.5");
			Assert.Equal(GameController.GameState.Lose, GameController.Instance.gameState);
		}
	}

	/// <summary>
	/// A respawn redraws its point up to five times while it falls within two radii of the old
	/// circle. With radius 120 over a quarter of the points are that close: measuring only the
	/// first point lets about 16 of 200 respawns land there, measuring each almost none.
	/// </summary>
	[Theory]
	[InlineData(GameZone.SpawnState.POS_RND_MOVE)]
	[InlineData(GameZone.SpawnState.POS_RND_NO_MOVE)]
	[InlineData(GameZone.SpawnState.POS_RND_MOVE_RND)]
	public void RespawnedCircleIsRedrawnAwayFromTheOldOne(GameZone.SpawnState state)
	{
		using (Launch game = Launch.Start(1))
		{
			BlackCircleZone prefab = Current.transform.Find("Circle").GetComponent<BlackCircleZone>();
			prefab.respawnState = state;
			prefab.radius = 120;
			GameZone zone = Circle();
			int close = 0;
			for (int i = 0; i < 200; i++)
			{
				GameZone next = GameZone.GetGameZone(zone);
				if (Vector3.Distance(zone.transform.position, next.transform.position) < 240)
					close++;
				zone = next;
			}
			Assert.InRange(close, 0, 3);
		}
	}

	/// <summary>
	/// Taps three circles, noting where each was, then waits for the screen to turn white.
	/// </summary>
	static List<Vector3> TapThreeAndLose(Launch game)
	{
		List<Vector3> places = new List<Vector3>();
		for (int i = 0; i < 3; i++)
		{
			places.Add(Circle().transform.position);
			TapCircle(game);
		}
		game.Run("wait 11");
		game.Ends(GameController.GameState.Lose, "LoseMenu");
		game.Restart();
		return places;
	}

	[Fact]
	public void SavedCirclesComeBackWhereTheyWereOnARetry()
	{
		using (Launch game = Launch.Start(2))
		{
			List<Vector3> first = TapThreeAndLose(game);
			for (int i = 0; i < 4; i++)
			{
				if (i < 3)
					Assert.Equal(first[i], Circle().transform.position);
				TapCircle(game);
			}
			game.Run("wait 1");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}

	[Fact]
	public void SavedCirclesAreDrawnAnewOncePlaysPassTheRepeatCap()
	{
		using (Launch game = Launch.Start(2))
		{
			List<Vector3> first = TapThreeAndLose(game);
			Assert.Equal(first, TapThreeAndLose(game));
			List<Vector3> third = TapThreeAndLose(game);
			for (int i = 0; i < 3; i++)
				Assert.NotEqual(first[i], third[i]);
		}
	}

	static void Taps(Launch game, int count)
	{
		for (int i = 0; i < count; i++)
			game.Run("tap 360 640");
	}

	[Theory]
	[InlineData(3, 14, 15)]
	[InlineData(4, 12, 11)]
	[InlineData(5, 15, 16)]
	public void CountTapsIsWonOnlyAtTheExactCount(int index, int limit, int wrong)
	{
		using (Launch game = Launch.Start(index))
		{
			Taps(game, wrong);
			game.Run("wait 3");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			Taps(game, limit);
			game.Run("wait 3");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}

	[Theory]
	[InlineData(3, "0.8")]
	[InlineData(4, "0.8")]
	[InlineData(5, "1.2")]
	public void TapsStopTheFadeAndTheTrueCountDecidesWhateverTheScoreShows(int index, string pause)
	{
		using (Launch game = Launch.Start(index))
		{
			int limit = Current.limit;
			Taps(game, limit / 2);
			game.Run("wait " + pause);
			float fade = Current.fadeWhiteFactor;
			Assert.InRange(fade, 0.1f, 0.9f);
			Taps(game, limit - limit / 2);
			Assert.True(Current.fadeWhiteFactor < fade);
			Score score = Current.GetComponentInChildren<Score>();
			game.Run("wait 1.2");
			Assert.NotEqual(Current.progress.GetValue().ToString(), score.scoreText.text);
			Assert.Equal(Current.GetScore().ToString(), score.scoreText.text);
			game.Run("wait 2");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}
}
