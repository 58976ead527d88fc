/*
 * A tower block that is listed in the level's zones while live and is recycled when it falls below
 * the camera or below y -200. It launches in three ways: a player charge released with the mouse,
 * a forceless drop through MakeFixedJump, or an automatic blow-up once the first zone is tapped
 * and a per-block delay passes. JumpAddForce holds the launch math. A launched block that slows
 * counts as in the tower, and near the camera bottom it is frozen kinematic.
 */
using UnityEngine;

public class JumpBuildBlockTower : JumpBuildBlock {
	
	protected static float cameraShiftDieDst = 0f;
	/// <summary>
	/// Height band above the camera's lowest edge inside which settled blocks are made kinematic.
	/// </summary>
	protected static float makeCinematicShift = 30f;
	
	public float maxBlowUpTreshold = 20f;
	protected bool isStaticJump;
	protected float timeToStartBlowing;
	
	public bool isInTower;
	public bool isMoveRight;
	public static Color babelColor = new Color(0.3882353f, 0.69803923f, 1f, 255f);
	
	void Awake () {	
		tmpQuterion = Quaternion.identity;
		
		_renderer = GetComponent<SpriteRenderer>();
		_rigidbody2D = GetComponent<Rigidbody2D>();
		
		Vector2 bS = _renderer.bounds.size;
		maxSize = Mathf.Max(bS.x, bS.y);
		// Spreads the blow-up delay by up to 20% per block, e.g. 20 becomes a value between 16 and
		// 24.
		maxBlowUpTreshold = maxBlowUpTreshold + Random.Range(-0.2f * maxBlowUpTreshold, 0.2f * maxBlowUpTreshold);
	}
	
	protected override GameZone Generate () {
		base.Generate();
		isInTower = false;
		// Each Generate adds the block to the level list, and ReturnToPool removes it before
		// pooling, so the list holds only live blocks.
		Singleton<GameController>.Instance.currentLevel.gameZones.Add(this);
		_renderer.color = Singleton<PlayerInfo>.Instance.whiteColor;
		return this;
	}
	
	public override void ReturnToPool () {
		Singleton<GameController>.Instance.currentLevel.gameZones.Remove(this);
		base.ReturnToPool();
	}
	
	public override void MakeJump () {
		isStopRotate = false;
		isStartJump = true;
		isJump = false;
		jumpPower = 0f;
		colorToNormalTime = 0f;
		isInTower = false;
		
		isStaticJump = false;
	}
	
	/// <summary>
	/// Launches without charge or impulse: the block turns dynamic and falls, and the isStaticJump
	/// branch of OnFrameUpdate then handles it.
	/// </summary>
	public void MakeFixedJump () {
		isStopRotate = false;
		isStartJump = false;
		jumpPower = 0f;
		colorToNormalTime = 0f;
		isInTower = false;
		
		isJump = true;
		isStaticJump = true;
		
		_rigidbody2D.isKinematic = false;
		
		if(_jumpCallback != null) {
			_jumpCallback();
			_jumpCallback = null;
		}
	}
	
	protected override void SetFixRotate () {
		isStopRotate = true;
		tmpQuterion.eulerAngles = new Vector3 (0, 0, nextAngle);
		transform.localRotation = tmpQuterion;
		_rigidbody2D.fixedAngle = true;
	}
	
	public override void OnFrameUpdate () {
		if(Singleton<GameController>.Instance.gameState != GameController.GameState.Play ) {
			return;
		}
		tmpPos = transform.position;
		
		//Moving back to the pool
		if(tmpPos.y <= -200f) {
			ReturnToPool();
			return;
		}
		
		if(Singleton<GameController>.Instance.currentLevel != null) {
			Singleton<GameController>.Instance.currentLevel.CheckZoneForWin(this);
		}
		
		float camMinH = Singleton<GameController>.Instance.currentLevel.GetCameraMinH();
		
		// Recycled once it falls a full block size below the camera's lowest edge.
		if(tmpPos.y <= (camMinH - maxSize - cameraShiftDieDst)) {
			ReturnToPool();
			return;
		}
		
		//Blow UP DA CUBE
		if(Singleton<GameController>.Instance.currentLevel.isFirstZoneTapped) {
			timeToStartBlowing += Time.deltaTime;
		
			if(timeToStartBlowing >= maxBlowUpTreshold) {
				jumpPower += Time.deltaTime * jumpSpeed;
				jumpPower = Mathf.Clamp(jumpPower, 0f , maxJumpPower);
				_renderer.color = Utils.LerpColor( ref Singleton<PlayerInfo>.Instance.whiteColor, ref jumpColor, jumpPower / maxJumpPower);
				
				// Random.Range(0, 2) returns 0 or 1, so each frame past the threshold has an even
				// chance to launch. The timer then restarts at 2 to 5 s, so the next blow comes
				// after the threshold minus that, e.g. 20 - 3 = 17 s.
				if(Random.Range(0, 2) == 0) {
					JumpAddForce();
					timeToStartBlowing = UnityEngine.Random.Range(2f, 5f);
				}
			}
		}
		
		if(isStaticJump) {
			// A static jump settles once its speed drops under 10: the block counts as in the
			// tower and may rotate again. If it is within 30 units above the camera bottom, it is
			// frozen kinematic.
			if(_rigidbody2D.velocity.magnitude < 10f) {
				colorToNormalTime += Time.deltaTime* 0.3f;
				isInTower = true;
				_rigidbody2D.fixedAngle = false;
				
				if(tmpPos.y <= (camMinH + makeCinematicShift)) {
					_rigidbody2D.isKinematic = true;
				}
			}
		} else {
		
			if(isJump) {
				if(!isStopRotate) { 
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
						if( nextAngle == 360f && r < 90f && r >= 0f) {
							SetFixRotate();
						} else if(r >= nextAngle) {
							SetFixRotate();
						}
					}
				}
				
				colorToNormalTime += Time.deltaTime* 0.3f;
				if(colorToNormalTime <= 1f) {
					tmpColor = _renderer.color;
					_renderer.color = Utils.LerpColor(ref tmpColor, ref Singleton<PlayerInfo>.Instance.whiteColor, colorToNormalTime);
				}
				
				// Charged jumps must drop below a speed of 2 before counting as settled.
				if(_rigidbody2D.velocity.magnitude < 2f) {
					isInTower = true;
					_rigidbody2D.fixedAngle = false;
					
					if(tmpPos.y <= (camMinH + makeCinematicShift)) {
						_rigidbody2D.isKinematic = true;
					}
				}
				
			} else if(isStartJump) {
				isStopRotate = false;
				if (Input.GetMouseButtonUp(0) ) {
					JumpAddForce();
				} else {
					jumpPower += Time.deltaTime * jumpSpeed;
					
					jumpPower = Mathf.Clamp(jumpPower, 0f , maxJumpPower);
					
					_renderer.color = Utils.LerpColor( ref Singleton<PlayerInfo>.Instance.whiteColor, ref jumpColor, jumpPower / maxJumpPower);
				}
			}
		}
	}
	
	private void JumpAddForce () {
		colorToNormalTime = 0f;
		isJump = true;
		isStartJump = false;
		
		Vector2 forceVect = new Vector2();
		float angVel;
		nextAngle = _rigidbody2D.transform.localRotation.eulerAngles.z;
		
		Vector2 moveForce = new Vector2(100, 0);
		// The first launch after SpawnMe is purely sideways, (±100, 0) times jumpPower + 1. Later
		// launches use (±10, 100), e.g. (-40, 400) at full charge.
		if(!isSpawn) {
			moveForce.Set(10, 100);
		}
		isSpawn = false;
		// Direction comes from isMoveRight, not position, and targets use 90-degree bands, so a
		// truncated z of 45 becomes 90 and 200 becomes 270.
		if(!isMoveRight) {
			forceVect.Set( -moveForce.x * (jumpPower + 1), moveForce.y * (jumpPower + 1));
			angVel = 500f;
			jumpDirect = -1;
			
			if(((int)nextAngle) >= 0 && ((int)nextAngle) < 90) {
				nextAngle = 90f;
			} else if(((int)nextAngle) >= 90 && ((int)nextAngle) < 180) {
				nextAngle = 180f;
			} else if(((int)nextAngle) >= 180 && ((int)nextAngle) < 270) {
				nextAngle = 270f;
			} else if(((int)nextAngle) >= 270 && ((int)nextAngle) < 360) {
				nextAngle = 360f;
			}
		} else {
			forceVect.Set(moveForce.x * (jumpPower + 1), moveForce.y * (jumpPower + 1));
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
	}
}
