/*
 * Singleton that turns the pointer position into scene data. Each frame it projects the pointer
 * onto the z = 0 plane for a gizmo, and it raycasts in 2D on the "Black" or "White" layer to find
 * the GameZone under the pointer.
 */
using UnityEngine;

public class TapController : Singleton<TapController> {
	public Camera mainCamera;

	Plane zmPlane = new Plane (Vector3.back, Vector3.zero);
	Vector3 planeMousePoint = Vector3.zero;
	public override void AfterInitInstance(){
	}
	// Use this for initialization
	void Awake(){
		InitInstance ();
	}

	// Update is called once per frame
	void Update () {
		planeMousePoint = GetTapInSceneCoord ();
	}
	public GameZone GetHitZoneBlack(){
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10000f, LayerMask.GetMask("Black"));

		GameZone gameZone=null;
		if (hit)
			gameZone = hit.collider.GetComponent<GameZone> ();
		return gameZone;
	}
	public Vector3 GetTapInSceneCoord(){
		// This uses the mainCamera field, while the hit tests use Camera.main.
		Ray ray=mainCamera.ScreenPointToRay(Input.mousePosition);
		
		
		float dist;
		if (zmPlane.Raycast (ray, out dist)) {
			return ray.GetPoint (dist);
		}
		// A ray that is parallel to the plane or points away from it returns the origin.
		return Vector3.zero;
	}
	public GameZone GetHitZoneWhite(){
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, float.PositiveInfinity, LayerMask.GetMask("White"));

		GameZone gameZone=null;
		// A collider without a GameZone also gives null.
		if (hit)
			gameZone = hit.collider.GetComponent<GameZone> ();
		return gameZone;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(planeMousePoint, 1f);
	}
}
