/*
 * A physics block for a GameZone that can hang from a SpringJoint2D. Awake caches the joint, its
 * connected object and a child LineRenderer. Each frame the joint is drawn as a line. During Play,
 * the block is also passed to the current level's win check, and the joint is switched off for
 * good once the block falls too far below the connected object or drifts too far from it.
 */
using UnityEngine;


public class BalancedBlock : GameZone
{
	protected Rigidbody2D _rigidbody2D;
	public SpringJoint2D towerJoint { get; set;}
	protected SpriteRenderer _renderer;
	protected Quaternion tmpQuterion;

	public delegate void JumpCallback();
	public JumpCallback _jumpCallback;

	protected Color tmpColor = Color.white;
	protected float maxSize = 10;

	public bool canUnJoint;
	public bool foreferUnJoint {get; set;}

	protected LineRenderer lineRenderer;
	protected GameObject jointTo;

	void Awake()
	{
		foreferUnJoint = false;

		towerJoint = GetComponent<SpringJoint2D> ();
		if (towerJoint != null) {
			// Assumes the joint has a connected body; its object is cached once and used in the
			// break checks in OnFrameUpdate.
			jointTo = towerJoint.connectedBody.gameObject;
			lineRenderer = GetComponentInChildren<LineRenderer> ();
		}

		tmpQuterion = Quaternion.identity;
		_renderer = GetComponent<SpriteRenderer>();
		_rigidbody2D = GetComponent<Rigidbody2D>();
		Vector2 tmpPhys = _renderer.bounds.size;
		// Larger sprite dimension in world units, e.g. bounds 2 by 3 gives 3.
		maxSize = Mathf.Max (tmpPhys.x, tmpPhys.y);
	}

	protected override GameZone Generate ()
	{
		Vector2 tmpPhys = _renderer.bounds.size;
		maxSize = Mathf.Max (tmpPhys.x, tmpPhys.y);
		tmpColor = Color.white;
		_jumpCallback = null;
		maxSize = 10;
		// Returns this block itself, not a copy.
		return this;
	}
	public override void OnFrameUpdate ()
	{
		if (towerJoint != null) {
			// Both ends are the joint anchors converted to world space. The line is hidden when
			// the joint is disabled, and this runs in every game state.
			lineRenderer.SetPosition (0, transform.TransformPoint (towerJoint.anchor));
			lineRenderer.SetPosition (1, towerJoint.connectedBody.gameObject.transform.TransformPoint (towerJoint.connectedAnchor));
			lineRenderer.gameObject.SetActive (towerJoint.enabled);
		}


		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
			return;

		tmpPos = transform.position;

		if (Singleton<GameController>.Instance.currentLevel != null) {
			Singleton<GameController>.Instance.currentLevel.CheckZoneForWin (this);
		}

		// Example: connected object at y = 10 and this block at y = 4.9 is more than 5 below, so
		// the joint is disabled and foreferUnJoint set; nothing here turns it back on.
		if (canUnJoint && towerJoint != null) {
			if (transform.position.y < jointTo.transform.position.y - 5) {
				foreferUnJoint = true;
				towerJoint.enabled = false;
			} else if (Vector3.Distance (transform.position, jointTo.transform.position) > 30) {
				foreferUnJoint = true;
				towerJoint.enabled = false;
			}
		}
	}

	public Rigidbody2D GetRigidbody2D()
	{
		return _rigidbody2D;
	}

	public override Bounds GetBound()
	{
		return _renderer.bounds;
	}
}
