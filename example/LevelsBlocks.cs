using UnityEngine;

public static partial class Levels
{
	static Level CirclesOverLine(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "CirclesOverLine", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level JumpBlocks(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "JumpBlocks", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level BlockTower(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "BlockTower", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level KnockBlocks(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "KnockBlocks", Level.TaskType.TASK_NONE, 0, "");
	}

}
