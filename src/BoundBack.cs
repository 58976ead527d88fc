/*
 * Sizes and places a background sprite so it fills the camera view above a banner strip, and tints
 * it by a fade factor. Awake runs FirstReScale once to record the sprite's unscaled size. After
 * that, updateScale recomputes scale and position every frame with the camera briefly moved to the
 * origin. Levels use its bounds to pick random spawn points and to test containment. SetFadeFactor
 * pushes the tint to the extra fadeRender sprites and tells the game controller to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoundBack : MonoBehaviour
{
	public SpriteRenderer[] fadeRender;
	/// <summary>
	/// bannerPosShift is built from bannerSize when the type is initialised, so changing bannerSize
	/// later does not move the shift.
	/// </summary>
	public static float bannerSize = 32;
	public static Vector3 bannerPosShift = new Vector3(0, bannerSize/2,0);
	protected Vector2 default_size;
	[SerializeField]
	protected SpriteRenderer _renderer;
	/// <summary>
	/// updateScale also sets this flag, so once any rescale has run, FirstReScale does nothing.
	/// </summary>
	protected bool isFirstRescale;
	protected Vector3 tmpScale = new Vector3();

	protected virtual void updateScale(){
		isFirstRescale = true;
		var mainCameraPos = Camera.main.transform.position;
		// With the camera at the origin, the world points depend only on screen size and not on
		// where the camera has moved; the position is restored below.
		Camera.main.transform.position = Vector3.zero;
		var rightTop = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height - bannerSize / 2));
		// The corner is taken relative to the origin, so doubling it gives the full width and the
		// height above the banner.
		var backSize = 2*rightTop;
		// Scale is the world size needed divided by the native sprite size, e.g. 20 units wanted
		// over 10 native gives 2.
		tmpScale.Set(backSize.x / default_size.x, backSize.y / default_size.y, 1);
		transform.localScale = tmpScale;

		// bannerPosShift is in screen pixels: the centre of the area above the banner.
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0) + bannerPosShift);
		Camera.main.transform.position = mainCameraPos;
	}

	void Awake(){
		FirstReScale ();
	}

	protected virtual void FirstReScale(){
		if (!isFirstRescale) {
			isFirstRescale = true;
			_renderer = GetComponent<SpriteRenderer>();
			// Scale is reset to one before the bounds are read, so default_size is the native
			// size. The zero guards below keep updateScale from dividing by zero.
			transform.localScale = Vector3.one;
			default_size = _renderer.bounds.size;
			if (default_size.x <= 0) {
				default_size.x = 1;
			}
			if (default_size.y <= 0) {
				default_size.y = 1;
			}
			updateScale ();
		}

	}


	public Vector2 GetDefaultSize(){
		return default_size;
	}
	/// <summary>
	/// Blends blackColor and whiteColor through Utils.LerpColor by the factor, copies the result to
	/// every fadeRender sprite, then refreshes the level background colour.
	/// </summary>
	public void SetFadeFactor(float fadeWhiteFactor){
		_renderer.color = Utils.LerpColor(ref Singleton<PlayerInfo>.Instance.blackColor, ref Singleton<PlayerInfo>.Instance.whiteColor , fadeWhiteFactor);
		foreach (var fr in fadeRender) {
			fr.color = _renderer.color;
		}
		Singleton<GameController>.Instance.UpdateLvlBackColor ();
	}

	public Color GetColor(){
		return _renderer.color;
	}
	void Update(){
		updateScale ();

	}
	/// <summary>
	/// Calls FirstReScale first, so it works even before Awake. x and y are inset by maxRadius so
	/// an object of that radius stays inside; z uses the full depth.
	/// </summary>
	public Vector3 GetRndInZoneBound(float maxRadius){
		FirstReScale ();
		Vector3 rnd_pos;
		
		rnd_pos = new Vector3 ();
		Bounds b = _renderer.bounds;
		rnd_pos.x = Random.Range (b.center.x - b.size.x/2 + maxRadius, b.center.x + b.size.x/2 - maxRadius);
		rnd_pos.y = Random.Range (b.center.y - b.size.y/2 + maxRadius, b.center.y + b.size.y/2 - maxRadius);
		rnd_pos.z = Random.Range (b.center.z - b.size.z/2, b.center.z + b.size.z/2);

		return rnd_pos;
	}

	public bool IsInBoundZone(GameZone gameZones){
		Bounds b = _renderer.bounds;
		var gamePos = gameZones.transform.position;
		// Depth is zeroed so the zone's z does not push it outside the bounds.
		gamePos.z = 0;
		return b.Contains (gamePos);
	}

	public Bounds GetBounds(){
		return _renderer.bounds;
	}
	void OnDrawGizmos(){
		if (_renderer != null) {
			var b = _renderer.bounds;
			Gizmos.DrawWireCube (b.center, b.size);
		}
	}
}
