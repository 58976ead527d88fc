using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Two circles lie frozen under a line; touching one starts the physics and the clock. Tilt the
	/// device up (gravity turns upward) or drag them until both have crossed the line.
	/// </summary>
	static Level CirclesOverLine(Transform prefabs)
	{
		Level11 level = Root<Level11>(prefabs, 7, "CirclesOverLine", Level.TaskType.TASK_TIME, 2, "get both circles over the line;tilt or drag");
		level.timeForLvl = 6000;
		level.winPlane = Bar(level.transform, "WinPlane", new Vector3(0, 300, 0), new Vector2(720, 4)).transform;
		level.circles = new CirclePhysic[] { Ball(level.transform, "Circle1", new Vector3(-150, 100, 0)), Ball(level.transform, "Circle2", new Vector3(150, -400, 0)) };
		return level;
	}

	/// <summary>
	/// Blocks stand on a plane below a line; hold a block to charge, let go to jump. A block wins
	/// once it stops (speed under 1) above the line before the time runs out.
	/// </summary>
	static Level JumpBlocks(Transform prefabs)
	{
		Level12 level = Root<Level12>(prefabs, 8, "JumpBlocks", Level.TaskType.TASK_TIME, 8000, "jump a block over the line;it must stop there");
		level.winPlane = Bar(level.transform, "WinPlane", new Vector3(0, -250, 0), new Vector2(720, 4)).transform;
		level.mainGameZone = Scene.Node("Zones", level.transform);
		level.blocks = new JumpBuildBlock[] { Block<JumpBuildBlock>(prefabs, "JumpBlock", Vector3.zero, 10) };
		level.planePrefab = new PlaneForJump[] { Bar(prefabs, "JumpPlane", Vector3.zero, new Vector2(200, 20)) };
		Bar(level.transform, "Plane", new Vector3(0, -410, 0), new Vector2(720, 20));
		Block<JumpBuildBlock>(level.mainGameZone.transform, "Block1", new Vector3(5, -375, 0), 10);
		Block<JumpBuildBlock>(level.mainGameZone.transform, "Block2", new Vector3(-200, -375, 0), 10);
		return level;
	}

	/// <summary>
	/// A block sweeps at the top; a tap drops it and the next one comes. After the first tap the
	/// view climbs: keep the highest dropped block in view until the time is up.
	/// </summary>
	static Level BlockTower(Transform prefabs)
	{
		Level13 level = Root<Level13>(prefabs, 9, "BlockTower", Level.TaskType.TASK_TIME, 6000, "drop the blocks;keep the tower in view");
		level.moveUpSpeed = 200;
		level.isSpawning = true;
		level.mainGameZone = Scene.Node("Zones", level.transform);
		level.blocks = new JumpBuildBlock[] { Block<JumpBuildBlockTower>(prefabs, "TowerBlock", Vector3.zero, 1) };
		level.planePrefab = new PlaneForJump[] { Bar(prefabs, "TowerPlane", Vector3.zero, new Vector2(200, 20)) };
		level.leftPlane = Bar(level.transform, "LeftPlane", new Vector3(-350, 250, 0), new Vector2(20, 500)).gameObject;
		level.rightPlane = Bar(level.transform, "RightPlane", new Vector3(350, 250, 0), new Vector2(20, 500)).gameObject;
		return level;
	}

	/// <summary>
	/// Three blocks on a shelf over a line, held by a stone that cannot jump; make each block jump
	/// off the shelf (below the line) before the time runs out.
	/// </summary>
	static Level KnockBlocks(Transform prefabs)
	{
		Level15 level = Root<Level15>(prefabs, 10, "KnockBlocks", Level.TaskType.TASK_TIME, 6000, "knock the blocks off;the blue one stays");
		level.winPlane = Bar(level.transform, "WinPlane", new Vector3(0, -160, 0), new Vector2(720, 4)).transform;
		level.mainGameZone = Scene.Node("Zones", level.transform);
		Bar(level.transform, "Shelf", new Vector3(0, -210, 0), new Vector2(420, 20));
		for (int i = 1; i <= 3; i++)
			Block<JumpBuildBlockDestroy>(level.mainGameZone.transform, "Block" + i, new Vector3(150 * i - 300, -175, 0), 20);
		Block<JumpBuildBlockDestroy>(level.mainGameZone.transform, "Stone", new Vector3(0, -245, 0), 20).isNoJump = true;
		return level;
	}

	/// <summary>
	/// A circle moved by its body: CirclePhysic leaves the scale alone, so it is set here.
	/// </summary>
	static CirclePhysic Ball(Transform parent, string name, Vector3 position)
	{
		CirclePhysic circle = Circle<CirclePhysic>(parent, name, position, 60, Black);
		circle.transform.localScale = new Vector3(60, 60, 60);
		circle.gameObject.AddComponent<Rigidbody2D>().gravityScale = 20;
		return circle;
	}

	/// <summary>
	/// A 50-unit square block zone on the Black layer with a body that waits (kinematic) until it jumps.
	/// </summary>
	static T Block<T>(Transform parent, string name, Vector3 position, float gravityScale) where T : GameZone
	{
		GameObject node = Scene.Node(name, parent);
		node.tag = "GameZone";
		node.layer = Black;
		node.transform.position = position;
		node.AddComponent<SpriteRenderer>().size = new Vector2(50, 50);
		node.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
		Rigidbody2D body = node.AddComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.gravityScale = gravityScale;
		return node.AddComponent<T>();
	}

	/// <summary>
	/// A plane (a line, a shelf, a wall): a sprite of that size.
	/// </summary>
	static PlaneForJump Bar(Transform parent, string name, Vector3 position, Vector2 size)
	{
		GameObject node = Scene.Node(name, parent);
		node.transform.position = position;
		node.AddComponent<SpriteRenderer>().size = size;
		return node.AddComponent<PlaneForJump>();
	}
}
