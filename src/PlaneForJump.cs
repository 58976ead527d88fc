/*
 * Exposes the world-space bounds of the attached SpriteRenderer.
 */
using UnityEngine;

public class PlaneForJump : MonoBehaviour {
	
	private SpriteRenderer _renderer;
	
	void Awake () {
		_renderer = GetComponent<SpriteRenderer>();
	}
	
	public Bounds GetBound () {
		return _renderer.bounds;
	}
}
