using UnityEngine;
using UnityEngine.UI;

public static partial class Levels
{
	/// <summary>
	/// Tap 5 black circles before the screen turns white (8 s from the first tap). Untapped circles
	/// shrink away and come back only 3 times in all; the white circle loses at once.
	/// </summary>
	static Level TapCircles(Transform prefabs)
	{
		Level level = Root<Level>(prefabs, 2, "TapCircles", Level.TaskType.TASK_SCORE, 5, "tap the black circles;never the white one");
		level.isSkipForShare = false;
		level.gameObject.AddComponent<TapHideCircle>();
		level.gameObject.AddComponent<WhiteOnRelease>().fadeWhiteSpeed = 0.125f;
		BlackCircleZone circle = CirclesRespawning(level, "Circle", 90, GameZone.SpawnState.POS_RND_NO_MOVE);
		circle.closingThreshold = 1;
		circle.closingRnd = 0.6f;
		circle.dieDuration = 0.3f;
		circle.respawnTimes = 3;
		Circle<WhiteCircleZone>(level.transform, "WhiteCircle", new Vector3(0, 480, 0), 50, White).respawnState = GameZone.SpawnState.POS_NO_MOVE;
		Tuttorial tutorial = CirclesZone<Tuttorial>(level, "Tuttorial", new Vector3(0, -300, 0));
		tutorial.tuttorText = Scene.AddText(tutorial.gameObject, "TUTORIAL_TEXT");
		CirclesScore(level);
		return level;
	}

	/// <summary>
	/// Tap 4 drifting circles within 10 s of the first tap; on the first two plays of a launch the
	/// circles come back where they were.
	/// </summary>
	static Level SavedCircles(Transform prefabs)
	{
		Level5 level = Root<Level5>(prefabs, 3, "SavedCircles", Level.TaskType.TASK_SCORE, 4, "they come back;where they were");
		level.maxRepeatedTimes = 2;
		level.gameObject.AddComponent<TapHideCircle>();
		level.gameObject.AddComponent<WhiteOnRelease>().fadeWhiteSpeed = 0.1f;
		BlackCircleZone circle = CirclesRespawning(level, "Circle", 70, GameZone.SpawnState.POS_RND_MOVE_RND);
		circle.isStartAsRspawn = true;
		circle.directSpeed = 1;
		circle.saveID = 1;
		return level;
	}

	/// <summary>
	/// Tap exactly 14 times, then wait: the shown score starts to lie after about 3 taps.
	/// </summary>
	static Level CountTaps6(Transform prefabs)
	{
		Level6 level = Root<Level6>(prefabs, 4, "CountTaps", Level.TaskType.TASK_SCORE, 14, "count your taps;don't trust the score");
		level.scoreText = CirclesScore(level);
		level.firstBreakScore = 3;
		level.maxUnShiftedChainSize = 4;
		level.thresholdShowScore = 0.5f;
		level.fadeWhiteSpeed = 0.03f;
		return level;
	}

	/// <summary>
	/// Tap exactly 12 times; each pause adds a lie to the shown score and starts the fade, which
	/// a tap stops.
	/// </summary>
	static Level CountTaps7(Transform prefabs)
	{
		Level7 level = Root<Level7>(prefabs, 5, "CountInBursts", Level.TaskType.TASK_SCORE, 12, "count your taps;pauses lie");
		level.scoreText = CirclesScore(level);
		level.firstBreakScore = 3;
		level.thresholdShowScore = 0.5f;
		level.fadeWhiteSpeed = 0.02f;
		return level;
	}

	/// <summary>
	/// Tap exactly 15 times, like CountInBursts with a longer pause before the score shows.
	/// </summary>
	static Level CountTaps10(Transform prefabs)
	{
		Level10 level = Root<Level10>(prefabs, 6, "CountToFifteen", Level.TaskType.TASK_SCORE, 15, "fifteen;not one more");
		level.scoreText = CirclesScore(level);
		level.firstBreakScore = 5;
		level.thresholdShowScore = 1;
		level.fadeWhiteSpeed = 0.025f;
		return level;
	}

	/// <summary>
	/// A respawning black circle at the centre that dies away at radius -1 without a second spawn.
	/// </summary>
	static BlackCircleZone CirclesRespawning(Level level, string name, float radius, GameZone.SpawnState state)
	{
		BlackCircleZone circle = Circle<BlackCircleZone>(level.transform, name, Vector3.zero, radius, Black);
		circle.isRespawn = true;
		circle.respawnState = state;
		circle.respawnDelay = -1;
		return circle;
	}

	static Score CirclesScore(Level level)
	{
		Score score = CirclesZone<Score>(level, "Score", new Vector3(0, 300, 0));
		score.scoreText = Scene.AddText(score.gameObject, null);
		return score;
	}

	static T CirclesZone<T>(Level level, string name, Vector3 position) where T : GameZone
	{
		GameObject node = Scene.Node(name, level.transform);
		node.transform.position = position;
		T zone = node.AddComponent<T>();
		zone.zoneType = GameZone.ZoneType.ZONE_TUTTOR_TEXT;
		return zone;
	}

}
