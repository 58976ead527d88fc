/*
 * Base level. On Awake it collects child GameZones, resets progress and sets up the score or time
 * display according to the task type. Each Play frame it runs the TASK_TIME countdown while
 * startCountingTime is set and pushes fadeWhiteFactor to boundBack. It then ends the level as lost
 * when the factor is exactly 1, or as won when the task's progress target is met. Tap components
 * set startCountingTime and call AddScore, and subclasses override the virtual win, lose, score
 * and saved-zone hooks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
	public Transform winPlane;
	public int lvlID;
	public string lvlName;
	public string VersionIndex;
	public enum TaskType
	{
		TASK_NONE = 0,
		TASK_TIME = 1,
		TASK_SCORE = 2,
		TASK_FIND = 3,
		TASK_END_BEFORE_TIME = 4,
		TASK_RND_SCORE = 5
	}
	public TaskType taskType;
	public string explanation;
	public static string[] tasks = {string.Empty,"survive {0} second","collect {0} score","find {0} circle","complite in {0} seconds"};
	public int limit;
	public BoundBack boundBack;
	public float fadeWhiteFactor;
	public float dyingSpeed = 1f;
	public bool isSkipForShare = true;
	public int maxRepeatedTimes;
	bool isFirstCheckTapped = false;
	public IntEnc progress { get; protected set; }
    
	public BoolEnc startCountingTime { get; set; }
	public bool isFirstZoneTapped { get; protected set; }
    public List<GameZone> gameZones { get; protected set; }
    public GameZone hitGameZone { get; set; }
    public bool isLose { get; protected set; }
    public bool isWin { get; protected set; }

	public int levelLocalizationID{ get; protected set; }

	void Awake()
	{
		// Reads the text between the first character and the first underscore. For a name "L12_a",
		// IndexOf gives 3 and Substring(1,2) yields "12". The name must contain an underscore past
		// index 0, otherwise Substring throws.
		string[] idStr = this.name.Substring(1,name.IndexOf("_")-1).Split('_');
		levelLocalizationID = int.Parse(idStr[0]);
		// With a positive maxRepeatedTimes, the saved zone survives until the player's repeat
		// counter exceeds that value. With zero or less, it is cleared on every load.
		if(maxRepeatedTimes > 0)
		{
			Singleton<PlayerInfo>.Instance.repeatTimes++;
			if(Singleton<PlayerInfo>.Instance.repeatTimes.GetValue() > maxRepeatedTimes)
			{
				ClearSavedZone();
			}
		}
		else
		{
			ClearSavedZone();
		}
        
        gameZones = new List<GameZone>();
        foreach (Transform zone in transform)
        {
            if(zone.CompareTag("GameZone"))
                gameZones.Add(zone.GetComponent<GameZone>());
        }

        foreach (GameZone i in gameZones)
            SpawnGameZone(i,0);
        
        progress = 0;
        startCountingTime = false;

        // TASK_TIME counts down from limit, in the millisecond units AddTime works in, and
        // TASK_SCORE counts up from zero. Other task types leave progress at zero and the displays
        // unchanged.
        switch (taskType)
        {
                case TaskType.TASK_TIME:
                    Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(false);
                    Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(true);
                    
                    progress = limit;
                    AddTime(0);
                    break;
                case TaskType.TASK_SCORE:
                    Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(true);
                    Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(false);

                    progress = 0;
                    AddScore(0);
                    break;
        }

        if (boundBack != null)
            boundBack.SetFadeFactor(fadeWhiteFactor);
        else
            Camera.main.backgroundColor = Singleton<PlayerInfo>.Instance.blackColor;
            
	}
	
    protected GameZone SpawnGameZone(GameZone prefab, int respawnCounter)
    {
        if (prefab == null)
            return null;

		prefab.SetPrefab(prefab,this,-1);
		return GameZone.GetGameZone(prefab);
    }

	public virtual bool CheckZoneForWin(GameZone zone)
	{
		return false;

	}
	public virtual GameZone CheckForSavedZone(int savedID, int time)
	{
		return null;

	}
	public virtual void SafeForSavedZone(int savedID, BlackCircleZone nextZone )
	{

	}
	public virtual void ClearSavedZone()
	{

	}

	public float GetCameraMinH()
	{
        Camera cm = Camera.main;

        Vector3 center = cm.transform.position;
		float cameraH = cm.orthographicSize;
		return center.y - cameraH;
	}


	public void AddScore(int v)
	{
		progress += v;
		
		Singleton<GUIController>.Instance.gameMenu.SetScore(progress.GetValue());
	}

	public void AddTime(float v)
	{
		// progress holds milliseconds, so a frame of 0.016 s passed as -0.016 subtracts 16. The
		// value is floored at zero so the countdown never shows a negative time.
		progress += (int)(v*1000f);
		if(progress.GetValue() < 0) progress = 0;
		
		Singleton<GUIController>.Instance.gameMenu.SetTime(progress.GetValue());
	}

	void Update()
	{
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

		if(!isFirstZoneTapped)
			CheckIfFirsZoneTapped();


		if(startCountingTime)
		{
			switch(taskType)
			{
			case TaskType.TASK_TIME:
				AddTime(-Time.deltaTime);
				break;
			}
		}

		if (boundBack != null)
			boundBack.SetFadeFactor(fadeWhiteFactor);
		
		// WhiteOnRelease clamps fadeWhiteFactor to 0..1, so a full fade lands exactly on 1. Losing
		// is checked first and wins over a target met in the same frame.
		if (fadeWhiteFactor == 1f)
		{
			LoseGame();
		}
		else 
		{
			switch(taskType)
			{
			case TaskType.TASK_TIME:
				if(progress.GetValue()  <= 0)
				{
					WinGame();
				}
				break;
			case TaskType.TASK_SCORE:
				if(progress.GetValue() >= limit)
				{
					WinGame();
				}
				break;
			}
		}
	}

	public virtual void WinGame()
	{
		// The flag makes GameController.WinLvl fire once, even though Update keeps calling this
		// while the target stays met. LoseGame uses isLose the same way.
		if(!isWin)
		{
			isWin = true;
			Singleton<GameController>.Instance.WinLvl();
		}

	}
	public virtual void WinGameEnd()
	{

	}
    public virtual void LoseGame()
    {
		if(!isLose)
		{
			isLose = true;
         	Singleton<GameController>.Instance.LoseLvl();
		}
    }
	public virtual void LoseGameEnd()
	{
	}

	public virtual int GetScore()
	{
		return progress.GetValue();
	}

	public Vector3 GetRndInZoneBound(float maxRadius = -1f)
	{	
		return boundBack.GetRndInZoneBound(maxRadius);
	}

	public bool IsInBoundZone(GameZone gameZones)
	{
		return boundBack.IsInBoundZone(gameZones);
	}

	protected void CheckIfFirsZoneTapped()
	{
		// Marks the first tap once a black zone is under the pointer on press, while held, or on
		// release. isFirstCheckTapped remembers that the button is held between those frames, so
		// dragging onto a zone also counts.
		if(Input.GetMouseButtonDown(0))
		{
			GameZone hitZone = Singleton<TapController>.Instance.GetHitZoneBlack();
			if(hitZone != null)
			{
				isFirstZoneTapped = true;
			}
			isFirstCheckTapped = true;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			GameZone hitZone = Singleton<TapController>.Instance.GetHitZoneBlack();
			if(hitZone != null)
			{
				isFirstZoneTapped = true;
			}
			isFirstCheckTapped = false;
		}
		else if(isFirstCheckTapped)
		{
			GameZone hitZone = Singleton<TapController>.Instance.GetHitZoneBlack();
			if(hitZone != null)
			{
				isFirstZoneTapped = true;
			}
		}
	}
}
