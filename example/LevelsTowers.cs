using UnityEngine;

public static partial class Levels
{
	static Level BalanceTower(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "BalanceTower", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level MoveTower(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "MoveTower", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level CrossCenter(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "CrossCenter", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level ClosingWalls(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "ClosingWalls", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level MirrorCircle(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "MirrorCircle", Level.TaskType.TASK_NONE, 0, "");
	}

}
