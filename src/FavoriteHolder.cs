/*
 * Shows one favorite character, made from the prefab picked by PlayerInfo.favorite, and drives its
 * Animator through idle, death and resurrection. isDie above 0 means it is shown dead. RunDeath
 * stores a callback, and after lifeTime KillFavorite plays the death, then 0.15 s later
 * CallAfterDead runs the callback once. RunResurect sets isResurected, so a pending KillFavorite
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FavoriteHolder : MonoBehaviour {
	public GameObject[] favoritePrefabs;
	public Color deadColor;

	public int isDie;
	public int line;
	public bool startAsDead;
	public bool isFixedSide=false;
	public bool isAnimEnd{
		get;
		private set;
	}
	public bool isResurected{
		get;
		private set;
	}
	private GameObject favorite=null;

	public delegate void AfterDead();
	private AfterDead _afterDead;
	void Awake(){
		isResurected=false;
		if (startAsDead) {
			isDie = 1;
			MakeFavorite ();
			favorite.GetComponent<Animator> ().SetBool ("isDead", true);
			favorite.GetComponent<Image> ().color = deadColor;
		}
	}
	void Start(){
		if (!isFixedSide) {
			Vector3 localScal = transform.localScale;
			// Randomly mirrors the holder horizontally, about half the time.
			localScal.x *= Random.Range (-1f, 1f) <0 ? -1 : 1;
			transform.localScale = localScal;

		}

	}

	void OnEnable(){
		isResurected = false;
		if (isDie>0) {
			MakeFavorite ();
			favorite.GetComponent<Animator> ().SetBool ("isDead", true);
			favorite.GetComponent<Image> ().color = deadColor;
		

		} else if (isDie < 0) {

			Debug.Log ("LiVE");
		}

	}
	public void Clear(){
		isDie = 0;
		if (favorite != null) {
			isResurected=false;
		}
		MakeFavorite ();
		favorite.GetComponent<Image> ().color = Color.white;

	}
	public void DeleteFavorite(){
		// The next MakeFavorite then builds a new instance from the current favorite choice.
		Destroy(favorite);
		favorite=null;
	}

	public void RunIdle(){
		isResurected = false;
		MakeFavorite ();
		isAnimEnd = false;
		isDie = 0;
	}

	public void RunDeath(AfterDead afterDead, float lifeTime){
		isResurected=false;
		_afterDead = afterDead;
		Clear ();
		MakeFavorite ();
		isAnimEnd = false;
		isDie = 1;
		// KillFavorite is found by its name string. If the object is inactive when it fires, only
		// isAnimEnd is set and the callback never runs.
		Invoke ("KillFavorite", lifeTime);

	
	}

	public void RunResurect(){
		Debug.Log ("RunResurect");
		MakeFavorite ();
		// These parameter names must match the Animator controller of each favorite prefab.
		favorite.GetComponent<Animator> ().SetBool ("isDie", false);
		favorite.GetComponent<Animator> ().SetBool ("isDead", false);
		favorite.GetComponent<Animator> ().SetBool ("isResurect", true);
		isResurected = true;
	}
	public void MakeFavorite(){
		if (favorite == null) {
			int favId = (int)Singleton<PlayerInfo>.Instance.favorite;
			// A negative favorite, such as none, falls back to the first prefab.
			if (favId < 0)
				favId = 0;
			GameObject favPref = favoritePrefabs [favId];
			favorite = GameObject.Instantiate (favPref);
			favorite.transform.SetParent(transform);
			// SetParent keeps the world position, so the prefab's local position and scale are
			// copied over afterwards.
			favorite.transform.localPosition=favPref.transform.localPosition;
			favorite.transform.localScale=favPref.transform.localScale;
		}
	}
	public void KillFavorite(){
		if (!isResurected) {
			isAnimEnd = true;
			
			if (gameObject.activeInHierarchy) {
				MakeFavorite ();
				favorite.GetComponent<Animator> ().SetBool ("isDie", true);
				Invoke ("CallAfterDead", 0.15f);
			}
		}
	}
	public void CallAfterDead(){
		
		
		if (_afterDead != null) {
			
			_afterDead();
			// Cleared so that each RunDeath callback runs at most once.
			_afterDead=null;
		}
	}
	void LateUpdate(){
	}
}
