/*
 * Shows the screen for levels skipped by sharing. MakeShareMenu calls PreMakeScreenShoot, records
 * and saves progress, and fills three texts from one random phrase number. OnShare sends a
 * localized text holding worstFaforite to Twitter and locks the button until a result comes back.
 * Success shows a pop-up whose answer skips the level through the lose menu, while failure unlocks
 * the button and reports it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShareMenu : MonoBehaviour {
	#region PUBLIC VARIABLES

	public Image whiteImage;
	public Button share;
	public CHipDataSender newDataSender;
	public Text text1, text2, text3;
	#endregion

	private bool isShare;

	public void MakeShareMenu() {
		share.interactable = true;
		newDataSender.PreMakeScreenShoot(false);

		isShare = false;
		PlayerInfo.Instance.GACompleted(0);
		PlayerInfo.Instance.Serrialize();
		AdController.instance.HideBanner();
		GetComponent<Animator>().enabled = true;
		GUIController.Instance.EventSystemSetActive(false);
		whiteImage.color = PlayerInfo.Instance.whiteColor;
		GUIController.Instance.SetShareMenuActive();

		// The int Range yields 1 to 3, and the same number picks all three texts, for example
		// SHARE_TEXT_1_2 through SHARE_TEXT_3_2.
		int sharePhraseNum = UnityEngine.Random.Range(1, 4);
		text1.text = LocalizationController.Instance.GetStr("SHARE_TEXT_1_" + sharePhraseNum);
		text2.text = LocalizationController.Instance.GetStr("SHARE_TEXT_2_" + sharePhraseNum);
		text3.text = LocalizationController.Instance.GetStr("SHARE_TEXT_3_" + sharePhraseNum);
	}

	public void EndAnim() {
		GetComponent<Animator>().enabled = false;
		GUIController.Instance.EventSystemSetActive(true);
	}

	public void OnEndCheck() {
	}

	public void OnShare() {
		isShare = true;
		string text = LocalizationController.Instance.GetStr("TWITTER_SHARE_TEXT_ID_" + UnityEngine.Random.Range(1, 4));
		text = text.Replace("{1}", PlayerInfo.Instance.worstFaforite.ToString());
		Debug.Log("share=" + text);
		newDataSender.ShareToTwitter(text, ShareCompleter, false);
		share.interactable = false;
	}

	void ShareCompleter(bool isOk) {
		if(isOk) {
			GUIController.Instance.WrongPopUp.ShowPopUp(AfterShare, "SHARE_OK_SHOW");
		} else {
			share.interactable = true;
			GUIController.Instance.WrongPopUp.ShowPopUp(null, "SHARE_FAIL_SHOW");
		}
	}

	public void CloseMenu() {
		GUIController.Instance.UnActiveAll();
		GUIController.Instance.loseMenu.gameObject.SetActive(true);
	}

	/// <summary>
	/// The pop-up's answer is not read, so either button skips the level.
	/// </summary>
	private void AfterShare(bool isOk) {
		share.interactable = true;
		GUIController.Instance.loseMenu.ProcessSkipAction(true);
	}
}
