/*
 * Stacking level. The camera climbs at moveUpSpeed while the newest block, placed near the top of
 * the view, sweeps between -boundZone and boundZone. SpawnMe hands the block SpawnByTap; when it
 * calls back, the sweep stops and the next block follows a quarter second later. A new block also
 * spawns whenever the camera has risen spawnPortion since the last one. Tapping a block, or the
 * nearest zone within reach, makes it jump. The level is won when a settled block reaches
 * winPlane, or by score or time depending on taskType.
 */
using UnityEngine;

public class Level12 : Level {
	private Transform zoneHolder;
	public float moveUpSpeed;
	public JumpBuildBlock[] blocks;
	public PlaneForJump[] planePrefab;
	public GameObject mainGameZone;
	public float fadeWhiteSpeed;
	public float spawnMaxDst;
	public float spawnPortion;
	public bool isSpawning;
	protected float spawnPrevLastH;
	protected bool isTapped;
	protected Pools.PoolList<Pools.JumpBuildBlockPool, JumpBuildBlock> jumpBlockPoolList;
	protected Pools.PoolList<Pools.PlaneForJumpPool, PlaneForJump> planesPoolList;
	protected JumpBuildBlock lastSpawnBlock;

	public float boundZone = 40f;
	// Mouse Prev and Next positions frames
	private Vector3 mPrevPos;
	private Vector3 mNextPos;
	private bool isBlockMoveRight = true;
	// Use this for initialization
	void Start () {
		zoneHolder = transform.Find ("Zones");
		switch (taskType) {
		case Level.TaskType.TASK_TIME:
			Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive (false);
			Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive (true);
			// TASK_TIME counts down from limit, while TASK_SCORE counts up from 0 to limit.
			progress = limit;
			AddTime (0);
			break;
		case Level.TaskType.TASK_SCORE:
			Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive (true);
			Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive (false);
			progress = 0;
			AddScore (0);
			break;
		}

		// The pools get a stack size of 10 only when spawning is on, and 0 otherwise.
		var maxStackSize = isSpawning ? 10 : 0;
		jumpBlockPoolList = new Pools.PoolList<Pools.JumpBuildBlockPool, JumpBuildBlock> (blocks, mainGameZone, maxStackSize);
		planesPoolList = new Pools.PoolList<Pools.PlaneForJumpPool, PlaneForJump> (planePrefab, mainGameZone, maxStackSize);

		// Physics2D.gravity is global and Level11 tilts it, so it is reset to point straight down
		// here.
		Physics2D.gravity = new Vector2 (0, -9.8f);
		spawnPrevLastH = Camera.main.transform.position.y;
		SpawnBlocks ();
	}

	public void SpawnBlocks() {
		if (isSpawning) {
			// orthographicSize is half the view height, so h is 30 units below the top edge. The
			// block's centre is raised by half its height, which puts its bottom at h.
			float h = Camera.main.transform.position.y + Camera.main.orthographicSize - 30;
			var newBlockPool = jumpBlockPoolList.GetRandomPool();
			lastSpawnBlock = newBlockPool.GetObject(mainGameZone.transform);
			lastSpawnBlock.SpawnMe(SpawnByTap, (Random.Range(-1f, 1f) >= 0 ? -boundZone : boundZone),
								   h + lastSpawnBlock.GetBound().size.y / 2);
			spawnPrevLastH = h;
		}
	}
	public void SpawnByTap(){
		// Clearing lastSpawnBlock stops SpawnByCamera from carrying this block. The next spawn is
		// invoked by method name after 0.25 s.
		lastSpawnBlock = null;
		Invoke ("SpawnBlocks", 0.25f);
	}

	public void SpawnByCamera() {
		Camera camera = Camera.main;
		var shift = camera.transform.position;
		// The climb is scaled by deltaTime, but the sideways sweep below moves 0.9 per frame.
		shift.y += moveUpSpeed * Time.deltaTime;
		camera.transform.position = shift;
		if (lastSpawnBlock != null) {
			var newP = lastSpawnBlock.transform.position;
			// Keeps the waiting block at the same height below the top of the view as the camera
			// rises.
			newP.y = shift.y + camera.orthographicSize - 30;
			// Ping-pong sweep: from 39.5 moving right, +0.9 gives 40.4, which is clamped to 40 and
			// reverses the direction.
			if (isBlockMoveRight) {
				newP.x += 0.9f;
				if (newP.x >= boundZone) {
					isBlockMoveRight = false;
					newP.x = boundZone;
				}
			} else {
				newP.x -= 0.9f;
				if (newP.x <= -boundZone) {
					isBlockMoveRight = true;
					newP.x = -boundZone;
				}
			}

			lastSpawnBlock.transform.position = newP;
		}
		if (Camera.main.transform.position.y - spawnPrevLastH >= spawnPortion) {
		
			SpawnBlocks ();
		}
	}


	public override bool CheckZoneForWin (GameZone zone)
	{
		if (winPlane != null) {
			// The zone must be a JumpBuildBlock, or the cast throws. A win needs the block at or
			// above winPlane and moving slower than 1.
			JumpBuildBlock block = (JumpBuildBlock)zone;
			if (block.transform.position.y >= winPlane.transform.position.y) {
				if (block.GetRigidbody2D ().velocity.magnitude < 1) {
					WinGame ();
					return true;
				}
			}
		}
		return false;
	}

	// Update is called once per frame
	void Update () {
		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play) {
			return;
		}

		SpawnByCamera ();
		if (!isFirstZoneTapped) {
			CheckIfFirsZoneTapped ();
		} else {
			switch (taskType) {
			case Level.TaskType.TASK_TIME:
				AddTime (-Time.deltaTime);
				break;
			}
		}
		
		if (Input.GetMouseButtonDown (0)) {
			if (!isTapped) {
				isTapped = true;
				var zone = Singleton<TapController>.Instance.GetHitZoneBlack ();

				if (zone == null) {// Это для того чтобы упростить попадание на биг клик при попадании лепешкой
					float closest = Mathf.Infinity;
					Transform hoveredZone = null;
					Vector3 touchPos = Singleton<TapController>.Instance.GetTapInSceneCoord ();
					foreach (Transform zoneTr in zoneHolder) {
						var offset = (Vector2)(zoneTr.position - touchPos);
						var sqrMagn = offset.sqrMagnitude;
						if (sqrMagn < closest) {
							closest = sqrMagn;
							hoveredZone = zoneTr;
						}
					}
					// closest is a squared distance, so 215 means within about 14.7 units.
					if (closest < 215) {
						zone = hoveredZone.GetComponent<GameZone>();
					}
				}

				if (zone != null) {
					JumpBuildBlock block = zone.GetComponent<JumpBuildBlock>();
					if (block != null) {
						block.MakeJump();
					}
				}	
			}
		} else if (!isTapped || Input.GetMouseButtonUp(0)) {
			if (Input.GetMouseButtonUp (0)) {
				isTapped = false;
			}
		}

		// The cap at 0.92 keeps the background just short of full white.
		fadeWhiteFactor = Mathf.Clamp (fadeWhiteFactor, 0, 0.92f);
		if(boundBack != null)
		{
			boundBack.SetFadeFactor(fadeWhiteFactor);
		}
		if (fadeWhiteFactor == 1) {
			LoseGame ();
		} else {
			// End checks per task type: time running out loses, and reaching the score limit wins.
			switch (taskType) {
			case Level.TaskType.TASK_TIME:
				if (this.progress.GetValue () <= 0) {
					LoseGame ();
				}
				break;
			case Level.TaskType.TASK_SCORE:
				if (this.progress.GetValue () >= limit) {
					WinGame ();
				}
				break;
			}
		}
	}
}
