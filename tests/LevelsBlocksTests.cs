using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The physics levels (indices 6-9): circles over a line, jump blocks, a block tower and knocking
/// blocks off, won and lost by play, and the rules they rest on.
/// </summary>
public class LevelsBlocksTests
{
	static Level Current => GameController.Instance.currentLevel;

	static T Zone<T>(string name) where T : Component
	{
		return Object.FindObjectsOfType<T>().First(z => z.name == name);
	}

	[Fact]
	public void CirclesOverLineIsLostWhenTheTimeRunsOutAndWonByTiltingUp()
	{
		using (Launch game = Launch.Start(6))
		{
			game.Run("press Circle1", "release", "wait 7.4");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			game.Run("press Circle1", "release", "tilt 0 1", "wait 3");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}

	/// <summary>
	/// Small tilts leave gravity down; a circle that once reached the line counts after it falls
	/// back, and one circle alone is not enough.
	/// </summary>
	[Fact]
	public void CirclesOverLineTiltsOnlyPastTheThresholdsAndCountsEveryCircleThatReachedTheLine()
	{
		using (Launch game = Launch.Start(6))
		{
			game.Run("tilt 0.7 0.5", "press Circle1", "release");
			Assert.Equal(new Vector2(0, -9.8f), Physics2D.gravity);
			game.Run("tilt -0.9 0.6", "wait 0.1");
			Assert.Equal(new Vector2(-8.82f, 5.88f), Physics2D.gravity);
			game.Run("tilt 0 0", "press Circle1", "drag 210 1000", "wait 0.6", "drag 210 400", "wait 0.6", "release");
			Assert.True(Zone<CirclePhysic>("Circle1").transform.position.y + 60 < Current.winPlane.position.y);
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			game.Run("press Circle2", "drag 510 1000", "wait 2.5");
			Assert.Equal(GameController.GameState.Win, GameController.Instance.gameState);
		}
	}

	/// <summary>
	/// A hard jump passes the line without stopping (no win); two taps whose sideways pushes cancel
	/// stop the block at the top of its flight above the line.
	/// </summary>
	[Fact]
	public void JumpBlocksIsLostByAJumpThroughTheLineAndWonByABlockStoppingOverIt()
	{
		using (Launch game = Launch.Start(7))
		{
			game.Run("press Block1", "wait 0.6", "release", "wait 1");
			Assert.True(Zone<JumpBuildBlock>("Block1").transform.position.y > Current.winPlane.position.y);
			game.Run("wait 8.4");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			game.Run("tap Block1", "wait 0.6", "tap Block1", "wait 2");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}

	/// <summary>
	/// The clock waits for the first touch; holding charges the jump up to its cap, a block jumps
	/// toward the centre and turns to the next right angle, where it stops turning.
	/// </summary>
	[Fact]
	public void JumpBlocksChargeWhileHeldJumpTowardTheCentreAndSnapToARightAngle()
	{
		using (Launch game = Launch.Start(7))
		{
			game.Run("wait 1");
			Assert.Equal(8000, Current.progress.GetValue());
			JumpBuildBlock right = Zone<JumpBuildBlock>("Block1"), left = Zone<JumpBuildBlock>("Block2");
			game.Run("press Block1", "wait 1", "release", "tap Block2", "wait 0.5");
			Assert.Equal(-40, right.GetRigidbody2D().velocity.x);
			Assert.InRange(left.GetRigidbody2D().velocity.x, 10, 12);
			Assert.Equal(90, right.transform.eulerAngles.z, 3);
			Assert.Equal(270, left.transform.eulerAngles.z, 3);
			Assert.True(right.GetRigidbody2D().fixedAngle && left.GetRigidbody2D().fixedAngle);
			Assert.InRange(Current.progress.GetValue(), 6000, 7999);
		}
	}

	[Fact]
	public void BlockTowerIsLostWhenTheTowerLeavesTheViewAndWonByDroppingInTime()
	{
		using (Launch game = Launch.Start(8))
		{
			game.Run("tap 100 300", "wait 7");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			game.Run("tap 100 300", "wait 4", "tap 100 300", "wait 3.6");
			game.Ends(GameController.GameState.Win, "WinMenu");
			// The next level is seen from where the climb started.
			Assert.Equal(0, Camera.main.transform.position.y);
		}
	}

	/// <summary>
	/// With a longer wait before the countdown, a tower that leaves the view within it loses too.
	/// </summary>
	[Fact]
	public void BlockTowerLeavingTheViewBeforeWinTimeLoses()
	{
		using (Launch game = Launch.Start(8))
		{
			((Level13)Current).winTime = 10;
			game.Run("tap 100 300", "wait 7");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
		}
	}

	/// <summary>
	/// A block given back to a full pool, and the blocks of a cleared pool, leave the scene.
	/// </summary>
	[Fact]
	public void BlocksThatAFullOrClearedPoolDoesNotKeepLeaveTheScene()
	{
		using (Launch game = Launch.Start(8))
		{
			Pools.JumpBuildBlockPool pool = Current.GetComponentInChildren<Pools.JumpBuildBlockPool>();
			GameObject extra = pool.GetObject(Current.transform).gameObject, kept = pool.GetObject(Current.transform).gameObject;
			pool.poolSize = 1;
			pool.AddToPool(kept.GetComponent<JumpBuildBlock>());
			pool.AddToPool(extra.GetComponent<JumpBuildBlock>());
			game.Run("wait 0.02");
			Assert.True(extra == null);
			Assert.False(kept == null);
			pool.ClearPool();
			game.Run("wait 0.02");
			Assert.True(kept == null);
		}
	}

	/// <summary>
	/// The countdown starts winTime after the first tap; a block that fell out of view goes back to
	/// its pool and comes again as the next waiting block.
	/// </summary>
	[Fact]
	public void BlockTowerCountsDownAfterWinTimeAndReusesBlocksThatFellOutOfView()
	{
		using (Launch game = Launch.Start(8))
		{
			JumpBuildBlockTower first = Object.FindObjectOfType<JumpBuildBlockTower>();
			game.Run("tap 100 300", "wait 0.9");
			Assert.Equal(6000, Current.progress.GetValue());
			Assert.True(first.IsJump());
			game.Run("wait 3.1", "tap 100 300", "wait 2");
			Assert.False(first.gameObject.activeSelf);
			game.Run("tap 100 300", "wait 0.5");
			Assert.True(first.gameObject.activeSelf && !first.IsJump());
			Assert.Equal(Camera.main.transform.position.y + 610, first.transform.position.y, 3);
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
		}
	}

	/// <summary>
	/// The stone cannot jump but lies below the line, so it does not keep the level from a win.
	/// </summary>
	[Fact]
	public void KnockBlocksIsLostWhenTheTimeRunsOutAndWonWhenEveryBlockIsBelowTheLine()
	{
		using (Launch game = Launch.Start(9))
		{
			game.Run("tap Stone", "tap Block1", "wait 1");
			Assert.True(Zone<JumpBuildBlockDestroy>("Stone").GetRigidbody2D().isKinematic);
			Assert.False(Zone<JumpBuildBlockDestroy>("Block1").GetRigidbody2D().isKinematic);
			game.Run("wait 6.4");
			game.Ends(GameController.GameState.Lose, "LoseMenu");
			game.Restart();
			game.Run("tap Block1", "tap Block2", "tap Block3", "wait 2");
			game.Ends(GameController.GameState.Win, "WinMenu");
		}
	}
}
