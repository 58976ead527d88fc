/*
 * A pooled charge-and-fling block. MakeJump arms a charge, and OnFrameUpdate in the Play state
 * builds jumpPower while the left mouse button is held. On release it launches the Rigidbody2D
 * with a spin, then snaps the rotation to the next quarter turn and fades to white. Setting
 * isNoJump tints the block in Awake and disables both the charge and jump phases, leaving a
 * passive physics body.
 */
using UnityEngine;

public class JumpBuildBlockDestroy : GameZone {

	protected Quaternion tmpQuterion;
	protected float jumpSpeed = 5;
	protected float maxJumpPower = 3;
	protected bool isJump = true;
	protected bool isStartJump;
	[SerializeField]protected float jumpPower;
	protected bool isStopRotate;
	
	protected Rigidbody2D _rigidbody2D;
	protected SpriteRenderer _renderer;
	public delegate void JumpCallback();
	public JumpCallback _jumpCallback;
	protected bool isSpawn;
	
	protected Color tmpColor = Color.white;

	public static Color jumpColor = Color.red;
	public static Color noJumpColor = new Color(0.3882353f, 0.69803923f, 1f, 255f);
	
	protected int jumpDirect;
	protected float nextAngle;
	protected float colorToNormalTime;
	
	protected float maxSize = 10f;
	
	/// <summary>
	/// Read in Awake and every frame; when it is set, MakeJump still sets its flags, but nothing
	/// acts on them.
	/// </summary>
	public bool isNoJump;
	
	void Awake () {	
		tmpQuterion = Quaternion.identity;
		
		_renderer = GetComponent<SpriteRenderer>();
		_rigidbody2D = GetComponent<Rigidbody2D>();
		
		Vector2 bS = _renderer.bounds.size;
		maxSize = Mathf.Max(bS.x, bS.y);
		
		if(isNoJump) {
			_renderer.color = noJumpColor;
		}
	}
	
	public virtual void MakeJump () {
		
		isStartJump = true;
		isJump = false;
		jumpPower = 0f;
	}
	
	protected override GameZone Generate () {
		isJump = false;
		isStopRotate = false;
		isStartJump = false;
		colorToNormalTime = 0f;
		Vector2 bS = _renderer.bounds.size;
		maxSize = Mathf.Max(bS.x, bS.y);
		jumpPower = 0;
		jumpSpeed = 5;
		jumpDirect = 0;
		nextAngle = 0f;
		colorToNormalTime = 0f;
		tmpColor = Color.white;
		_jumpCallback = null;
		maxSize = 10f;
		
		isSpawn = false;
		
		return this;
	}
	
	protected virtual void SetFixRotate () {
		isStopRotate = true;
		tmpQuterion.eulerAngles = new Vector3 (0, 0, nextAngle);
		transform.localRotation = tmpQuterion;
		_rigidbody2D.fixedAngle = true;
	}
	
	public virtual void SpawnMe (JumpCallback jumpCallback, float xPos, float posY) {
		Generate();
		isSpawn = true;
		_jumpCallback = jumpCallback;
			
		_rigidbody2D.isKinematic = true;
		_rigidbody2D.transform.position = new Vector3(xPos, posY, 0f);
		// Range(0, 5) on ints yields 0 to 4, so the rotation is one of 0, 90, 180, 270 or 360
		// degrees.
		tmpQuterion.eulerAngles = new Vector3 (0, 0, Random.Range(0, 5) * 90);
		transform.localRotation = tmpQuterion;
	}
	
	public virtual void ReturnToPool () {
		PrefabRef prefabRef = GetComponent<PrefabRef>();
		if(prefabRef != null)
			prefabRef.pool.AddToPool(this);
		else
			Destroy (gameObject);
	}
	
	public override void OnFrameUpdate () {
		if(Singleton<GameController>.Instance.gameState != GameController.GameState.Play ) {
			return;
		}
		tmpPos = transform.position;
		
		if(isJump && !isNoJump) {
			if(!isStopRotate) { 
				// A clockwise spin lowers z; targets 0 and -90 are met inside ranges where
				// eulerAngles.z has wrapped from 0 to near 360.
				if(jumpDirect >= 1) {
					float r = _rigidbody2D.transform.localRotation.eulerAngles.z;
					 if( nextAngle == 0f && r > 270f && r <= 360f) {
						SetFixRotate();
					} else if( nextAngle == -90f && r > 180f && r <= 270f) {
						SetFixRotate();
					} else if(r <= nextAngle && r >= (nextAngle - 90f)) {
						SetFixRotate();
					}
				} else if(jumpDirect <= -1) {
					float r = _rigidbody2D.transform.localRotation.eulerAngles.z;
					if( nextAngle == 360f && r < 90f && r >= 0f) {
						SetFixRotate();
					} else if(r >= nextAngle && r <= (nextAngle + 90f)) {
						SetFixRotate();
					}
				}
			}
			
			// At 0.3 per second, the colour takes roughly 3.3 s to return to white.
			colorToNormalTime += Time.deltaTime* 0.3f;
			if(colorToNormalTime <= 1f) {
				tmpColor = _renderer.color;
				_renderer.color = Utils.LerpColor(ref tmpColor, ref Singleton<PlayerInfo>.Instance.whiteColor, colorToNormalTime);
			}
		} else if(isStartJump && !isNoJump) {
			isStopRotate = false;
			if (Input.GetMouseButtonUp(0) ) {
				colorToNormalTime = 0f;
				isJump = true;
				isStartJump = false;
				
				Vector2 forceVect = new Vector2();
				float angVel;
				nextAngle = _rigidbody2D.transform.localRotation.eulerAngles.z;
				
				// Right-half blocks (x >= 0) jump left and spin counterclockwise. The velocity
				// gain is (-10, 100) times jumpPower + 1, e.g. (-40, 400) at full charge 3. A
				// truncated z of 100 targets 180, and 358 targets 360.
				if(transform.position.x >= 0) {
					forceVect.Set(-10 * (jumpPower + 1), 100 * (jumpPower + 1));
					angVel = 500f;
					jumpDirect = -1;
					
					if(((int)nextAngle) >= 0 && ((int)nextAngle) < 45) {
						nextAngle = 90f;
					} else if(((int)nextAngle) >= 45 && ((int)nextAngle) < 135) {
						nextAngle = 180f;
					} else if(((int)nextAngle) >= 135 && ((int)nextAngle) < 225) {
						nextAngle = 270f;
					} else if(((int)nextAngle) >= 225 && ((int)nextAngle) <= 360) {
						nextAngle = 360f;
					}
				} else {
					forceVect.Set(10 * (jumpPower + 1), 100 * (jumpPower + 1));
					angVel = -500f;
					jumpDirect = 1;
					
					// Exactly 0 targets -90; otherwise a z in (k*90, k*90+90] targets k*90, e.g.
					// 100 gives 90.
					if(((int)nextAngle) == 0) {
						nextAngle = -90f;
					} else if(((int)nextAngle) >= 0 && ((int)nextAngle) <= 90) {
						nextAngle = 0f;
					} else if(((int)nextAngle) > 90 && ((int)nextAngle) <= 180) {
						nextAngle = 90f;
					} else if(((int)nextAngle) > 180 && ((int)nextAngle) <= 270) {
						nextAngle = 180f;
					} else if(((int)nextAngle) > 270 && ((int)nextAngle) <= 360) {
						nextAngle = 270f;
					}
				}
				
				_rigidbody2D.isKinematic = false;
				_rigidbody2D.velocity += forceVect;
				_rigidbody2D.fixedAngle = false;
				_rigidbody2D.angularVelocity = angVel;
				
				if(_jumpCallback != null) {
					// Cleared after the call, so it fires once per SpawnMe.
					_jumpCallback();
					_jumpCallback = null;
				}
			} else {
				// Charges at 5 per second, capped at 3, giving full charge after 0.6 s, with the
				// colour lerped from white to red by jumpPower / 3.
				jumpPower += Time.deltaTime * jumpSpeed;
				
				jumpPower = Mathf.Clamp(jumpPower, 0f , maxJumpPower);
				
				_renderer.color = Utils.LerpColor( ref Singleton<PlayerInfo>.Instance.whiteColor, ref jumpColor, jumpPower / maxJumpPower);
			}
		}
	}
	
	public Rigidbody2D GetRigidbody2D () {
		return _rigidbody2D;
	}
	
	public override Bounds GetBound () {
		return _renderer.bounds;
	}
	
	public bool IsJump () {
		return isJump;
	}
}
