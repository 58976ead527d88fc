/*
 * Runs a level where tapping JumpBuildBlockDestroy blocks makes them jump, and the level is won
 * once no block reaching the win plane still overlaps the back area horizontally. Start sets up
 * the HUD and gravity and collects every child of mainGameZone as a zone. In Update the win check
 * runs first, the clock drains after the first tap, and each press is matched to a zone either by
 * a direct hit or by the nearest child of "Zones". Running out of time loses here.
 */
using UnityEngine;

public class Level15 : Level
{
    #region fields
    public float moveUpSpeed;
    public GameObject mainGameZone;
    public float fadeWhiteSpeed;
	public float boundZone = 40.0f;
	public float spawnMaxDst;
	public float spawnPortion;
	public bool isSpawning;
	
	protected float spawnPrevLastH;
	protected bool isTapped;
	
	private Vector3 mPrevPos;
	private Vector3 mNextPos;
	/// <summary>
	/// The child named "Zones"; taps that hit nothing are matched to its nearest child.
	/// </summary>
	private Transform zoneHolder;
    #endregion
	
	void Start()
	{
        this.zoneHolder = transform.Find("Zones");

		switch (taskType)
		{
			case TaskType.TASK_TIME:
				Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(false);
				Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(true);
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

		Physics2D.gravity = new Vector2(0, -9.8f);

        this.gameZones.Clear();
        foreach (Transform t in mainGameZone.transform)
        {
            // There is no tag or active filter here, so CheckZoneForWin's cast needs every child
            // to carry a JumpBuildBlockDestroy.
            this.gameZones.Add(t.GetComponent<GameZone>());
        }
	}

	public void CheckZoneForWin()
	{
		if (this.winPlane != null)
		{
			bool win = true;
			foreach (GameZone zone in this.gameZones)
			{
                JumpBuildBlockDestroy block = (JumpBuildBlockDestroy)zone;
                // Only blocks whose top edge reaches the win plane can block the win.
                if (block.transform.position.y + block.GetBound().size.y / 2 >= this.winPlane.transform.position.y)
                {
                    // With a back 100 wide (half 50), a block at x 70 that is 20 wide has its
                    // nearest edge at 60, past 50, so it does not block the win.
                    if (Mathf.Abs(block.transform.position.x) - block.GetBound().size.x / 2 <= boundBack.GetBounds().size.x / 2)
                    {
                        win = false;
                        break;
                    }
                }
			}

			if (win)
			{
				this.WinGame();
			}
		}
	}
	
	#region Update
	void Update () 
	{
		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
		{
			return;
		}
        
        // This check runs before any input, so a layout that already meets it wins at once.
        this.CheckZoneForWin();

        if (!this.isFirstZoneTapped)
        {
            this.CheckIfFirsZoneTapped();
        }
        else
		{
			switch (this.taskType)
			{
				case TaskType.TASK_TIME:
		            AddTime(-Time.deltaTime);
					break;
			}
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (!this.isTapped)
            {
                this.isTapped = true;
            
                GameZone zone = Singleton<TapController>.Instance.GetHitZoneBlack();

                if (zone == null)
                {
                    // Starting at Int32.MaxValue means the first child examined always becomes the
                    // closest.
                    float closest = System.Int32.MaxValue;
                    Transform hoveredZone = null;

                    Vector3 tapInWorldCoords = Singleton<TapController>.Instance.GetTapInSceneCoord();
                    foreach (Transform t in this.zoneHolder)
                    {
                        // Converting to Vector2 drops z, so the distance is measured in the XY
                        // plane only.
                        Vector2 offset = t.position - tapInWorldCoords;
                        float sqrMagn = offset.sqrMagnitude;

                        if (sqrMagn < closest)
                        {
                            closest = sqrMagn;
                            hoveredZone = t;
                        }
                    }

                    // 215 is a squared distance, so the fallback reaches about 14.7 units;
                    // hoveredZone is always set once closest is below it.
                    if (closest < 215)
                    {
                        zone = hoveredZone.GetComponent<GameZone>();
                    }
                }
                
                if (zone != null)
                {
                    JumpBuildBlockDestroy block = zone.GetComponent<JumpBuildBlockDestroy>();
                    if (block != null)
                    {
                        block.MakeJump();
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            this.isTapped = false;
        }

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
					if (progress.GetValue () <= 0)
					{
						// Unlike Level13, time reaching zero loses here.
						LoseGame();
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
