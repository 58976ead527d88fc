/*
 * Zone that loses the level when tapped and keeps isMustLose true while the pointer presses or
 * moves on it. Generate saves its position and scale, then moves defaultPos to the anchored edge.
 */
using UnityEngine;

public class WhitePlane : GameZone
{
	public enum PlaneAnchored
	{
		PLANE_ANCHORED_LEFT = 0,
		PLANE_ANCHORED_RIGHT = 1,
		PLANE_ANCHORED_TOP = 2,
		PLANE_ANCHORED_DOWN = 3
	};
	public PlaneAnchored planeAnchored;
	public AnimationCurve tremblingCurve;
	public Vector3 tmpScale;
	public Vector3 tmpScaleForClose;
	public Vector3 tmpPosition;
	public Vector3 defaultScale;
	public Vector3 defaultPos;
	public bool isMustLose;

	protected override GameZone Generate ()
	{
		tmpPosition = transform.position;
		defaultPos = tmpPosition;
		tmpScale = transform.localScale;
		defaultScale = tmpScale;
		// The shift is half the scale along the anchored axis: LEFT with x 10 and scale.x 4 gives
		// defaultPos.x 8.
		switch (planeAnchored) {
		case PlaneAnchored.PLANE_ANCHORED_LEFT:
			defaultPos.x -= defaultScale.x / 2;
			break;
		case PlaneAnchored.PLANE_ANCHORED_RIGHT:
			defaultPos.x += defaultScale.x / 2;
			break;
		case PlaneAnchored.PLANE_ANCHORED_TOP:
			defaultPos.y -= defaultScale.y / 2;
			break;
		case PlaneAnchored.PLANE_ANCHORED_DOWN:
			defaultPos.y += defaultScale.y / 2;
			break;
		}
		return this;
	}

	public override void OnTap ()
	{
		// The level loses before the flag is set.
		parentLvl.LoseGame ();
		isMustLose = true;
	}

	public override void OnMove ()
	{
		isMustLose = true;
	}

	public override void OnRelease ()
	{
		isMustLose = false;
	}

	public override void OnFrameUpdate ()
	{
	}
}
