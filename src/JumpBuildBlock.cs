/*
 * A pooled block the player charges and flings. MakeJump arms a charge, and OnFrameUpdate, only in
 * the Play state, grows jumpPower and reddens the sprite while the left mouse button is held. On
 * release it pushes the Rigidbody2D up and sideways with a spin toward the next quarter turn, then
 * snaps the rotation there once reached and fades back to white. SpawnMe resets state through
 * Generate and holds the block kinematic until launch.
 */
using UnityEngine;

public class JumpBuildBlock : GameZone {

	protected Quaternion tmpQuterion;
	protected float jumpSpeed = 5;
	protected float maxJumpPower = 3;
	protected bool isJump = true;
	protected bool isStartJump;
	public float jumpPower;
	protected bool isStopRotate;
	
	protected Rigidbody2D _rigidbody2D;
	protected SpriteRenderer _renderer;
	public delegate void JumpCallback();
	public JumpCallback _jumpCallback;
	protected bool isSpawn;
	
	protected Color tmpColor = Color.white;

	public static Color jumpColor = Color.red;
	
	protected int jumpDirect;
	protected float nextAngle;
	protected float colorToNormalTime;
	
	protected float maxSize = 10f;
	
	void Awake () {	
		tmpQuterion = Quaternion.identity;
		
		_renderer = GetComponent<SpriteRenderer>();
		_rigidbody2D = GetComponent<Rigidbody2D>();
		
		Vector2 bS = _renderer.bounds.size;
		maxSize = Mathf.Max(bS.x, bS.y);
	}
	
	/// <summary>
	/// Arms the charge phase that OnFrameUpdate runs until the mouse button is released.
	/// </summary>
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
		// This runs last, so after Generate maxSize is 10 whatever sprite bounds were measured
		// above.
		maxSize = 10f;
		
		isSpawn = false;
		
		return this;
	}
	
	/// <summary>
	/// Sets the rotation exactly to nextAngle and freezes physical rotation; isStopRotate stops
	/// further angle checks until the next charge.
	/// </summary>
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
		// The int overload excludes its upper bound, so this picks 0 to 4, giving 0, 90, 180, 270
		// or 360 degrees.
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
		
		if(Singleton<GameController>.Instance.currentLevel != null) {
			Singleton<GameController>.Instance.currentLevel.CheckZoneForWin(this);
		}
		
		if(isJump) {
			if(!isStopRotate) { 
				// A clockwise spin lowers z, and eulerAngles.z wraps from 0 to just under 360, so
				// targets 0 and -90 are caught inside the wrapped ranges.
				if(jumpDirect >= 1) {
					float r = _rigidbody2D.transform.localRotation.eulerAngles.z;
					 if( nextAngle == 0f && r > 270f && r <= 360f) {
						SetFixRotate();
					} else if( nextAngle == -90f && r > 180f && r <= 270f) {
						SetFixRotate();
					} else if(r <= nextAngle) {
						SetFixRotate();
					}
				} else if(jumpDirect <= -1) {
					float r = _rigidbody2D.transform.localRotation.eulerAngles.z;
					// A counterclockwise spin raises z, so a 360 target is reached when z wraps
					// back into [0, 90).
					if( nextAngle == 360f && r < 90f && r >= 0f) {
						SetFixRotate();
					} else if(r >= nextAngle) {
						SetFixRotate();
					}
				}
			}
			
			// At 0.3 per second the fade lasts about 3.3 s, and lerping from the current colour
			// each frame speeds it up.
			colorToNormalTime += Time.deltaTime* 0.3f;
			if(colorToNormalTime <= 1f) {
				tmpColor = _renderer.color;
				_renderer.color = Utils.LerpColor(ref tmpColor, ref Singleton<PlayerInfo>.Instance.whiteColor, colorToNormalTime);
			}
		} else if(isStartJump) {
			isStopRotate = false;
			if (Input.GetMouseButtonUp(0) ) {
				colorToNormalTime = 0f;
				isJump = true;
				isStartJump = false;
				
				Vector2 forceVect = new Vector2();
				float angVel;
				nextAngle = _rigidbody2D.transform.localRotation.eulerAngles.z;
				
				// Blocks on the right half (x >= 0) jump left and spin counterclockwise. The
				// velocity kick is (-40, 400) at full charge 3 and (-10, 100) with no charge.
				// nextAngle becomes the quarter turn ahead of the truncated angle, e.g. z 100
				// becomes 180.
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
					} else if(((int)nextAngle) >= 225 && ((int)nextAngle) < 360) {
						nextAngle = 360f;
					}
				} else {
					// Left-half blocks mirror this and spin clockwise: z 100 becomes 90, and z 0
					// becomes -90.
					forceVect.Set(10 * (jumpPower + 1), 100 * (jumpPower + 1));
					angVel = -500f;
					jumpDirect = 1;
					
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
					_jumpCallback();
					_jumpCallback = null;
				}
			} else {
				// Charges at 5 per second up to 3, so full power comes after 0.6 s, with the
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
