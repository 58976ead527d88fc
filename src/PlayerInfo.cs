/*
 * Singleton holding player progress and statistics as IntEnc, FloatEnc and BoolEnc values.
 * DeSerialize loads them once from prefs under fixed key names, and Serrialize writes them back.
 * TotalStatistic keeps one LevelStatistic per level index and is sized from GameController's
 * prefab count, so GameController must exist before DeSerialize runs. Update adds play time to the
 * current level, and the GA methods update counters and fill analitic_attributes. Setting favorite
 * regenerates favoriteTag, which LocalizationController uses to replace placeholders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;


public class PlayerInfo : Singleton<PlayerInfo>
{
    public IntEnc lvl;
	public IntEnc score;
	public IntEnc coins;
	public IntEnc totalCoins;
	public IntEnc bestScore;
	public Color blackColor;
	public Color whiteColor;

	public Dictionary<String, String> analitic_attributes = new Dictionary<String, String>();

    public IntEnc worstFaforite;
    public IntEnc currentFaforite;

	public IntEnc faforiteToShowShare;
	public IntEnc roundPerLevel;
	public IntEnc roundToShowSkip;
	public IntEnc repeatTimes;
	public IntEnc totalRound;
	public IntEnc gameComplited;

	public SelectFavorite.Favorite _favorite;

	public String favoriteTag = "{K}";
	public int minLvlToShowRate = 4;
	private DeviceType DeviceName;
	public class TotalStatistic
	{
		public Dictionary<int, LevelStatistic> lvlStats;
		public IntEnc totalKill;
		public TotalStatistic()
		{
			totalKill = 0;
			lvlStats = new Dictionary<int, LevelStatistic>();
			// Creates one entry for each prefab index from 0 to Length - 1, so lvlStats[lvl] works
			// for any clamped level index.
			for (int i = 0; i < Singleton<GameController>.Instance.lvlPrefabs.Length; i++)
			{
				lvlStats.Add(i, new LevelStatistic());
			}
		}
		/// <summary>
		/// Each level's values are stored under its key plus the level index, such as "lvlRounds3";
		/// DeSerialize reads back the same keys with zero or false defaults.
		/// </summary>
		public void Serialize()
		{
			totalKill.SerializeStr("totalKill");
			foreach (KeyValuePair<int, LevelStatistic> p in lvlStats)
			{
				p.Value.rounds.SerializeStr("lvlRounds" + p.Key);
				p.Value.favoritesOnComplited.SerializeStr("lvlFavorites" + p.Key);
				p.Value.time.SerializeStr("lvlTime" + p.Key);
				((BoolEnc)p.Value.isPlayed).SerializeStr("lvlPlayed" + p.Key);
			}
		}

		public void DeSerialize()
		{
			totalKill = IntEnc.DeSerializeFromStr("totalKill", 0);
			foreach (KeyValuePair<int, LevelStatistic> p in lvlStats)
			{
				p.Value.rounds = IntEnc.DeSerializeFromStr("lvlRounds" + p.Key, 0);
				p.Value.favoritesOnComplited = IntEnc.DeSerializeFromStr("lvlFavorites" + p.Key, 0);
				p.Value.time = FloatEnc.DeSerializeFromStr("lvlTime" + p.Key, 0f);
				p.Value.isPlayed = BoolEnc.DeSerializeFromStr("lvlPlayed" + p.Key, false);
			}
		}
	}

	public class LevelStatistic
	{
		public IntEnc rounds;
		public IntEnc favoritesOnComplited;
		public FloatEnc time;
		public bool isPlayed;
		public LevelStatistic()
		{
			rounds = 0;
			favoritesOnComplited = 0;
			time = 0f;
			isPlayed = false;
		}
	}
    public TotalStatistic totalStatistic;

    public SelectFavorite.Favorite favorite
    {
        get { return _favorite;} 
        // Assigning through this setter keeps favoriteTag in step with the favorite; writing
        // _favorite directly does not.
        set {
            _favorite = value;
            GenFavoriteTag();
            
        }
    }
    
    public bool isRate
    {
        get;
        set;
    }

	public override void AfterInitInstance()
	{
		// Only these four values are created here; the others are set in DeSerialize.
		score = new IntEnc(0, 9999);
		coins = new IntEnc(0, 9999);
		totalCoins = new IntEnc(0, 9999);
		bestScore = new IntEnc(0, 9999);

	}

	void Awake()
	{
		InitInstance();
	}

	void Start()
	{
		// Sends one custom analytics event with the device type and device model.
		string eventName = "devise_info";
		IDictionary<string, object> eventValue = new Dictionary<string, object>();

		DeviceName = SystemInfo.deviceType;
		eventValue.Add("device_name", DeviceName);
		eventValue.Add("device_ID", SystemInfo.deviceModel);

		Analytics.CustomEvent(eventName, eventValue);
	}

	public void GenFavoriteTag()
    {
        
        // Cat and any value not listed, including no favorite, give "{K}"; grandma gives "{G}" and
        // love gives "{H}".
        switch (favorite)
        {
            case SelectFavorite.Favorite.FAVORITE_CAT :
			favoriteTag = "{K}";
            break;
            case SelectFavorite.Favorite.FAVORITE_GRANDMA:
			favoriteTag = "{G}";
            break;
            case SelectFavorite.Favorite.FAVORITE_LOVE:
			favoriteTag = "{H}";
            break;
            default:
			favoriteTag = "{K}";
            break;
        }
    }

    bool isDeserialize;
    public void DeSerialize()
    {
        // Both GameController and LocalizationController call this; only the first call loads, and
        // later calls do nothing.
        if (!isDeserialize)
        {
            isDeserialize = true;
			roundPerLevel = 0;
			faforiteToShowShare = 5;
			roundToShowSkip = 5;
			roundPerSession = 0;
			repeatTimes = 0;
			favorite = (SelectFavorite.Favorite)SPlayerPrefs.GetInt("_favorite", 0);
			favorite = SelectFavorite.Favorite.FAVORITE_NONE;
			isRate = PlayerPrefs.GetInt("isRate") == 1;
			lvl = IntEnc.DeSerializeFromStr("lvl",0);
			gameComplited = IntEnc.DeSerializeFromStr("gameComplited",0);
			totalRound = IntEnc.DeSerializeFromStr("totalRound", 0);
			worstFaforite = IntEnc.DeSerializeFromStr("worstFaforite", 0);
			currentFaforite = IntEnc.DeSerializeFromStr("currentFaforite", 0);
            
			// Built after the prefs reads and then filled from its own per-level keys.
			totalStatistic = new TotalStatistic();
			totalStatistic.DeSerialize();
			
        }
    }

    public void Serrialize()
    {
        // Keeps worstFaforite as the highest value seen; for example current 3 and worst 2 make
        // worst 3 before saving.
        if (currentFaforite > worstFaforite)
        {
			worstFaforite = currentFaforite.GetValue();
        }
        SPlayerPrefs.SetInt("_favorite", (int)_favorite);
        lvl.SerializeStr("lvl");
		totalRound.SerializeStr ("totalRound");
        currentFaforite.SerializeStr("currentFaforite");
        worstFaforite.SerializeStr("worstFaforite");
        gameComplited.SerializeStr("gameComplited");
        PlayerPrefs.SetInt("isRate", isRate ? 1 : 0);
		totalStatistic.Serialize();
    }

	void Update()
	{
		// Time is added only in Play after the level's first zone is tapped, and goes to the entry
		// for the saved lvl index.
		if (Singleton<GameController>.Instance.gameState == GameController.GameState.Play)
		{
			if (totalStatistic == null)
				return;
			if (Singleton<GameController>.Instance.currentLevel.isFirstZoneTapped)
			{
				LevelStatistic lvlStat = totalStatistic.lvlStats[lvl.GetValue()] ;
				lvlStat.time += Time.deltaTime;
				lvlStat.isPlayed = true;
			}
		}

    }

    bool startSession;
    IntEnc roundPerSession;

    public void GAStartSession()
    {
        // The startSession flag means repeated start calls leave the session unchanged until
        // GAEndSession clears it.
        if (!startSession)
        {
            startSession = true;
            analitic_attributes.Clear();
            analitic_attributes.Clear();
        }
    }

    public void GAEndSession()
    {
        if (startSession)
        {
            analitic_attributes.Clear();
            analitic_attributes.Clear();
        }
		// Prefs are saved on every end call, whether or not a session was started.
		SPlayerPrefs.Save();
        startSession = false;
    }

	public void GAWin()
	{
		// Records the current favorite count as the value at completion of the level being won.
		totalStatistic.lvlStats[lvl.GetValue()].favoritesOnComplited = currentFaforite.GetValue();
		LevelStatistic lvlStat = totalStatistic.lvlStats[lvl.GetValue()];
		Debug.Log("LevelStatistic [" + lvl.GetValue() + "] fav=" + lvlStat.favoritesOnComplited.GetValue() + " r="+ lvlStat.rounds + " t=" + lvlStat.time);

		analitic_attributes.Clear();
		analitic_attributes.Add("Level", lvl.ToString());
        analitic_attributes.Add("LevelName", Singleton<GameController>.Instance.currentLevel.name);
        analitic_attributes.Add("Rounds", lvlStat.rounds.ToString());
		analitic_attributes.Clear();
	}

	public void GALose()
	{
		// One loss adds one to the level's rounds, total kills, rounds per session, rounds per
		// level and total rounds.
		totalStatistic.lvlStats[lvl.GetValue()].rounds++;
		totalStatistic.totalKill++;
		roundPerSession++;
		roundPerLevel++;
		totalRound++;

		analitic_attributes.Clear();
		analitic_attributes.Add("Level", lvl.ToString());
		analitic_attributes.Add("Kitty", currentFaforite.ToString());
        analitic_attributes.Add("LevelName", Singleton<GameController>.Instance.currentLevel.name);
        analitic_attributes.Add("Round", roundPerSession.ToString());
		analitic_attributes.Clear();
	}

	public void GAKarmaClear(int type)
	{
		analitic_attributes.Clear();
		switch (type)
		{
			// Type 0 is Cancel, 1 is Twitter and 2 is Reward; other values add no entry.
			case 0:  analitic_attributes.Add("Type", "Cancel"); break;
			case 1:  analitic_attributes.Add("Type", "Twitter"); break;
			case 2:  analitic_attributes.Add("Type", "Reward"); break;
		}
		analitic_attributes.Clear();
	}

	public void GASkip(bool isOk)
	{
		analitic_attributes.Clear();

		analitic_attributes.Add("SkipType", isOk ? "ForMoney" : "CloseWindow");
		analitic_attributes.Clear();
	}

	public void GACompleted(int v)
	{
		analitic_attributes.Clear();

		// 0 is JustCompleted, 1 is Rate and 2 is Share; the completion count is added in every
		// case.
		if (v == 0)
			analitic_attributes.Add("SkipType", "JustCompleted");
		else if (v == 1)
			analitic_attributes.Add("SkipType", "Rate");
		else if (v == 2)
			analitic_attributes.Add("SkipType", "Share");
		
		analitic_attributes.Add("Times", gameComplited.ToString());
		analitic_attributes.Clear();
	}
}
