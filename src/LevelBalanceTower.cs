/*
 * Runs a balance level: the player drags a tapped zone sideways while tower.towerJoint is enabled,
 * and a randomized wind pushes the tower. The first tap that hits a zone starts the clock and,
 * half a second later, MakeWind, which reschedules itself with jittered delay and duration. Each
 * frame of play applies the wind's current power as a force at the win-plane height, then moves
 * the dragged zone or disables the joint, and disables it whenever the anchors drift too far
 * apart. The camera then eases toward where the last drag ended. The game is lost when no zone top
 * reaches the win plane, and running out of time wins.
 */
using UnityEngine;

public class LevelBalanceTower : Level
{
    #region fields
    public GameObject mainGameZone;
    public float fadeWhiteSpeed;
    public BalancedBlock tower;
    public BalancedBlock baseTower;
    public WindByTriangle wind;
    protected GameZone tapZone;

    protected bool isTapped;
    /// <summary>
    /// After this many repeats of the same direction in a row, the next gust is forced the other
    /// way.
    /// </summary>
    public int windMaxSameDirect = 3;
    /// <summary>
    /// The inspector values are captured in Start, so each new delay and duration is jittered
    /// around them and the jitter does not build up.
    /// </summary>
    protected float windBaseDelay;
    protected float windBaseDuration;
    public float windDelay;
    public float windDuration;
    public float windPower;
    private int sameDirect;
    /// <summary>
    /// The x the camera eases toward each frame.
    /// </summary>
    private float cameraMoveTo;
    public Transform anchorsTower;
    public Transform anchorsBase;
    /// <summary>
    /// Makes sure MakeWind is scheduled only once, on the first frame after the first tap.
    /// </summary>
    private bool isFirstTapAction;
    public GameObject[] cameraFolowPlanes;
    #endregion

    private void Start()
    {
        powerDirect = Random.Range(0, 2) == 0 ? 1 : -1;
        windBaseDelay = windDelay;
        windBaseDuration = windDuration;

        switch (taskType)
        {
            case TaskType.TASK_TIME:
                Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(false);
                Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(true);
                progress = limit;
                this.AddTime(0);
                break;
            case TaskType.TASK_SCORE:
                Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(true);
                Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(false);
                progress = 0;
                this.AddScore(0);
                break;
        }

        this.gameZones.Clear();
        foreach (Transform t in mainGameZone.transform)
        {
            if (t.CompareTag("GameZone"))
            {
                this.gameZones.Add(t.GetComponent<GameZone>());
            }
        }

        Physics2D.gravity = new Vector2(0, -9.8f);

        // The joint stays off until a tap hits a zone.
        this.tower.towerJoint.enabled = false;

        this.CameraToCenter();
    }

    public void CameraToCenter()
    {
        // The target is reset as well, so the Lerp in Update does not pull the camera back
        // afterwards.
        this.cameraMoveTo = 0;
        Vector3 currPos = Camera.main.transform.position;
        currPos.x = cameraMoveTo;
        Camera.main.transform.position = currPos;
    }

    public override void WinGameEnd()
    {
        this.CameraToCenter();
    }

    public override void LoseGameEnd()
    {
        this.CameraToCenter();
    }

    int powerDirect = -1;
    public void MakeWind()
    {
        // The strength is drawn from between half and all of windPower.
        float power = Random.Range(windPower * 0.5f, windPower);

        int nextDirect = Random.Range(0, 2) == 0 ? 1 : -1;
        if (nextDirect == powerDirect)
        {
            ++sameDirect;
        }
        else
        {
            sameDirect = 0;
        }
        
        // With windMaxSameDirect 3 and the previous direction +1, three more draws of +1 raise
        // sameDirect to 1, 2 and 3; at 3 the direction flips to -1 and the counter resets.
        if (sameDirect >= windMaxSameDirect)
        {
            powerDirect = -powerDirect;
            sameDirect = 0;
        }
        else
        {
            powerDirect = nextDirect;
        }

        power *= powerDirect;
        // Repeated gusts weaken: a draw of 8 with sameDirect 2 gives 8 / 3, about 2.67, in the
        // chosen direction.
        power /= sameDirect + 1;

        // This gust uses the duration drawn on the previous call (or the inspector value), because
        // the new one is drawn below.
        wind.MakeWind(power, windDuration);

        // Plus or minus 10%: a base of 2 gives a delay from 1.8 to 2.2.
        windDelay = windBaseDelay + Random.Range(-windBaseDelay * 0.1f, windBaseDelay * 0.1f);
        windDuration = windBaseDuration + Random.Range(-windBaseDuration * 0.1f, windBaseDuration * 0.1f);

        // Rescheduling itself turns a single call into a repeating cycle of gusts.
        this.Invoke("MakeWind", windDelay);
    }

    protected Vector2 tmpWindForce = Vector2.zero;
    #region Update
    void Update()
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
        {
            return;
        }
    
        if (!this.isFirstZoneTapped)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Unlike Level13, the first tap only counts if it hits a zone.
                GameZone zone = Singleton<TapController>.Instance.GetHitZoneBlack();
                if (zone != null)
                {
                    this.isFirstZoneTapped = true;
                }
            }
        }
        else
        {
            if(!isFirstTapAction)
            {
                this.isFirstTapAction = true;
                this.Invoke("MakeWind", 0.5f);
            }

			switch (taskType)
			{
				case TaskType.TASK_TIME:
					AddTime(-Time.deltaTime);
					break;
			}

			// -100 is the starting height; with no zones it stays there and the loss below applies
			// whenever the win plane is above -100.
			float highestTop = -100;
			foreach (GameZone zone in this.gameZones)
			{
				float zoneTop = zone.GetTmpPos().y + zone.GetBound().size.y / 2;
				if (zoneTop >= highestTop)
				{
					highestTop = zoneTop;
				}
			}
	
			if (highestTop < winPlane.transform.position.y)
			{
				LoseGame();
			}
        }
    
        // This runs whether or not the first tap has happened; the force is ten times the wind's
        // current power.
        tmpWindForce.x = this.wind.currPower * 10;
        Vector3 forcePoint = this.tower.transform.position;
        // Applying the force at the win-plane height rather than at the tower's own position can
        // also turn the tower.
        forcePoint.y = winPlane.transform.position.y;
        this.tower.GetRigidbody2D().AddForceAtPosition(tmpWindForce, forcePoint);
    
        if (Input.GetMouseButtonDown(0))
        {
            if (!this.isTapped)
            {
                this.isTapped = true;
        
                this.tapZone = Singleton<TapController>.Instance.GetHitZoneBlack();
        
                // A tower with foreferUnJoint set never gets its joint back from a tap.
                if (this.tapZone != null && this.tower.foreferUnJoint == false)
                {
                    this.tower.towerJoint.enabled = true;
                }
            }
        }
        else if (this.isTapped && !Input.GetMouseButtonUp(0))
        {
            if (this.tapZone != null)
            {
                Vector3 tmpPos = this.tapZone.transform.position;
                // Only x follows the pointer; the zone keeps its y and z.
                tmpPos.x = Singleton<TapController>.Instance.GetTapInSceneCoord().x;
                this.tapZone.transform.position = tmpPos;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            this.isTapped = false;
            if (this.tapZone != null)
            {
                // When the drag ends, the camera is set to head to the zone's final x.
                cameraMoveTo = this.tapZone.transform.position.x;
                this.tower.towerJoint.enabled = false;
            }
            this.tapZone = null;
        }
    
        // The joint is disabled if the tower anchor is more than 5 below the base anchor, more
        // than half the base width plus 5 to the side (20 for a base 30 wide), or more than 20
        // away.
        if (this.anchorsTower.position.y < this.anchorsBase.position.y - 5.0f)
        {
            this.tower.towerJoint.enabled = false;
        }
        else if (Mathf.Abs(this.anchorsTower.position.x - this.anchorsBase.position.x) > (this.baseTower.GetBound().size.x / 2 + 5.0f))
        {
            this.tower.towerJoint.enabled = false;
        }
        else if(Vector3.Distance(this.anchorsTower.position, this.anchorsBase.position) > 20)
        {
            this.tower.towerJoint.enabled = false;
        }
    
        Vector3 campPos = Camera.main.transform.position;
        // Each frame closes 10% of the gap, so a gap of 50 becomes 45, then 40.5; how fast this
        // happens depends on the frame rate.
        campPos.x = Mathf.Lerp(campPos.x, cameraMoveTo, 0.1f);
    
        Camera.main.transform.position = campPos;

        foreach (GameObject plane in this.cameraFolowPlanes)
        {
            Vector3 tmpPosPlane = plane.transform.position;
            tmpPosPlane.x = campPos.x;
            plane.transform.position = tmpPosPlane;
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
					// Here, time reaching zero is a win.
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
