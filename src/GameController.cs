/*
 * Singleton that runs the level lifecycle. AfterInitInstance starts network, purchases and ads,
 * loads the saved player data and schedules notifications. PlayLvl spawns a level prefab and
 * enters Play. WinLvl and LoseLvl switch the state and record statistics, then Update fades the
 * level's fadeWhiteFactor toward 0 on a win or 1 on a loss, recoloring the camera each frame. When
 * the fade ends it calls WinLvlEnd or LoseLvlEnd, which hide the level, build the result menu and
 * show the banner. Pause and quit events open and close the analytics session.
 */
using UnityEngine;
using UnityEngine.Analytics.Experimental;
using Assets.Scripts.Network;
using System.Collections.Generic;

public class GameController : Singleton<GameController>
{
	public enum GameState
	{
		Menu,
		Play,
		Lose,
		Win
	};

	private GameState mGameState;
	public GameState gameState
	{
		get { return mGameState; }
		private set { mGameState = value; }
	}


	private Level mCurrentLevel;
	public Level currentLevel
	{
		get { return mCurrentLevel; }
		private set { mCurrentLevel = value; }
	}

	public int commercialStart;
	public int commercialPeriod;


	public Level[] lvlPrefabs;
	public GameObject tmpSafedZone;
    bool isGameCompleted;

    AdController mAdController;

    public override void AfterInitInstance()
    {
        // Runs once from the singleton setup; PlayerInfo is deserialized here before the skin
        // color is read from it.
        NetworkController.Initialize();
        InAppController.Initialize();
        mAdController = AdController.CreateAdController();

        Singleton<PlayerInfo>.Instance.DeSerialize();
        NotificationsController.ScheduleNotifications();

        UpdateSkin();
        tmpSafedZone = new GameObject("TmpSafedZone");
    }

    public void PlayLvl(int iLevelIndex)
	{
		if (iLevelIndex < 0 || iLevelIndex > lvlPrefabs.Length - 1)
		{
			Debug.LogError("GameController: Unable to Play level with index " + iLevelIndex + ". Index is outOfBounds");
		}

		// Each call spawns a fresh copy of the prefab; RestartCurrentLevel destroys the old copy
		// first.
		currentLevel = Instantiate(lvlPrefabs[iLevelIndex]);
		gameState = GameState.Play;
		UpdateLvlBackColor();

		AnalyticsEvent.LevelStart(currentLevel.lvlID, currentLevel.lvlName);
		Debug.Log("Analytics Send: LevelStart - " + currentLevel.lvlName);

        // The banner is hidden and then shown again with the Menu placement, so a banner is also
        // shown during play.
        mAdController.HideBanner();
		mAdController.ShowBanner(AdController.Placement.Menu);
    }

    public void RestartCurrentLevel()
    {
        if (currentLevel != null)
        { 
            // Destroys the old instance before PlayLvl spawns a new one, so only one level copy
            // exists at a time.
            Destroy(currentLevel.gameObject);
        }
        // Replays the saved level index from PlayerInfo, not the index of the destroyed instance.
        PlayLvl(Singleton<PlayerInfo>.Instance.lvl.GetValue());
    }

    //---------------

    public void WinLvl()
    {
		gameState = GameState.Win;
        // Called before lvl is incremented, so the win statistics go to the level that was just
        // won.
        Singleton<PlayerInfo>.Instance.GAWin();

        Singleton<PlayerInfo>.Instance.lvl++;
        // Clamps to the last level. For example, with 10 prefabs, winning level 9 makes lvl 10,
        // which is set back to 9, while gameComplited increases and WinLvlEnd shows the completed
        // menu.
        if (Singleton<PlayerInfo>.Instance.lvl >= lvlPrefabs.Length)
        {
            Singleton<PlayerInfo>.Instance.lvl = lvlPrefabs.Length - 1;
            Singleton<PlayerInfo>.Instance.gameComplited++;
            isGameCompleted = true;
        }
        
		AnalyticsEvent.LevelComplete(
			currentLevel.lvlID, 
			currentLevel.lvlName,
			new Dictionary<string, object>
			{
				{ "version_index", currentLevel.VersionIndex }
			});

		Debug.Log ("Analytics Send: LevelComplete - " + currentLevel.lvlName);

        Singleton<PlayerInfo>.Instance.roundPerLevel = 0;
    }

    public void WinLvlEnd()
    {
		currentLevel.WinGameEnd ();
        currentLevel.gameObject.SetActive(false);


        if (isGameCompleted)
        {
            // Reset first so that only this win shows the completed menu.
            isGameCompleted = false;
            Singleton<GUIController>.Instance.complitedMenu.MakeComplitedMenu();

        }
        else
        {
            Singleton<GUIController>.Instance.winBadKarmaMenu.MakeWinMenu();
        }
        
        mAdController.ShowBanner(AdController.Placement.Menu);
        
    }

    //---------------

    public void LoseLvl()
    {
		gameState = GameState.Lose;
        // Updates the round and kill counters before the fail event is sent.
        Singleton<PlayerInfo>.Instance.GALose();

		AnalyticsEvent.LevelFail(currentLevel.lvlID, currentLevel.lvlName);

		Debug.Log ("Analytics Send: LevelFail - " + currentLevel.lvlName);
    }

    public void LoseLvlEnd()
    {
		currentLevel.LoseGameEnd ();
        currentLevel.gameObject.SetActive(false);
        Singleton<GUIController>.Instance.loseMenu.MakeLoseMenu();
        mAdController.ShowBanner(AdController.Placement.Menu);
    }

    //---------------

    public void UpdateSkin()
    {
        Camera.main.backgroundColor = Singleton<PlayerInfo>.Instance.blackColor;
    }

    public void UpdateLvlBackColor()
    {
        // With no level the camera uses the black skin color. Otherwise a boundBack decides the
        // color, or else the color is lerped from black (factor 0) to white (factor 1).
        if (currentLevel == null)
        {
            Camera.main.backgroundColor = Singleton<PlayerInfo>.Instance.blackColor;
            return;
        }
        if (currentLevel.boundBack != null)
            Camera.main.backgroundColor = currentLevel.boundBack.GetColor();
        else
            Camera.main.backgroundColor = Utils.LerpColor(ref Singleton<PlayerInfo>.Instance.blackColor, ref Singleton<PlayerInfo>.Instance.whiteColor, currentLevel.fadeWhiteFactor);
    }

    void Awake()
    {
        InitInstance();
    }

    void Update()
    {
        // Both branches run only while the level object is active, and the End methods deactivate
        // it, so each End method fires once per fade.
        if (gameState == GameState.Lose)
        {
            if (currentLevel.gameObject.activeSelf)
            {
                // Fades toward white. For example, with dyingSpeed 2 a factor starting at 0
                // reaches 1 after about 0.5 seconds and ends the loss.
                currentLevel.fadeWhiteFactor += Time.deltaTime * currentLevel.dyingSpeed;
                currentLevel.fadeWhiteFactor = Mathf.Clamp01(currentLevel.fadeWhiteFactor);
                if (currentLevel.boundBack != null)
                    currentLevel.boundBack.SetFadeFactor(currentLevel.fadeWhiteFactor);
                UpdateLvlBackColor();

                if (currentLevel.fadeWhiteFactor >= 1f)
                {
                    LoseLvlEnd();
                }
            }
        }
        else if (gameState == GameState.Win)
        {
            if (currentLevel.gameObject.activeSelf)
            {
                // Fades toward black at a fixed 3 per second, so a factor of 1 reaches 0 in about
                // a third of a second.
                currentLevel.fadeWhiteFactor -= Time.deltaTime * 3;
                currentLevel.fadeWhiteFactor = Mathf.Clamp01(currentLevel.fadeWhiteFactor);
                if (currentLevel.boundBack != null)
                    currentLevel.boundBack.SetFadeFactor(currentLevel.fadeWhiteFactor);

                UpdateLvlBackColor();
                if (currentLevel.fadeWhiteFactor <= 0f)
                {
                    WinLvlEnd();
                }
            }
        }
    }

    void OnApplicationPause(bool focusStatus)
    {
		// The argument is true when the app is paused, which ends the session; it is false on
		// resume, which starts one.
		if (focusStatus)
			Singleton<PlayerInfo> .Instance.GAEndSession ();
		else
			Singleton<PlayerInfo> .Instance.GAStartSession ();

    }

    void OnApplicationQuit()
    {
		Singleton<PlayerInfo>.Instance.GAEndSession();
    }
}
