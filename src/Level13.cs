/*
 * Runs a stacking level: a block appears near the top of the view, slides between the side bounds,
 * and is set jumping by a tap, while the camera climbs once the first tap lands. Start resets the
 * camera, sets up the HUD for the task type, builds the block and plane pools, collects the active
 * game zones and spawns the first block. SpawnBlocks hands SpawnByTap to the new block's SpawnMe,
 * and SpawnByTap clears the pending block and schedules the next spawn, so the two form a cycle.
 * Update runs SpawnByCamera every frame of play; SpawnByCamera moves the camera, side planes and
 * pending block, and ends the game when the highest jumping block falls below the view.
 */
using UnityEngine;

public class Level13 : Level
{
    #region fields
    /// <summary>
    /// Once the first tap lands, the camera rises by this many units per second.
    /// </summary>
    public float moveUpSpeed;
    public JumpBuildBlock[] blocks;
    public PlaneForJump[] planePrefab;
    public GameObject mainGameZone;
    public float fadeWhiteSpeed;
    /// <summary>
    /// Spawned blocks start at plus or minus this x and bounce between these two limits.
    /// </summary>
    public float boundZone = 40.0f;
	public float spawnMaxDst;
	/// <summary>
	/// Seconds after the first tap before the time counter starts to drain.
	/// </summary>
	public float winTime = 1.0f;
	public float spawnPortion;
	/// <summary>
	/// When false, SpawnBlocks does nothing and both pools are built with size 0 rather than 1.
	/// </summary>
	public bool isSpawning;
	public GameObject leftPlane;
	public GameObject rightPlane;

	protected float spawnPrevLastH;
	protected bool isTapped;
	protected Pools.PoolList<Pools.JumpBuildBlockPool, JumpBuildBlock> jumpBlockPoolList;
	protected Pools.PoolList<Pools.PlaneForJumpPool, PlaneForJump> planesPoolList;
    /// <summary>
    /// The block still sliding at the top; it is null between a tap releasing it and the next
    /// spawn.
    /// </summary>
    protected JumpBuildBlockTower lastSpawnBlock = null;

	private Vector3 mPrevPos;
	private Vector3 mNextPos;
    private Quaternion tmpQuterion;
    /// <summary>
    /// Seconds since the first tap, added up in Update.
    /// </summary>
    private float winTimer;
	#endregion

	void Start()
	{
        tmpQuterion = Quaternion.identity;

        // The climb starts from y = 0; LoseGameEnd puts the camera back there.
        Camera cam = Camera.main;
        Vector3 pos = cam.transform.position;
        pos.y = 0;
        cam.transform.position = pos;

		switch (taskType)
		{
			case TaskType.TASK_TIME:
				Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(false);
				Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(true);
				// Time tasks count down from limit and score tasks count up from 0; both are then
				// pushed through AddTime or AddScore with a zero change.
				progress = limit;
				AddTime (0);
				break;
			case TaskType.TASK_SCORE:
				Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(true);
				Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(false);
				progress = 0;
				AddScore (0);
				break;
		}

		int poolSize = isSpawning ? 1 : 0;
		jumpBlockPoolList = new Pools.PoolList<Pools.JumpBuildBlockPool, JumpBuildBlock>(blocks, mainGameZone, poolSize);
		planesPoolList = new Pools.PoolList<Pools.PlaneForJumpPool, PlaneForJump>(planePrefab, mainGameZone, poolSize);

		// Physics2D.gravity is global, so this value holds for every 2D body until something else
		// sets it.
		Physics2D.gravity = new Vector2(0, -9.8f);

		this.gameZones.Clear();
        foreach (Transform t in mainGameZone.transform)
        {
            // Only active children tagged GameZone are kept, so inactive ones are left out of the
            // height check in SpawnByCamera.
            if (t.CompareTag("GameZone") && t.gameObject.activeInHierarchy)
            {
                this.gameZones.Add(t.GetComponent<GameZone>());
            }
        }

		spawnPrevLastH = Camera.main.transform.position.y;
        this.SpawnBlocks();

        Singleton<GUIController>.Instance.gameMenu.SetTime(0);
	}

	public void SpawnBlocks()
	{
        if (isSpawning)
        {
            // The spawn line sits 30 units below the camera's top edge; with camera y 0 and
            // orthographicSize 100 it is at 70, and the block centre goes at 70 plus half its
            // height.
            float currCamTopCoords = Camera.main.transform.position.y + Camera.main.orthographicSize - 30;

			Pools.JumpBuildBlockPool pool = jumpBlockPoolList.GetRandomPool();
			// The cast throws InvalidCastException unless every pooled object is a
			// JumpBuildBlockTower.
			this.lastSpawnBlock = (JumpBuildBlockTower)pool.GetObject(mainGameZone.transform);

            // The integer Random.Range excludes its upper bound, so the angle is 0, 90, 180, 270
            // or 360 degrees, and 0 and 360 look the same.
            tmpQuterion.eulerAngles = new Vector3(0, 0, Random.Range(0, 5) * 90);
            this.lastSpawnBlock.transform.localRotation = tmpQuterion;

			// A draw of 0 or more starts the block at the left bound (-boundZone); otherwise it
			// starts at the right bound.
			this.lastSpawnBlock.SpawnMe (this.SpawnByTap, Random.Range (-1f, 1f) >= 0 ? -boundZone : boundZone, currCamTopCoords + this.lastSpawnBlock.GetBound().size.y / 2);
            this.spawnPrevLastH = currCamTopCoords;
        }
	}

	public void SpawnByTap()
	{
		// Clearing the field first stops SpawnByCamera from moving the released block and stops
		// Update from calling MakeFixedJump on it again.
		this.lastSpawnBlock = null;
        // Invoke looks the method up by its name string, so renaming SpawnBlocks breaks this
        // without a compile error.
        Invoke("SpawnBlocks", 0.25f);
	}

	public void SpawnByCamera()
	{
        Camera cam = Camera.main;
        Vector3 camPos = cam.transform.position;

        if (isFirstZoneTapped)
        {
            camPos.y += this.moveUpSpeed * Time.deltaTime;
            cam.transform.position = camPos;
        }

        Vector3 pos = leftPlane.transform.position;
        // Both side planes stay 250 units above the camera centre at every height.
        pos.y = camPos.y + 250;
        leftPlane.transform.position = pos;

        pos = rightPlane.transform.position;
        pos.y = camPos.y + 250;
        rightPlane.transform.position = pos;

        if (this.lastSpawnBlock != null)
        {
            Vector3 currPos = this.lastSpawnBlock.transform.position;
            // Pins the pending block to the same spawn line SpawnBlocks uses, so it rides up with
            // the camera.
            currPos.y = camPos.y + cam.orthographicSize - 30;

            if (lastSpawnBlock.isMoveRight)
            {
                // The block moves 0.9 units per frame, not scaled by Time.deltaTime.
                currPos.x += 0.9f;
                if (currPos.x >= this.boundZone)
                {
                    lastSpawnBlock.isMoveRight = false;
                    currPos.x = this.boundZone;
                }
            }
            else
            {
                currPos.x -= 0.9f;
                if (currPos.x <= -this.boundZone)
                {
                    lastSpawnBlock.isMoveRight = true;
                    currPos.x = -this.boundZone;
                }
            }

            this.lastSpawnBlock.transform.position = currPos;
        }

		// Starts at -101 so that, if no block is jumping, the loss below comes as soon as the
		// camera bottom is above -101.
		float highestY = -101;
		foreach (GameZone zone in this.gameZones)
		{
            // Every entry in gameZones has to be a JumpBuildBlock, or this cast throws.
            JumpBuildBlock block = (JumpBuildBlock)zone;

            if (block.IsJump())
            {
                float zoneY = zone.GetTmpPos().y;
                if (zoneY >= highestY)
                {
                    highestY = zoneY;
                }
            }
		}

        // The camera bottom is camPos.y - orthographicSize; with camera y 150 and size 100 it is
        // 50, so a highest jumping block at 40 ends the game.
        if (highestY <= camPos.y - cam.orthographicSize)
		{
			if (this.winTimer >= winTime)
			{
				this.LoseGame();
			}
			else
			{
				// Out of view within winTime of the first tap loses too.
				this.LoseGame();
			}
		}
	}

	/// <summary>
	/// Wins only when the block is at or above the win plane and its speed is under 1 unit per
	/// second, and returns true after WinGame.
	/// </summary>
	public override bool CheckZoneForWin(GameZone zone)
	{
		if (this.winPlane != null)
		{
			JumpBuildBlock block = (JumpBuildBlock)zone;
			if (block.transform.position.y >= this.winPlane.transform.position.y)
			{
				if (block.GetRigidbody2D().velocity.magnitude < 1)
				{
					this.WinGame();
					return true;
				}
			}
		}

		return false;
	}

	// The climb leaves the camera raised; put it back for the next level, as the tower levels do.
	public override void WinGameEnd()
	{
		LoseGameEnd();
	}

	public override void LoseGameEnd()
	{
		// Only y is reset; the camera keeps its x and z.
		Vector3 pos = Camera.main.transform.position;
		pos.y = 0;
		Camera.main.transform.position = pos;
	}

	#region Update
	void Update () 
	{
		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
		{
			return;
		}
			
		// The camera and pending block move before this frame's input is handled.
		this.SpawnByCamera();

        if (!this.isFirstZoneTapped)
        {
			// Nothing else happens on this press here, but the same press also reaches the tap
			// handling below in this frame.
			if (Input.GetMouseButtonDown(0))
			{
				this.isFirstZoneTapped = true;
			}
        }
        else
        {
			this.winTimer += Time.deltaTime;
			// With winTime 1, the first second after the first tap does not use up time.
			if (this.winTimer >= winTime)
			{
				switch (this.taskType)
				{
					case TaskType.TASK_TIME:
						AddTime(-Time.deltaTime);
						break;
				}
			}
        }

		if (Input.GetMouseButtonDown(0))
		{
			// isTapped allows one action per press until the button is released.
			if (!this.isTapped)
			{
				this.isTapped = true;
			
				GameZone zone = Singleton<TapController>.Instance.GetHitZoneBlack();
				
				if (zone != null)
				{
					JumpBuildBlock block = zone.GetComponent<JumpBuildBlock>();
					if (block != null)
					{
						block.MakeJump();
					}
				}
				else if (this.lastSpawnBlock != null)
				{
					// A tap that hits no zone sets the pending block jumping instead.
					this.lastSpawnBlock.MakeFixedJump();
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			this.isTapped = false;
		}

        // Clamped to [0, 0.92] before it is passed to boundBack.
        fadeWhiteFactor = Mathf.Clamp(fadeWhiteFactor, 0, 0.92f);
        if (boundBack != null)
        {
            boundBack.SetFadeFactor(fadeWhiteFactor);
        }

        if (fadeWhiteFactor == 1)
        {
			LoseGame();
        }
		else
		{
			switch (this.taskType)
			{
				case TaskType.TASK_TIME:
					// In this level, time reaching zero counts as a win.
					if (progress.GetValue () <= 0)
					{
						this.WinGame ();
					}
					break;
				case TaskType.TASK_SCORE:
					if (progress.GetValue () >= limit)
					{
						WinGame();
					}
					break;
			}
		}
	}
	#endregion
}
