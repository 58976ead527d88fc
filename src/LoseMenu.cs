/*
 * Builds the lose screen each time a level is failed. It may show an interstitial, plays the end
 * kitty's death and adds one more dead kitty to a pile that grows line by line. It then raises the
 * favorite's death count, picks either a tip or a funny caption, and decides whether skip replaces
 * restart. The holders in favorites are grouped by their line and drained in order through
 * kittyLevel. Enough taps revive the pile one holder at a time. A skip goes through sharing or a
 * purchase, and on success both end in WinLvl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Analytics.Experimental;

public class LoseMenu : MonoBehaviour {
	#region PUBLIC VARIABLES

	public Text[] loseLines;
	public string[] funnyStrings;

	public FavoriteHolder favoriteHolderPrefab;

	public Button restartBtn, skipBtn, restartBtn2;
	public Image whiteImage;
	public Text kittiesCounter;

	public GameObject deadBodyHolder;

	public FavoriteHolder[] favorites;
	public FavoriteHolder endKitty;

	public GameObject tips;
	public Text tipsText;
	#endregion
	#region

	/// <summary>
	/// Splits a localized caption into line keys, each of which is looked up again.
	/// </summary>
	static char[] splitter = {'\n'};
	public Text FreeSign;


	/// <summary>
	/// Holders not yet used, keyed by line. kittyLevel is looked up as a key counting up from 0, so
	/// line values must run 0, 1, 2 without gaps.
	/// </summary>
	protected Dictionary<int, List<FavoriteHolder>> deadKitties;
	protected int kittyLevel;

	/// <summary>
	/// Set hidden by each MakeLoseMenu and shown by the next one through EnableLastKittyHolder, so
	/// each new corpse appears one loss later.
	/// </summary>
	protected FavoriteHolder lastHolder;
	protected int maxKittiesDead;

	/// <summary>
	/// TryToResurect acts on taps beyond this count, and MakeLoseMenu rebuilds the pile once the
	/// count has reached it.
	/// </summary>
	private static int tapsForResurect = 50;
	private bool isKittiesBuilded;
	private int killedKitties;
	private int resurectTapped;

	private int gameTipsPeriod;
	private int tipsCount;

	/// <summary>
	/// Set by the interstitial callback so that Update turns the Animator back on.
	/// </summary>
	private bool resetAnimator;
	/// <summary>
	/// Losses left before the next interstitial; at 0 an ad is shown and the count is reset to
	/// commercialPeriod.
	/// </summary>
	private int countdownToAdLounch;
	/// <summary>
	/// Lets GenDeadKitties lay out the deaths already saved on the first showing only.
	/// </summary>
	private bool firstShow = true;

	#endregion

	#region MAIN_METHODS

	private void Awake() {
		MakeKittyList();
		// Both values come from localized text and go through int.Parse, which throws on anything
		// but an integer. gameTipsPeriod is later used as a divisor, so it must not be 0.
		tipsCount = int.Parse(LocalizationController.Instance.GetStr("COUNT_TIPS"));
		Debug.Log("COUNT_TIPS=" + tipsCount);
		gameTipsPeriod = int.Parse(LocalizationController.Instance.GetStr("PERIOD_TIPS"));
		Debug.Log("PERIOD_TIPS=" + gameTipsPeriod);
	}

	/// <summary>
	/// Runs only while isKittiesBuilded is false. It clears and hides every holder and appends each
	/// one to its line's list in array order, so the first holder of a line in favorites is used
	/// first.
	/// </summary>
	private void MakeKittyList() {
		if(!isKittiesBuilded) {
			isKittiesBuilded = true;

			#region DYING KITTIES

			kittyLevel = 0;
			endKitty.Clear();
			deadKitties = new Dictionary<int, List<FavoriteHolder>>();

			foreach(FavoriteHolder f in favorites) {
				int line = f.line;
				List<FavoriteHolder> list = null;
				if(!deadKitties.TryGetValue(line, out list)) {
					list = new List<FavoriteHolder>();
					deadKitties.Add(line, list);
				}
				f.Clear();
				f.gameObject.SetActive(false);
				list.Add(f);
			}

			#endregion
		}
	}

	/// <summary>
	/// Puts the pile back to its start, with every holder hidden and kittyLevel at 0.
	/// </summary>
	public void ClearKitty() {
		lastHolder = null;
		isKittiesBuilded = false;
		MakeKittyList();
	}

	private void Update() {
		if(!enabled) {
			return;
		}

		AdController.instance.HideBanner();

		// After the ad callback, the Animator is re-enabled only on a frame shorter than half a
		// second.
		if(resetAnimator && Time.deltaTime < 0.5f) {
			GetComponent<Animator>().enabled = true;
			resetAnimator = false;
		}
	}

	#endregion

	#region UTILITES_METHODS

	public void MakeLoseMenu() {
		// Once the taps have reached tapsForResurect, the pile is rebuilt empty and counting
		// starts over.
		if(resurectTapped >= tapsForResurect) {
			ClearKitty();
			resurectTapped = 0;
		}

		// Only levels from commercialStart on count toward ads. With commercialPeriod 3 and the
		// count at 0, an ad shows and the count becomes 3. The next three losses bring it back to
		// 0, so ads fall on the first and fifth losses.
		if(GameController.Instance.currentLevel.lvlID >= GameController.Instance.commercialStart) {
			Debug.Log("Start Count = " + countdownToAdLounch);
			Debug.Log("Currrent Level: " + GameController.Instance.currentLevel.lvlID);
			if(countdownToAdLounch <= 0) {
				countdownToAdLounch = GameController.Instance.commercialPeriod;
				Debug.Log("New Count = " + countdownToAdLounch);
				Action<bool> callback = (bool iClicked) =>
				{
					resetAnimator = true;
				};
				AdController.instance.ShowInterstitial(AdController.Placement.Lose, callback);
				Debug.Log("Showing Ad");
			} else {
				--countdownToAdLounch;
				Debug.Log("Count after showing Ad = " + countdownToAdLounch);
			}
		}

		GetComponent<Animator>().enabled = true;
		// Input is switched off here and back on in EndAnim.
		GUIController.Instance.EventSystemSetActive(false);
		whiteImage.color = PlayerInfo.Instance.whiteColor;
		GUIController.Instance.SetLoseMenuActive();
		// The end kitty is cleared while inactive, then shown again, ready for KillKitty to play
		// its death.
		endKitty.gameObject.SetActive(false);
		endKitty.Clear();
		endKitty.gameObject.SetActive(true);

		// Reveals the holder picked on the previous loss before a new one is picked.
		EnableLastKittyHolder();

		#region GEN_DYING_KITTIES

		if(firstShow) {
			firstShow = false;
			GenDeadKitties();
		}

		// Takes the first holder left on the current line, marks it dead and keeps it hidden as
		// lastHolder. An emptied line moves kittyLevel on, and once all lines are used no holder
		// is added.
		if(kittyLevel < deadKitties.Count) {
			lastHolder = deadKitties[kittyLevel][0];
			lastHolder.MakeFavorite();
			lastHolder.isDie = 1;
			lastHolder.gameObject.SetActive(false);
			deadKitties[kittyLevel].Remove(lastHolder);
			if(deadKitties[kittyLevel].Count == 0) {
				kittyLevel++;
			}
		}

		#endregion

		KillKitty();
		// Read before CheckFavorite adds one, so it holds the count before this loss. The counter
		// shows that older value until RunDeath calls AfterDeath.
		killedKitties = PlayerInfo.Instance.currentFaforite.GetValue();
		kittiesCounter.text = string.Empty + PlayerInfo.Instance.currentFaforite.GetValue();

		CheckFavorite();
		PlayerInfo.Instance.Serrialize();
	}

	public void ClearFavorite() {
		endKitty.DeleteFavorite();
		foreach (FavoriteHolder f in favorites) {
			f.DeleteFavorite();
		}
	}

	#endregion

	#region KITTIES_GUI_METHODS

	public void EnableLastKittyHolder() {
		if(lastHolder != null) {
			lastHolder.gameObject.SetActive(true);
			lastHolder = null;
		}
	}

	/// <summary>
	/// Every tap counts. With tapsForResurect at 50, each tap from the 51st on zeroes the saved
	/// count, plays the end kitty's revival and schedules ResurectAll.
	/// </summary>
	public void TryToResurect() {
		resurectTapped++;
		if(resurectTapped > tapsForResurect) {
			PlayerInfo.Instance.currentFaforite = 0;
			PlayerInfo.Instance.Serrialize();
			endKitty.RunResurect();
			Invoke("ResurectAll", 0.25f);
		}
	}

	/// <summary>
	/// Each call lowers the shown count by one, never below 0, and revives one visible holder not
	/// yet revived. It calls itself again 0.25 s later until none is left, then shows 0. It stops
	/// if the menu is no longer active.
	/// </summary>
	private void ResurectAll() {
		killedKitties -= 1;
		if(killedKitties < 0) {
			killedKitties = 0;
		}

		kittiesCounter.text = string.Empty + killedKitties;

		if(!gameObject.activeInHierarchy) {
			return;
		}

		foreach(FavoriteHolder f in favorites) {
			if(!f.isResurected && f.gameObject.activeInHierarchy) {
				f.RunResurect();
				Invoke("ResurectAll", 0.25f);
				return;
			}
		}

		killedKitties = 0;
		kittiesCounter.text = string.Empty + killedKitties;
	}

	private void KillKitty() {
		endKitty.RunDeath(AfterDeath, 1.75f);
	}

	#endregion

	#region UTILITES_GUI_METHODS

	/// <summary>
	/// Ends the intro by stopping the Animator and restoring the input turned off in MakeLoseMenu.
	/// </summary>
	public void EndAnim() {
		GetComponent<Animator>().enabled = false;
		GUIController.Instance.EventSystemSetActive(true);
	}

	public void ShowCommercial() {}

	public void AfterDeath() {
		kittiesCounter.text = string.Empty + PlayerInfo.Instance.currentFaforite.GetValue();
	}

	#endregion

	#region KITTIES_METHODS

	/// <summary>
	/// Reveals one holder per death already counted, in the same line order as MakeLoseMenu but
	/// visible at once. Deaths beyond the holders available add nothing.
	/// </summary>
	public void GenDeadKitties() {
		MakeKittyList();
		for(int i = 0; i < PlayerInfo.Instance.currentFaforite.GetValue(); i++) {
			if(kittyLevel < deadKitties.Count) {
				FavoriteHolder f = deadKitties[kittyLevel][0];
				f.MakeFavorite();
				f.isDie = 1;
				f.gameObject.SetActive(true);
				deadKitties[kittyLevel].Remove(f);
				if(deadKitties[kittyLevel].Count == 0) {
					kittyLevel++;
				}
			}
		}
	}

	public void CheckFavorite() {
		PlayerInfo.Instance.currentFaforite++;

		// On share-skippable levels, skip needs 5 to 9 extra rounds, since the int Range excludes
		// 10. For example, roundToShowSkip 3 with a draw of 7 shows skip from round 10, and the
		// draw is repeated on every loss.
		int rFreeDeviation = 0;
		if(GameController.Instance.currentLevel.isSkipForShare) {
			rFreeDeviation = UnityEngine.Random.Range(5, 10);
			FreeSign.gameObject.SetActive(true);
		} else {
			FreeSign.gameObject.SetActive(false);
		}

		int currRound = PlayerInfo.Instance.roundPerLevel.GetValue();
		// Keys are per level and per round of that level, for example LEVEL_ID4_TIPS_2 for round 2
		// of localization ID 4.
		string tipsKeyP = "LEVEL_ID" + GameController.Instance.currentLevel.levelLocalizationID + "_TIPS_" + currRound + "{*}";
		string tipsKey = "LEVEL_ID" + GameController.Instance.currentLevel.levelLocalizationID + "_TIPS_" + currRound;
		string tipsStr = LocalizationController.Instance.GetStr(tipsKeyP);
		bool isShowTips = false;
		// A missing tagged tip comes back as its key, ending in the favorite's tag; then the plain
		// key is looked up.
		if(!tipsStr.EndsWith(PlayerInfo.Instance.favoriteTag)) {
			isShowTips = true;
		} else {
			tipsStr = LocalizationController.Instance.GetStr(tipsKey);
			// A result equal to its key means the plain tip is missing too.
			if(tipsStr != tipsKey) {
				isShowTips = true;
			}
		}

		if(!isShowTips) {
			// With no level tip, a random general tip shows on every gameTipsPeriod-th total
			// round. A repeat of the tip saved in PlayerPrefs steps to the next one: with
			// tipsCount 5, a draw of 5 matching the previous 5 becomes 6, which wraps to 1.
			if(PlayerInfo.Instance.totalRound.GetValue() % gameTipsPeriod == 0) {
				isShowTips = true;
				int rTipIndex = UnityEngine.Random.Range(1, tipsCount + 1);
				int prevTipID = PlayerPrefs.GetInt("PrevTipID", -1);
				if(rTipIndex == prevTipID) {
					if(++rTipIndex > tipsCount) {
						rTipIndex = 1;
					}
				}
				PlayerPrefs.SetInt("PrevTipID", rTipIndex);
				tipsStr = LocalizationController.Instance.GetStr("GAME_TIPS_" + rTipIndex);
			}
		}

		if(isShowTips) {
			Debug.Log("show tips: " + tipsStr);
			loseLines[0].gameObject.SetActive(false);
			loseLines[1].gameObject.SetActive(false);
			loseLines[2].gameObject.SetActive(false);
			tips.SetActive(true);
			tipsText.text = "<color=#78d26f>TIPS:</color> " + tipsStr;
		} else {
			loseLines[0].gameObject.SetActive(true);
			loseLines[1].gameObject.SetActive(true);
			loseLines[2].gameObject.SetActive(true);
			tips.SetActive(false);

			string pplAll = LocalizationController.Instance.GetStr(funnyStrings[UnityEngine.Random.Range(0, funnyStrings.Length)]);
			string[] tPplStr = pplAll.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
			int index = 3 - tPplStr.Length;
			for(int i = tPplStr.Length - 1; i >= 0; i--) {
				loseLines[index++].text = LocalizationController.Instance.GetStr(tPplStr[i]);
			}

			// Index always ends at 3 here, so this blanks only entries past the third.
			for(; index < loseLines.Length; index++) {
				loseLines[index].text = string.Empty;
			}

			if(tPplStr.Length == 3) {
				loseLines[0].rectTransform.anchoredPosition = new Vector2(0, 110);
				loseLines[1].rectTransform.anchoredPosition = new Vector2(0, 173);
				loseLines[2].rectTransform.anchoredPosition = new Vector2(0, 236);
			} else if(tPplStr.Length == 2) {
				loseLines[1].rectTransform.anchoredPosition = new Vector2(0, 142);
				loseLines[2].rectTransform.anchoredPosition = new Vector2(0, 205);
				loseLines[0].text = string.Empty;
			} else {
				loseLines[2].rectTransform.anchoredPosition = new Vector2(0, 168);
				loseLines[0].text = string.Empty;
				loseLines[1].text = string.Empty;
			}
		}

		// Skip and the second restart button replace the plain restart once this level's rounds
		// reach the threshold.
		if(PlayerInfo.Instance.roundPerLevel.GetValue() >= rFreeDeviation + PlayerInfo.Instance.roundToShowSkip.GetValue()) {
			skipBtn.gameObject.SetActive(true);
			restartBtn2.gameObject.SetActive(true);
			restartBtn.gameObject.SetActive(false);
		} else {
			skipBtn.gameObject.SetActive(false);
			restartBtn2.gameObject.SetActive(false);
			restartBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Used only in the analytics transaction event, in USD.
	/// </summary>
	private float price = 0.99f;

	public void OnSkipPress() {
		Level lvl = GameController.Instance.currentLevel;
		// Share-skippable levels open the share menu, whose success also reaches
		// ProcessSkipAction. Other levels ask through the pay pop-up first.
		if(lvl.isSkipForShare) {
			GUIController.Instance.shareMenu.MakeShareMenu();
			Analytics.CustomEvent("skip_for_share", new Dictionary<string, object>
				{
					{ "level_name", lvl.lvlName }
				});
			Debug.Log("skip_for_share");
		} else {
			GUIController.Instance.SkipForMoneyPopUp.ShowPopUp(SkipForMoney);
			Analytics.CustomEvent("skip_for_iap", new Dictionary<string, object>
				{
					{ "level_name", lvl.lvlName }
				});
			Debug.Log("skip_for_iap");
		}
	}

	/// <summary>
	/// The analytics transaction is sent when the purchase is requested, not from its result in
	/// ProcessSkipAction.
	/// </summary>
	private void SkipForMoney(bool isOk) {
		PlayerInfo.Instance.GASkip(isOk);
		if(isOk) {
			Debug.Log("skip_for_iap _isOk_");
			InAppController.TryPurchaseLevelSkip(ProcessSkipAction);
			Level lvl = GameController.Instance.currentLevel;
			AnalyticsEvent.IAPTransaction("IAP_skip_level", price, "USD", null, lvl.lvlName, null, null);
		}
	}

	/// <summary>
	/// A confirmed skip runs WinLvl and WinLvlEnd, then saves progress.
	/// </summary>
	public void ProcessSkipAction(bool isOk) {
		if(isOk) {
			OnSkipPressFake();
			PlayerInfo.Instance.Serrialize();
			Debug.Log("ProcessSkipAction _isOk_");
		}
	}

	private void PurchaseSkip() {
		InAppController.TryPurchaseLevelSkip(ProcessSkipAction);
		Debug.Log("PurchaseSkip");
	}

	public void OnRestartPress() {
		GUIController.Instance.SetGameMenuActive();
		GameController.Instance.RestartCurrentLevel();
	}

	public void OnSkipPressFake() {
		GUIController.Instance.SetGameMenuActive();
		GameController.Instance.WinLvl();
		GameController.Instance.WinLvlEnd();
	}

	#endregion
}
