using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Keep the tower standing for 2 s from the first press on it or its base while gusts push it
	/// sideways; it falls once its top drops below the line. Nothing holds it on its base in the
	/// stand-in, so it sinks from the start: a late first press finds it fallen.
	/// </summary>
	static Level BalanceTower(Transform prefabs)
	{
		LevelBalanceTower level = Root<LevelBalanceTower>(prefabs, 11, "BalanceTower", Level.TaskType.TASK_TIME, 2000, "hold the tower;mind the wind");
		TowersSetUp(level, out level.mainGameZone, out level.tower, out level.baseTower, out level.wind, out level.anchorsTower, out level.anchorsBase, out level.cameraFolowPlanes);
		level.windPower = 10;
		level.windDelay = 1;
		level.windDuration = 0.8f;
		level.windMaxSameDirect = 2;
		return level;
	}

	/// <summary>
	/// Carry the tower right to the flag at x 250 (a score of 25) before its top drops below the
	/// line; the joint pulls nothing in the stand-in, so press the tower itself.
	/// </summary>
	static Level MoveTower(Transform prefabs)
	{
		LevelMoveTower level = Root<LevelMoveTower>(prefabs, 12, "MoveTower", Level.TaskType.TASK_SCORE, 25, "carry the tower;to the flag");
		TowersSetUp(level, out level.mainGameZone, out level.tower, out level.baseTower, out level.wind, out level.anchorsTower, out level.anchorsBase, out level.cameraFolowPlanes);
		level.winPlane2 = TowersBox(level.transform, "Flag", new Vector3(250, 0, 0), new Vector2(4, 1280), 0).gameObject;
		level.windPower = 10;
		level.windDelay = 1;
		level.windDuration = 0.8f;
		// The scrolling background that follows the camera as it moves after the tower.
		GameObject back = Scene.Node("BackScreen", level.transform);
		back.AddComponent<Renderer>().material = new Material();
		back.AddComponent<BackScreenMaker>();
		return level;
	}

	/// <summary>
	/// A tower on a kinematic base (both black zones), joined by a spring with a rope, the line
	/// 40 below the tower's top, and the wind's road; the line and the road follow the camera.
	/// </summary>
	static void TowersSetUp(Level level, out GameObject zones, out BalancedBlock tower, out BalancedBlock baseTower, out WindByTriangle wind, out Transform anchorsTower, out Transform anchorsBase, out GameObject[] follow)
	{
		zones = Scene.Node("Zones", level.transform);
		baseTower = TowersBox(zones.transform, "TowerBase", new Vector3(0, 0, 0), new Vector2(200, 40), Black).gameObject.AddComponent<BalancedBlock>();
		baseTower.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		anchorsBase = Scene.Node("BaseAnchor", baseTower.transform).transform;
		anchorsBase.localPosition = new Vector3(0, 0.5f, 0);
		Transform t = TowersBox(zones.transform, "Tower", new Vector3(0, 80, 0), new Vector2(80, 120), Black);
		t.gameObject.AddComponent<Rigidbody2D>().fixedAngle = true;
		SpringJoint2D joint = t.gameObject.AddComponent<SpringJoint2D>();
		joint.connectedBody = baseTower.GetComponent<Rigidbody2D>();
		joint.anchor = new Vector2(0, -0.5f);
		joint.connectedAnchor = new Vector2(0, 0.5f);
		Scene.Node("Rope", t).AddComponent<LineRenderer>();
		anchorsTower = Scene.Node("TowerAnchor", t).transform;
		anchorsTower.localPosition = new Vector3(0, -0.5f, 0);
		tower = t.gameObject.AddComponent<BalancedBlock>();
		level.winPlane = TowersBox(level.transform, "Line", new Vector3(0, 100, 0), new Vector2(720, 2), 0);
		wind = Scene.Node("Wind", level.transform).AddComponent<WindByTriangle>();
		wind.triangleRoad = TowersBox(wind.transform, "WindRoad", new Vector3(0, 400, 0), new Vector2(720, 60), 0).gameObject;
		follow = new GameObject[] { level.winPlane.gameObject, wind.gameObject };
	}

	/// <summary>
	/// Jump the block across the centre twice; the white lines falling down the centre (one at the
	/// start, then every 4 s or so) lose. A longer hold jumps farther, the longest at 0.45 s.
	/// </summary>
	static Level CrossCenter(Transform prefabs)
	{
		LevelCrossCenter level = Root<LevelCrossCenter>(prefabs, 13, "CrossCenter", Level.TaskType.TASK_SCORE, 2, "jump across;not into the lines");
		level.mainGameZone = Scene.Node("Lines", level.transform);
		Transform block = TowersBox(level.transform, "JumpBlock", new Vector3(-60, -60, 0), new Vector2(40, 40), White);
		block.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		level.jumpBlock = block.gameObject.AddComponent<CrossJump>();
		level.spawnedLine = new LineMove[] { TowersBox(prefabs, "CrossLine", Vector3.zero, new Vector2(12, 200), White).gameObject.AddComponent<LineMove>() };
		level.crossPeriod = 4;
		level.crossSpeed = -4;
		return level;
	}

	/// <summary>
	/// Hold the circle for 6 s while the white walls tremble and close: fake closes stop short,
	/// a full close (2 s after the first press, then every 8 s) shuts the screen. A finger under a
	/// closing wall has half a second to let go; the white stake loses at a touch.
	/// </summary>
	static Level ClosingWalls(Transform prefabs)
	{
		Level level = Root<Level>(prefabs, 14, "ClosingWalls", Level.TaskType.TASK_TIME, 6000, "hold the circle;let go before the walls meet");
		level.gameObject.AddComponent<HoldInCircle>();
		level.gameObject.AddComponent<WhiteOnRelease>().fadeWhiteSpeed = 0.25f;
		Circle<BlackCircleZone>(level.transform, "Circle", Vector3.zero, 100, Black).respawnState = GameZone.SpawnState.POS_NO_MOVE;
		GameObject node = Scene.Node("Walls", level.transform);
		node.tag = "GameZone";
		HorizontalSidePlanes walls = node.AddComponent<HorizontalSidePlanes>();
		walls.leftPlane = TowersWall<WhitePlane>(node.transform, "LeftWall", new Vector3(-320, 0, 0), new Vector2(80, 1280), WhitePlane.PlaneAnchored.PLANE_ANCHORED_LEFT);
		walls.rightPlane = TowersWall<WhitePlane>(node.transform, "RightWall", new Vector3(320, 0, 0), new Vector2(80, 1280), WhitePlane.PlaneAnchored.PLANE_ANCHORED_RIGHT);
		walls.fullColseFirst = 2;
		walls.fullColsePeriod = 8;
		walls.fullCloseRndRange = 0.25f;
		walls.fakeClosePeriodRange = 1.5f;
		walls.maxFakeCloseFactor = 0.5f;
		walls.closeSpeed = 2;
		walls.openSpeed = 2;
		walls.openCurve = walls.closingCurve = AnimationCurve.Linear(0, 0, 1, 1);
		walls.lastChanceDuration = 0.5f;
		TowersWall<WhitePlaneStake>(level.transform, "Stake", new Vector3(0, -440, 0), new Vector2(24, 200), WhitePlane.PlaneAnchored.PLANE_ANCHORED_DOWN).tag = "GameZone";
		return level;
	}

	/// <summary>
	/// Hold the circle for 3.5 s: after 1.5 s it shrinks away and comes back elsewhere, at the
	/// mirrored point when the new spot would overlap the old one; follow it before the screen
	/// turns white.
	/// </summary>
	static Level MirrorCircle(Transform prefabs)
	{
		Level level = Root<Level>(prefabs, 15, "MirrorCircle", Level.TaskType.TASK_TIME, 3500, "hold the circle;follow it");
		level.gameObject.AddComponent<HoldInCircle>();
		level.gameObject.AddComponent<WhiteOnRelease>().fadeWhiteSpeed = 0.5f;
		BlackCircleZoneCanInvPos circle = Circle<BlackCircleZoneCanInvPos>(level.transform, "Circle", new Vector3(120, -200, 0), 140, Black);
		circle.isRespawn = true;
		circle.respawnState = GameZone.SpawnState.POS_RND_NO_MOVE;
		circle.closingThreshold = 1.5f;
		circle.closingRnd = 0.6f;
		circle.dieDuration = 0.4f;
		circle.maxLife = 10;
		circle.lerpRadiusSpeed = 0.2f;
		circle.minLifeRadius = 40;
		circle.dieCurve = AnimationCurve.Linear(0, 0, 1, 1);
		return level;
	}

	/// <summary>
	/// A box of the given world size: a unit sprite and collider scaled to it, on a layer.
	/// </summary>
	static Transform TowersBox(Transform parent, string name, Vector3 position, Vector2 size, int layer)
	{
		GameObject node = Scene.Node(name, parent);
		node.layer = layer;
		node.transform.position = position;
		node.transform.localScale = new Vector3(size.x, size.y, 1);
		node.AddComponent<SpriteRenderer>();
		if (layer == Black)
			node.tag = "GameZone";
		if (layer != 0)
			node.AddComponent<BoxCollider2D>();
		return node.transform;
	}

	static T TowersWall<T>(Transform parent, string name, Vector3 position, Vector2 size, WhitePlane.PlaneAnchored anchored) where T : WhitePlane
	{
		T wall = TowersBox(parent, name, position, size, White).gameObject.AddComponent<T>();
		wall.zoneType = GameZone.ZoneType.ZONE_WHITE_CIRCLE;
		wall.planeAnchored = anchored;
		wall.directSpeed = 8;
		wall.tremblingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		return wall;
	}
}
