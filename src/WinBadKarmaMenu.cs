/*
 * Fills in and shows the level-complete screen: level text, a count of lost favorites with plural
 * markers, a random karma message, and the good or bad karma panel. Clearing karma goes through a
 * popup whose choice leads to sharing, a rewarded video or nothing; success resets the count and
 * resurrects the shown favorites one by one. Rate and share outcomes are judged by how long passes
 * before the app resumes. Sharing waits 30 frames, then goes through DataSender.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WinBadKarmaMenu : MonoBehaviour
{
    public DataSender dataSender;
    //Buttons

    public Button nextBtn;
    public Button nextGoodBtn;
    public Button rateBtn;

    //Text

    public Text lvlComplitedText;
    public Text kittiesText;
    public Text cleanText;

    public Image blackImage;

    public string[] dieToMutchStrings;
    public string[] cleanCarmaStrings;
    public string[] karmaStrings;

    public Button clearKarmaBtn;

    public Text[] karmaLines;

    public FavoriteHolder[] favorites;

    public GameObject GoodKarmaHolder;
    public GameObject BadKarmaHolder;

    public FavoriteHolder favoriteHolderPrefab;

    public FavoriteHolder kitty;
    public bool isUseBlackColor = true;

    private int killedKitties;
    private static char[] splitter = new char[] { '\n'};
    private string kittiesStr = string.Empty;
    private bool isStartRate;
    private bool isStartShare;
    private bool isShareCheck;
    private DateTime dt; 
    private bool mResetKarmaOnNextUpdate;
    private bool mShareOnNextUpdate;
    private int mShereWaitInFrames;

    public void MakeWinMenu()
    {
        isStartRate = false;
        isStartShare = false;
        isShareCheck = false;

        // The rate button is offered only to players who have not rated and are at minLvlToShowRate
        // or higher. The next button then mirrors its x so the pair sits symmetric; otherwise it is
        // centred.
        if (Singleton<PlayerInfo>.Instance.isRate == false && Singleton<PlayerInfo>.Instance.lvl.GetValue() >= Singleton<PlayerInfo>.Instance.minLvlToShowRate)
        {
            rateBtn.gameObject.SetActive(true);
            var pos = nextGoodBtn.transform.localPosition;
            pos.x = -rateBtn.transform.localPosition.x;
            nextGoodBtn.transform.localPosition = pos;
        }
        else
        {
            rateBtn.gameObject.SetActive(false);
            var pos = nextGoodBtn.transform.localPosition;
            pos.x = 0;
            nextGoodBtn.transform.localPosition = pos;
        }

        // The banner is hidden here and again on every Update while this menu is active.
        AdController.instance.HideBanner();

        Singleton<GUIController>.Instance.UnActiveAll();
        
        gameObject.SetActive(true);
        // Input stays off while the entry animation plays; EndAnim turns both back on.
        GetComponent<Animator>().enabled = true;
        Singleton<GUIController>.Instance.EventSystemSetActive(false);
        blackImage.color = isUseBlackColor? Singleton<PlayerInfo>.Instance.blackColor:Singleton<PlayerInfo>.Instance.whiteColor;

        var str = Singleton<LocalizationController>.Instance.GetStr("LEVEL_ID");

        // With lvl 12, every {0} in the localized string becomes 12.
        str = str.Replace("{0}", Singleton<PlayerInfo>.Instance.lvl.GetValue().ToString());

        lvlComplitedText.text = str;
        killedKitties = Singleton<PlayerInfo>.Instance.currentFaforite.GetValue();
        kittiesStr = dieToMutchStrings[UnityEngine.Random.Range(0, dieToMutchStrings.Length)];
        kittiesStr = Singleton<LocalizationController>.Instance.GetStr(kittiesStr);

        // A count of zero or one keeps the singular by removing the [S] and [ES] markers; above
        // one they become S and ES.
        if (killedKitties <= 1)
        {
            kittiesStr = kittiesStr.Replace("[S]", string.Empty);
            kittiesStr = kittiesStr.Replace("[ES]", string.Empty);
        }
        else
        {
            kittiesStr = kittiesStr.Replace("[S]", "S");
            kittiesStr = kittiesStr.Replace("[ES]", "ES");
        }

        kittiesText.text = kittiesStr.Replace("{0}", killedKitties.ToString());
        var sKarmaStrings = Singleton<LocalizationController>.Instance.GetStr(karmaStrings[UnityEngine.Random.Range(0, karmaStrings.Length)]);

        // Splits on newlines and drops blank entries, then writes the lines in reverse, so the
        // last text line goes to karmaLines[0]; leftover entries are cleared. The message must
        // have no more lines than karmaLines has entries.
        var lines =  sKarmaStrings.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

        int j = 0;

        for (int i = lines.Length - 1; i >= 0; i--)
        {
            karmaLines[j++].text = lines[i];
        }

        for (; j < karmaLines.Length; j++)
        {
            karmaLines[j].text = string.Empty;
        }

        cleanText.text = Singleton<LocalizationController>.Instance.GetStr(cleanCarmaStrings[UnityEngine.Random.Range(0, cleanCarmaStrings.Length)]);

        kitty.gameObject.SetActive(false);
        kitty.RunIdle();
        kitty.gameObject.SetActive(true);

        if (Singleton<PlayerInfo>.Instance.currentFaforite.GetValue() <= 0)
        {
            GoodKarmaHolder.SetActive(true);
            BadKarmaHolder.SetActive(false);
        }
        else
        {
            GoodKarmaHolder.SetActive(false);
            BadKarmaHolder.SetActive(true);
        }

        // Only the first deadCount holders are shown. With 3 lost and 5 holders, holders 0-2 are
        // active and 3-4 hidden; zero or less hides all.
        var enableCount = 0;
        var deadCount = Singleton<PlayerInfo>.Instance.currentFaforite.GetValue();
        foreach (var favorite in favorites)
        {
            favorite.gameObject.SetActive((++enableCount) <= deadCount);
        }

        Singleton<PlayerInfo>.Instance.Serrialize();
    }

    /// <summary>
    /// Cancels any pending rate or share checks before opening the karma popup, whose choice comes
    /// back through OnKarmaEnd.
    /// </summary>
    public void OnClearKarma()
    {
        isStartRate = false;
        isStartShare = false;
        isShareCheck = false;

        Singleton<GUIController>.Instance.KarmaPopUp.ShowPopUp(OnKarmaEnd);
    }

    public void EndAnim()
    {
        GetComponent<Animator>().enabled = false;
        Singleton<GUIController>.Instance.EventSystemSetActive(true);
    }

    public void ShowCommercial()
    {
    }

    /// <summary>
    /// 0 closes, 1 shares, and 2 plays a rewarded video that resets karma only if it was watched;
    /// other values do nothing.
    /// </summary>
    public void OnKarmaEnd(int v)
    {
        if (v==0)
        {
            //close
        }
        else if (v==1)
        {
            OnShare();
        }
        else if (v==2)
        {
            //RV
            Action<bool> onRvCompleted = delegate(bool iRVWatched)
            {
                if (iRVWatched)
                {
                    ResetKarma();
                }
            };
            OnReward(onRvCompleted);
        }
    }

    public void ClearFavorite()
    {
        kitty.DeleteFavorite();
        foreach (var favorite in favorites)
        {
            favorite.DeleteFavorite();
        }
    }

    /// <summary>
    /// Only arms the share: Update counts 30 frames before sending, and OnApplicationPause compares
    /// the stored time on resume.
    /// </summary>
    public void OnShare()
    {
        dt = DateTime.Now;
        mShereWaitInFrames = 0;
        mShareOnNextUpdate = true;
        isStartShare = true;
        isShareCheck = true;
    }

    /// <summary>
    /// DataSender's callback: success resets karma, and failure clears the flags and shows the
    /// error popup.
    /// </summary>
    public void OnShareCompleted(bool isCompleted)
    {
        if (isCompleted)
        {
            ResetKarma();
        }
        else
        {
            isStartRate = false;
            isStartShare = false;
            Singleton<GUIController>.Instance.WrongPopUp.ShowPopUp(null, null);
        }
    }

    /// <summary>
    /// If no rewarded video is loaded, nothing happens and the callback never runs.
    /// </summary>
    public void OnReward(Action<bool> iOnRvCompleted)
    {
        if (AdController.instance.isRewardedVideoLoaded)
        {
            AdController.instance.ShowRewardedVideo(AdController.Placement.Karma, iOnRvCompleted);
        }
    }

    /// <summary>
    /// Stores the request time so that OnApplicationPause can measure how long passes before the
    /// app resumes.
    /// </summary>
    public void OnRate()
    {
        dt = DateTime.Now;
        Singleton<GUIController>.Instance.OnRate();

        isStartRate = true;
        isShareCheck = true;
    }

    void ActiveRate()
    {
        rateBtn.interactable = true;
    }

    /// <summary>
    /// Unity passes true on pause and false on resume, so this acts on resume, using the time since
    /// the rate or share request. Under 0.1 s nothing happens and the check stays armed. Over 3 s
    /// counts as done: rating marks the player as rated and disables the button for 20 s, and
    /// sharing schedules a karma reset. Between 0.1 and 3 s shows the error popup. In both handled
    /// cases the check is then disarmed.
    /// </summary>
    void OnApplicationPause(bool focusStatus)
    {
        var diff = DateTime.Now - dt;

        if (isShareCheck && !focusStatus && diff.TotalSeconds > 0.1f)
        {
            if (isStartRate)
            {
                if (diff.TotalSeconds > 3f)
                {
                    isStartRate = false;
                    rateBtn.interactable = false;
                    Invoke("ActiveRate", 20f);
                    Singleton<PlayerInfo>.Instance.isRate = true;
                    Singleton<PlayerInfo>.Instance.Serrialize();
                }
                else
                {
                    isStartRate = false;
                    isStartShare = false;
                    Singleton<GUIController>.Instance.WrongPopUp.ShowPopUp(null, null);
                }
            }

            if (isStartShare)
            {
                if (diff.TotalSeconds > 3f)
                {
                    // The reset is deferred to Update, which runs it on the first frame shorter
                    // than 0.05 s.
                    mResetKarmaOnNextUpdate = true;
                }
                else
                {
                    isStartRate = false;
                    isStartShare = false;
                    Singleton<GUIController>.Instance.WrongPopUp.ShowPopUp(null, null);
                }
            }

            isShareCheck = false;
        }
    }

    void Update()
    {
        AdController.instance.HideBanner();

        var deltaTime = Time.deltaTime;

        if (mResetKarmaOnNextUpdate && deltaTime < 0.05f)
        {
            mResetKarmaOnNextUpdate = false;
            ResetKarma();
        }
        if (mShareOnNextUpdate)
        {
            mShereWaitInFrames++;
            // Thirty frames after OnShare, the share text is filled in ({0} with the lost count,
            // {1} with the worst favorite) and handed to DataSender with OnShareCompleted as the
            // callback.
            if (mShereWaitInFrames >= 30)
            {
                mShareOnNextUpdate = false;               
                string text =  Singleton<LocalizationController>.Instance.GetStr("TWITTER_TEXT_ID{*}");
                text = text.Replace("{0}", killedKitties.ToString());
                text = text.Replace("{1}", Singleton<PlayerInfo>.Instance.worstFaforite.ToString());
                dataSender.ShareToTwitter(text, OnShareCompleted);
                mShereWaitInFrames = 0;
            }
        }
    }

    /// <summary>
    /// Each call lowers the shown count by one, never below zero. It then resurrects the first
    /// active favorite not marked resurrected and calls itself again 0.25 s later. When none is
    /// left, the count is set to 0. If the menu is inactive, the chain stops after the count
    /// update.
    /// </summary>
    void ResurrectAll()
    {
        if ((killedKitties -= 1) < 0)
        {
            killedKitties = 0;
        }

        kittiesText.text = kittiesStr.Replace("{0}", killedKitties.ToString());

        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        foreach (var favorite in favorites)
        {
            if (favorite.isResurected == false && favorite.gameObject.activeInHierarchy)
            {
                favorite.RunResurect();
                Invoke("ResurrectAll", 0.25f);
                return;
            }
        }

        killedKitties = 0;
        kittiesText.text = kittiesStr.Replace("{0}", killedKitties.ToString());       
    }

    /// <summary>
    /// The count is zeroed before the panel is chosen, so the good panel shows whenever
    /// faforiteToShowShare is above zero.
    /// </summary>
    void ResetKarma()
    {
        Singleton<PlayerInfo>.Instance.currentFaforite = 0;
        if (Singleton<PlayerInfo>.Instance.currentFaforite.GetValue() < Singleton<PlayerInfo>.Instance.faforiteToShowShare.GetValue())
        {
            GoodKarmaHolder.SetActive(true);
            BadKarmaHolder.SetActive(false);
        }
        else
        {
            GoodKarmaHolder.SetActive(false);
            BadKarmaHolder.SetActive(true);
        }
        ResurrectAll();
        Singleton<GUIController>.Instance.loseMenu.ClearKitty();
        Singleton<PlayerInfo>.Instance.Serrialize();
    }

	/// <summary>
	/// Drops pending rate and share checks so that a later resume does not act on them, then
	/// returns to play by restarting the current level.
	/// </summary>
	public void OnNextPress()
	{
		isStartRate = false;
		isStartShare = false;
		isShareCheck = false;
		Singleton<GUIController>.Instance.SetGameMenuActive ();
        Singleton<GameController>.Instance.RestartCurrentLevel();
    }
}
