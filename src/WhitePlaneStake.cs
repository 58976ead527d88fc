/*
 * Stricter white plane where a tap, move or release each loses, through parentLvl or, when it is
 * unset, the GameController's current level; only a tap sets isMustLose.
 */
using UnityEngine;

public class WhitePlaneStake : WhitePlane
{
	public override void OnTap()
	{
		if (parentLvl) {
			parentLvl.LoseGame ();
		} else {
			Singleton<GameController>.Instance.currentLevel.LoseGame ();
		}
		isMustLose = true;
	}

	public override void OnMove()
	{
		if (parentLvl) {
			parentLvl.LoseGame ();
		} else {
			Singleton<GameController>.Instance.currentLevel.LoseGame ();
		}
	}

	public override void OnRelease()
	{
		if (parentLvl) {
			parentLvl.LoseGame ();
		} else {
			Singleton<GameController>.Instance.currentLevel.LoseGame ();
		}
	}

	public override void OnFrameUpdate() { }
}
