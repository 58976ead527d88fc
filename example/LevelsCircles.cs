using UnityEngine;

public static partial class Levels
{
	static Level TapCircles(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "TapCircles", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level SavedCircles(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "SavedCircles", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level CountTaps6(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "CountTaps6", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level CountTaps7(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "CountTaps7", Level.TaskType.TASK_NONE, 0, "");
	}

	static Level CountTaps10(Transform prefabs)
	{
		return Root<Level>(prefabs, 0, "CountTaps10", Level.TaskType.TASK_NONE, 0, "");
	}

}
