/*
 * Singleton that owns the menu screens and Google Play sign-in. Every Set*Active method first
 * calls UnActiveAll, so exactly one of the seven menus is shown, and the screen orientation
 * returns to auto-rotation each time. Level selection is sent to the favorite picker until a
 * favorite has been chosen, and otherwise starts the level through GameController. Sign-in goes
 * through GPGManager events: success stores a PlayerPrefs flag, so later launches sign in
 * automatically, and runs one queued callback after a short delay.
 */
using UnityEngine;
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class GUIController : Singleton<GUIController>
{
    public static float lvlInfoSize = 300;
    public static float lvlInfoShift = 35;
    public delegate void AfterAuntificate();
    public GameObject eventlistener;

    public MainMenu mainMenu;
    public GameMenu gameMenu;
    public LoseMenu loseMenu;
    public WinBadKarmaMenu winBadKarmaMenu;
    public SelectFavorite favoriteMenu;
    public ComplitedMenu complitedMenu;
    public ShareMenu shareMenu;
    public PopUp SkipForMoneyPopUp;
    public PopUp MoneyNotYet;
    public KarmaPopUp KarmaPopUp;
    public SimplePopUp WrongPopUp;

    /// <summary>
    /// Loaded from the "GPlaySignBefore" pref, which is written as 1 only after a successful
    /// sign-in.
    /// </summary>
    bool isUserSignBefore;
    public bool Authenticated;
    bool mAuthenticating;

    AfterAuntificate afterAuntificate;
    string leaderboardId2 = "YOUR_LEADERBOARD_ID";

    public bool isAunteficateGPS
    {
        get;
        private set;
    }

	public override void AfterInitInstance()
    {
        // Handlers are subscribed before the automatic sign-in below, so a result that arrives
        // quickly is not lost.
        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += authenticationFailedEvent;
        mainMenu.HideLvlPanel();
        SetMainMenuActive();
        isUserSignBefore = PlayerPrefs.GetInt("GPlaySignBefore") == 1;
        if (isUserSignBefore)
            TryToAuthenticateGooglePlay();
    }

    void Awake()
    {
        // Registers the singleton through the base class's InitInstance.
        InitInstance();
    }

    public void EventSystemSetActive(bool isActive)
    {
        eventlistener.SetActive(isActive);
    }



    #region GooglePlay Stuf


    /// <summary>
    /// Uses the Android Java bridge to build an ACTION_VIEW intent for the store URI and start it
    /// from the current Unity activity, so it only works in an Android player.
    /// </summary>
    public void OnRate()
    {
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.torritix.dontplaythatgame");

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");

        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
        intent.Call<AndroidJavaObject>("setData", uriObject);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intent);
    }

    public void OnLvlSelect(int lvlID)
    {
        // With no favorite chosen the level does not start: the favorite menu opens and receives
        // lvlID so the chosen level can follow its animation.
        if (Singleton<PlayerInfo>.Instance.favorite == SelectFavorite.Favorite.FAVORITE_NONE)
        {
            SetFavoriteMenuActive();
            favoriteMenu.StartAnim(lvlID);
            return;
        }
        SetGameMenuActive();
        Singleton<GameController>.Instance.PlayLvl(lvlID);
    }

    public void OnLose()
    {
        SetLoseMenuActive();
        loseMenu.MakeLoseMenu();
    }

    public void SetMainMenuActive()
    {
        UnActiveAll();
        mainMenu.gameObject.SetActive(true);
        mainMenu.MakeMainMenu();
    }

    public void SetGameMenuActive()
    {
        UnActiveAll();
        gameMenu.gameObject.SetActive(true);
    }

    public void SetLoseMenuActive()
    {
        UnActiveAll();
        loseMenu.gameObject.SetActive(true);
    }

    public void SetWinBadCarmaMenuActive()
    {
        UnActiveAll();
        winBadKarmaMenu.gameObject.SetActive(true);
    }

    public void SetFavoriteMenuActive()
    {
        UnActiveAll();
        favoriteMenu.gameObject.SetActive(true);
    }

    public void SetComplitedMenuActive()
    {
        UnActiveAll();
        complitedMenu.gameObject.SetActive(true);
    }
    public void SetShareMenuActive()
    {
        UnActiveAll();
        shareMenu.gameObject.SetActive(true);
    }

    public void UnActiveAll()
    {
        mainMenu.gameObject.SetActive(false);
        gameMenu.gameObject.SetActive(false);
        loseMenu.gameObject.SetActive(false);
        winBadKarmaMenu.gameObject.SetActive(false);
        favoriteMenu.gameObject.SetActive(false);
        complitedMenu.gameObject.SetActive(false);
        shareMenu.gameObject.SetActive(false);
        // Every menu switch passes through here, so screen orientation goes back to auto-rotation
        // on each change.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
    #endregion

    #region GPGManagers Things

    public void TryToAuthenticateGooglePlay(AfterAuntificate _afterAuntificate = null)
    {
        // Calls made while signed in or while a sign-in is running are ignored, and their callback
        // is not stored.
        if (Authenticated || mAuthenticating)
            return;
        Debug.Log("TryToAuthenticateGooglePlay");
        mAuthenticating = true;
        afterAuntificate = _afterAuntificate;
        // Set on every attempt and not cleared here, even when sign-in fails.
        isAunteficateGPS = true;
        GPGManager.authenticate();
    }

    void authenticationSucceededEvent(string param)
    {
        mAuthenticating = false;
        Authenticated = true;
        Debug.Log("authenticationSucceededEvent: " + param);
        isUserSignBefore = true;
        // Persists the flag so AfterInitInstance signs in automatically on the next launch.
        PlayerPrefs.SetInt("GPlaySignBefore", isUserSignBefore ? 1 : 0);
        // The queued callback runs 0.25 seconds later through Invoke, which finds this method by
        // its name string.
        Invoke("RunAfterAuntificate", 0.25f);
    }

    void RunAfterAuntificate()
    {
        if (afterAuntificate != null)
            afterAuntificate();
        // Cleared after running, so a callback runs for at most one successful sign-in.
        afterAuntificate = null;
    }

    void authenticationFailedEvent(string error)
    {
        // Clearing the in-progress flag lets a later TryToAuthenticateGooglePlay call try again.
        mAuthenticating = false;
        Authenticated = false;
        Debug.Log("authenticationFailedEvent: " + error);
    }

    #endregion
}
