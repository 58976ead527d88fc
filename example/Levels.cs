using UnityEngine;

/// <summary>
/// The level prefabs, one of each kind, as GameController.lvlPrefabs holds them. World units are
/// screen pixels: the camera's orthographic size is half the screen height, the origin is the
/// screen's centre. Each level is named "L&lt;number&gt;_&lt;name&gt;", as Level.Awake parses it.
/// </summary>
public static partial class Levels
{
	public const int Black = 8, White = 9;

	public static Level[] Build(Transform prefabs)
	{
		return new Level[]
		{
			HoldCircle(prefabs),
			TapCircles(prefabs),
			SavedCircles(prefabs),
			CountTaps6(prefabs),
			CountTaps7(prefabs),
			CountTaps10(prefabs),
			CirclesOverLine(prefabs),
			JumpBlocks(prefabs),
			BlockTower(prefabs),
			KnockBlocks(prefabs),
			BalanceTower(prefabs),
			MoveTower(prefabs),
			CrossCenter(prefabs),
			ClosingWalls(prefabs),
			MirrorCircle(prefabs),
		};
	}

	/// <summary>
	/// Hold in the black circle until the time runs out; releasing fades to white and loses.
	/// </summary>
	static Level HoldCircle(Transform prefabs)
	{
		Level level = Root<Level>(prefabs, 1, "HoldCircle", Level.TaskType.TASK_TIME, 3000, "hold the circle;don't let go");
		level.gameObject.AddComponent<HoldInCircle>();
		level.gameObject.AddComponent<WhiteOnRelease>().fadeWhiteSpeed = 2f;
		BlackCircleZone zone = Circle<BlackCircleZone>(level.transform, "Circle", new Vector3(0, 0, 0), 150, Black);
		zone.respawnState = GameZone.SpawnState.POS_NO_MOVE;
		return level;
	}

	/// <summary>
	/// A level root with a BoundBack that fills the screen above the banner.
	/// </summary>
	static T Root<T>(Transform prefabs, int number, string name, Level.TaskType task, int limit, string explanation) where T : Level
	{
		GameObject node = Scene.Node("L" + number + "_" + name, prefabs);
		T level = node.AddComponent<T>();
		level.lvlID = number;
		level.lvlName = name;
		level.VersionIndex = "1";
		level.taskType = task;
		level.limit = limit;
		level.explanation = explanation;
		GameObject back = Scene.Node("BoundBack", node.transform);
		back.AddComponent<SpriteRenderer>();
		level.boundBack = back.AddComponent<BoundBack>();
		// Serialized in a scene; Level.Awake fades it before BoundBack.Awake runs.
		Scene.Serialized(level.boundBack, "_renderer", back.GetComponent<SpriteRenderer>());
		level.boundBack.fadeRender = new SpriteRenderer[0];
		return level;
	}

	/// <summary>
	/// A zone tagged "GameZone" on the Black or White layer: a circle whose world radius is its
	/// scale, which GameZone sets from radius each frame.
	/// </summary>
	static T Circle<T>(Transform parent, string name, Vector3 position, float radius, int layer) where T : GameZone
	{
		GameObject node = Scene.Node(name, parent);
		node.tag = "GameZone";
		node.layer = layer;
		node.transform.position = position;
		node.AddComponent<SpriteRenderer>().size = new Vector2(2, 2);
		node.AddComponent<CircleCollider2D>().radius = 1;
		T zone = node.AddComponent<T>();
		zone.zoneType = layer == Black ? GameZone.ZoneType.ZONE_BLACK_CIRCLE : GameZone.ZoneType.ZONE_WHITE_CIRCLE;
		zone.radius = radius;
		zone.ReSpawnStartPos = new Vector3[0];
		zone.ReSpawnEndPos = new Vector3[0];
		BlackCircleZone circle = zone as BlackCircleZone;
		if (circle != null)
		{
			circle.lerpRadiusSpeed = 0.2f;
			circle.minLifeRadius = 10;
			circle.dieCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		}
		return zone;
	}
}
