/*
 * Resizes a background renderer to cover the main camera's view and moves it along x with the
 * camera, tiling its texture rather than stretching it. FirstReScale measures the unscaled size
 * once and then calls updateScale.
 */
using UnityEngine;

public class BackScreenMaker : BoundBack {
	public Renderer _renderer3D;
	public bool isYScale;
	private Vector3 startScale;
	override protected void updateScale () {
		Vector3 posCache = Camera.main.transform.position;
		// The camera is moved to the origin while measuring, so the top-right corner is half the
		// visible size; for example, (5, 3) gives a 10 by 6 area.
		Camera.main.transform.position=Vector3.zero;

		Vector3 rightTop = Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width, Screen.height));
		Vector2 backSize = 2 * rightTop;

												 
		if (isYScale)
			tmpScale.Set (backSize.x / default_size.x, backSize.y / default_size.y, 1);
		else
			tmpScale.Set (backSize.x / default_size.x, startScale.y, 1);
		transform.localScale = tmpScale;
		Camera.main.transform.position=posCache;
		// The texture repeats in step with the growth from the starting x scale, so 5 / 2.5 gives
		// 2 repeats, and its offset scrolls with the camera.
		float d=tmpScale.x/startScale.x;
		_renderer3D.material.mainTextureScale=new Vector2(d,1);
		_renderer3D.material.mainTextureOffset=new Vector2(posCache.x/startScale.x,0);

		Vector3 pos = transform.position;
		pos.x=posCache.x;
		transform.position=pos;
	}
	override protected void FirstReScale ()
	{
		if (!isFirstRescale) {
			isFirstRescale = true;
			startScale = transform.localScale;
			transform.localScale=Vector3.one;
			_renderer3D = GetComponent<Renderer> ();
			default_size = _renderer3D.bounds.size;

			// A zero size would make the scale division blow up, so 1 is used instead.
			if (default_size.x <= 0)
				default_size.x = 1;
			if (default_size.y <= 0)
				default_size.y = 1;
				

			updateScale ();
		}
	}
	void OnDrawGizmos(){

		if (_renderer3D != null) {
		Bounds _b =   _renderer3D.bounds;

			Gizmos.DrawWireCube (_b.center, _b.size);
		}

	}
}
