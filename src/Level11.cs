/*
 * Physics level where circles must be pushed up to winPlane before the countdown from timeForLvl
 * runs out. Circles stay kinematic until the first zone is tapped, and then become dynamic. Every
 * frame, gravity follows the device tilt. Dragging a circle found under the tap steers its
 * velocity towards the pointer. The level is won when at least limit circles have crossed, and
 * lost on time out or full fade.
 */
using UnityEngine;

public class Level11 : Level {
	public int timeForLvl;
	public float fadeWhiteSpeed;
	public CirclePhysic[] circles;

	protected bool isTapped;
	private CirclePhysic circleZone;
	// Mouse Prev and Next positions frames
	private Vector3 mPrevPos;
	private Vector3 mNextPos;
	private bool isMoveOnlyToMouse;
	private bool isStartMove;
	private bool isPhysicActive;
	private float roupeFactor = 1f;
	private float currentRoupeFactor = 1f;

	// Use this for initialization
	void Start () {
		// Only TASK_TIME sets up the HUD and the countdown; other task types leave progress
		// unchanged.
		switch (taskType) {
		case Level.TaskType.TASK_TIME:
			Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive (false);
			Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive (true);
			progress = timeForLvl;
			AddTime (0);
			break;
		}
		// Locks the screen to the device's current orientation at start. FaceDown maps to
		// upside-down portrait, and any other reading maps to portrait.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		} else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
		} else if (Input.deviceOrientation == DeviceOrientation.Portrait) {
			Screen.orientation = ScreenOrientation.Portrait;
		} else if (Input.deviceOrientation == DeviceOrientation.FaceDown) {
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
		} else {
			Screen.orientation = ScreenOrientation.Portrait;
		}

		foreach (var circle in circles) {
			// Kinematic bodies ignore gravity, so the circles hold still until play begins.
			circle.GetRigidbody2D ().isKinematic = true;
		}
	}

	// Update is called once per frame
	void Update () {

		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play) {
			return;
		}
		if (!isFirstZoneTapped) {
			CheckIfFirsZoneTapped ();
		} else {
			// Runs once: the first frame after the first zone tap releases every circle to
			// physics.
			if (!isPhysicActive) {
				isPhysicActive = true;
				foreach (var circle in circles) {
					circle.GetRigidbody2D ().isKinematic = false;
				}
			}
			AddTime (-Time.deltaTime);
			if (this.progress.GetValue () <= 0) {
				LoseGame ();
			}
			if (boundBack != null) {
				boundBack.SetFadeFactor (fadeWhiteFactor);
			}
			if (fadeWhiteFactor == 1) {
				LoseGame ();
			}

			// isCrossLine latches, so a circle that falls back still counts. Half the bound width
			// serves as the radius: a circle at y 90 with width 20 reaches 100 and counts against
			// a winPlane at 100.
			int currentCirclesCount = 0;
			foreach (var circle in circles) {
				if (circle.isCrossLine || circle.transform.position.y + circle.GetBound ().size.x / 2f >= winPlane.transform.position.y) {
					circle.isCrossLine = true;
					currentCirclesCount++;
				}
			}
			if (currentCirclesCount >= limit) {
				WinGame ();
			}
		}

		// Dead zones: sideways tilt below 0.8 gives no sideways pull, and y above 0.5 is kept,
		// otherwise it becomes -1. Acceleration (0.5, -0.9) gives gravity (0, -9.8); (0.9, 0.7)
		// gives (8.82, 6.86).
		float angle = Input.acceleration.x;
		if (Mathf.Abs (angle) < 0.8f) {
			angle = 0;
		}
		float buffAngle = Input.acceleration.y;
		if (buffAngle > 0.5f) {
			
		} else {
			buffAngle = -1;
		}
			
		Physics2D.gravity = new Vector2 (9.8f * angle, 9.8f*buffAngle);
		if (Input.GetMouseButtonDown (0)) {
			if (!isTapped) {
				isTapped = true;
				// Only a circle found under the tap by GetHitZoneBlack can be dragged.
				var zone = Singleton<TapController>.Instance.GetHitZoneBlack ();
				if (zone != null) {
					circleZone = zone.GetComponent<CirclePhysic> ();
					if (circleZone != null) {
						mPrevPos = mNextPos = Singleton<TapController>.Instance.GetTapInSceneCoord ();
						isMoveOnlyToMouse = false;
						isStartMove = true;
					}
					
				}
			}
		} else if (isTapped && !Input.GetMouseButtonUp (0)) {
			if (circleZone != null) {
				// Steering mode adds the pointer offset to the velocity, clamped to ±400 per axis.
				// Once the circle has been more than 10 units away and then comes within 10, it
				// switches to hold mode.
				if (!isMoveOnlyToMouse || isStartMove) {
					mNextPos = Singleton<TapController>.Instance.GetTapInSceneCoord ();
					var diff = mNextPos - circleZone.transform.position;
					var velocity = circleZone.GetRigidbody2D ().velocity;
					velocity.x = Mathf.Clamp (velocity.x + diff.x, -400, 400);
					velocity.y = Mathf.Clamp (velocity.y + diff.y, -400, 400);
					circleZone.GetRigidbody2D ().velocity = velocity;

					if (diff.magnitude > 10) {
						isStartMove = false;
						
					}
					if (!isStartMove && diff.magnitude < 10) {
						isMoveOnlyToMouse = true;
					}
					diff = mNextPos - mPrevPos;
					// Moving the pointer more than 2 units between frames restarts steering.
					if (diff.magnitude > 2) {
						isMoveOnlyToMouse = false;
						isStartMove = true;
						currentRoupeFactor = roupeFactor;
					} else {
						currentRoupeFactor = Mathf.Lerp(currentRoupeFactor, 0.1f, 0.05f);
					}
						
					mPrevPos = mNextPos;
				} else {
					mNextPos = Singleton<TapController>.Instance.GetTapInSceneCoord ();
					var diff = mNextPos - circleZone.transform.position;
					var velocity = circleZone.GetRigidbody2D ().velocity;
					// Hold mode pulls the velocity plus offset 10% of the way towards zero each
					// frame, damping the circle near the pointer.
					velocity.x = Mathf.Lerp(velocity.x + diff.x, 0, 0.1f);
					velocity.y = Mathf.Lerp(velocity.y + diff.y, 0, 0.1f);
					circleZone.GetRigidbody2D ().velocity = velocity;

					if ((mNextPos - mPrevPos).magnitude > 2) {
						isMoveOnlyToMouse = false;
						isStartMove = true;
					}
					mPrevPos = mNextPos;
				}
			}
		} else if (Input.GetMouseButtonUp(0)) {
			// Releasing drops the held circle, so no velocity is applied until the next press.
			isTapped = false;
			circleZone = null;
		}
	}
}
