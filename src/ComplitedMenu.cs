/*
 * Shows the game-completed screen. MakeComplitedMenu saves progress, locks input while the
 * Animator plays until EndAnim, and fills in totals and the longest and shortest played levels,
 * then sends a game-over analytics event. Rate and share each disable their button for 20 s. After
 * both have been used, OnEndCheck restarts to the main menu with the favorite and level reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComplitedMenu : MonoBehaviour {
	public Image whiteImage;
	public DataSender dataSender;

	public Text totalKill;
	public Text totalTime;
	public Text hardestlvl;
	public Text simplestLvl;
	public Text hardestlvlTime;
	public Text simplestLvlTime;

	public Button rate,share;

	bool isRate=false,isShare=false;
	// Use this for initialization
	public void MakeComplitedMenu(){
		// Both flags must be set again before OnEndCheck can trigger a restart.
		isRate = false; isShare = false;
		rate.interactable = true;
		share.interactable = true;
		// The GACompleted codes are 0 for reaching this screen, 1 for rate and 2 for share.
		Singleton<PlayerInfo>.Instance.GACompleted (0);
		Singleton<PlayerInfo>.Instance.Serrialize ();
		AdController.instance.HideBanner ();
		GetComponent<Animator> ().enabled = true;
		// Input stays off until EndAnim turns the event system back on.
		Singleton<GUIController>.Instance.EventSystemSetActive (false);
		whiteImage.color=Singleton<PlayerInfo>.Instance.whiteColor;
		totalKill.text = string.Empty+Singleton<PlayerInfo>.Instance.totalStatistic.totalKill.GetValue ();

		float totTime = 0;

		int simpleLevId = -1;
		// The large starting values are replaced by the first played level. If no level was
		// played, the ids stay -1 and these values are shown as the times.
		float simpleLevTime=1073741824f;

		int hardLevId = -1;
		float hardLevTime=-1073741824f;
		Debug.Log ("Game Completed times="+Singleton<PlayerInfo>.Instance.gameComplited.GetValue ());
		foreach (KeyValuePair<int,PlayerInfo.LevelStatistic> p in Singleton<PlayerInfo>.Instance.totalStatistic.lvlStats) {

			Debug.Log("LevelStatistic ["+p.Key+"] isPlay="+p.Value.isPlayed+" fav="+p.Value.favoritesOnComplited.GetValue()+" r="+p.Value.rounds+" t="+p.Value.time);


			if (p.Value.isPlayed) {

				// Hardest means the longest recorded time and simplest the shortest. With >= and
				// <=, a later entry in the loop wins a tie.
				if (p.Value.time.GetValue () >= hardLevTime) {
					hardLevTime = p.Value.time.GetValue ();
					hardLevId = p.Key;
				}
					if (p.Value.time.GetValue () <= simpleLevTime) {
					simpleLevTime = p.Value.time.GetValue ();
						simpleLevId = p.Key;
					}

					totTime += p.Value.time.GetValue ();
				
			}
		}

		totalKill.text=string.Empty+Singleton<PlayerInfo>.Instance.totalStatistic.totalKill;
		totalTime.text=Utils.floatToStringSecondTime(totTime);
		hardestlvl.text=string.Empty+hardLevId;
		hardestlvlTime.text=Utils.floatToStringSecondTime(hardLevTime);
		simplestLvl.text=string.Empty+simpleLevId;
		simplestLvlTime.text=Utils.floatToStringSecondTime(simpleLevTime);


		Singleton<GUIController>.Instance.SetComplitedMenuActive ();
		Dictionary<string,object> dic=new Dictionary<string,object>();
		dic.Add("total_time",totalTime.text);
		dic.Add("total_kill",totalKill.text);
		// Ids are sent plus one, so a missing level (-1) is reported as 0.
		dic.Add ("simple_level", simpleLevId+1);
		dic.Add ("hardest_level", hardLevId+1);
		UnityEngine.Analytics.Experimental.AnalyticsEvent.GameOver (null, dic);

	}

	public void EndAnim(){
		GetComponent<Animator> ().enabled = false;
		Singleton<GUIController>.Instance.EventSystemSetActive (true);
	}

	public void OnEndCheck(){

		// A restart happens only once both rate and share have been used, 1.5 s after this check.
		if (isRate && isShare) {

			Invoke ("OnRestart", 1.5f);
		}
	}
	public void OnRestart(){
		Singleton<GUIController>.Instance.loseMenu.ClearFavorite();
		Singleton<GUIController>.Instance.winBadKarmaMenu.ClearFavorite();

		Singleton<PlayerInfo>.Instance.favorite=SelectFavorite.Favorite.FAVORITE_NONE;
		Singleton<PlayerInfo>.Instance.lvl=0;
		Singleton<GUIController>.Instance.SetMainMenuActive ();


		// Saved after the favorite and level are reset, so the cleared state persists.
		Singleton<PlayerInfo>.Instance.Serrialize ();
		
	}

	public void OnRate(){
		Singleton<PlayerInfo>.Instance.GACompleted(1);
		isRate = true;
		Singleton<GUIController>.Instance.OnRate();



		rate.interactable = false;
		// Invoke looks the method up by its name string, so renaming ActiveRate or ActiveShare
		// silently stops the button from being enabled again.
		Invoke ("ActiveRate", 20);
	}
	public void OnShare(){
		Singleton<PlayerInfo>.Instance.GACompleted(2);
		isShare = true;
		// Random.Range with ints excludes the upper bound, so the key ends in 1, 2 or 3.
		string shareText = Singleton<LocalizationController>.Instance.GetStr("TWITTER_COMPLITED_TEXT_ID_"+Random.Range(1,4));
		shareText = shareText.Replace("{1}", Singleton<PlayerInfo>.Instance.worstFaforite.ToString());
		dataSender.ShareToTwitter(shareText, null);		
		share.interactable = false;
		Invoke ("ActiveShare", 20);
	}

	void ActiveRate(){
		rate.interactable = true;
	}
	void ActiveShare(){
		share.interactable = true;
	}

}
