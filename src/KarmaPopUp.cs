/*
 * Shows a pop-up with three ways out: cancel, share or a rewarded ad. Each way sends its own code
 * (0, 1 or 2) to PlayerInfo.GAKarmaClear and to the callback given to ShowPopUp. The reward button
 * can be pressed only while AdController reports a loaded rewarded video, and this is checked
 * again every frame. Every press then drops the callback and hides the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class KarmaPopUp : PopUp {
	#region PUBLIC_VARIABLES

	public Button shareBtn, rewardBtn;

	#endregion

	protected BtnKarmaPress _BtnKarmaPress;

	public delegate void BtnKarmaPress(int v);

	/// <summary>
	/// Passes null to the base, so PopUp's bool callback stays unset and only the int callback is
	/// kept.
	/// </summary>
	public void ShowPopUp(BtnKarmaPress BtnKarmaPress = null) {
		base.ShowPopUp(null);
		_BtnKarmaPress = BtnKarmaPress;
		rewardBtn.interactable = AdController.instance.isRewardedVideoLoaded;
	}

	private void Update() {
		rewardBtn.interactable = AdController.instance.isRewardedVideoLoaded;
	}

	/// <summary>
	/// Overrides PopUp's cancel, so the skip_for_iap_cancel event sent by the base is not sent from
	/// here.
	/// </summary>
	public override void OnCancelPress() {
		PlayerInfo.Instance.GAKarmaClear(0);
		if(_BtnKarmaPress != null) {
			_BtnKarmaPress(0);
		}
		_BtnKarmaPress = null;
		Hide();
	}

	public void OnSharePress() {
		Level lvl = GameController.Instance.currentLevel;
		PlayerInfo.Instance.GAKarmaClear(1);
		if(_BtnKarmaPress != null) {
			_BtnKarmaPress(1);
		}
		Analytics.CustomEvent("clear_karma_for_share", new Dictionary<string, object>
			{
				{ "level_name", lvl.lvlName }
			});

		_BtnKarmaPress = null;
		Hide();
	}

	public void OnRewardPress() {
		Level lvl = GameController.Instance.currentLevel;
		PlayerInfo.Instance.GAKarmaClear(2);
		if(_BtnKarmaPress != null) {
			_BtnKarmaPress(2);
		}
		Analytics.CustomEvent("clear_karma_for_ad", new Dictionary<string, object>
			{
				{ "level_name", lvl.lvlName }
			});

		_BtnKarmaPress = null;
		Hide();
	}
}
