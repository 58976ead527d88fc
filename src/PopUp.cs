/*
 * ShowPopUp shows the pop-up and stores a yes/no callback. Each button reports its answer once,
 * drops the callback and hides the object, and cancel also logs an analytics event with the level
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class PopUp : MonoBehaviour {

	#region PUBLIC_VARIABLES

	public Button okBtn, cancelBtn;

	#endregion

	protected BtnPress _BtnPress;

	public delegate void BtnPress(bool v);

	private bool isAwake;

	/// <summary>
	/// Hides the pop-up unless ShowPopUp ran first. ShowPopUp sets isAwake before activating, so
	/// the Awake caused by that activation does not hide it again.
	/// </summary>
	private void Awake() {
		if(!isAwake) {
			gameObject.SetActive(false);
		}
		isAwake = true;
	}

	public virtual void ShowPopUp(BtnPress BtnPress = null) {
		this.isAwake = true;
		gameObject.SetActive(true);
		_BtnPress = BtnPress;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public virtual void OnOkPress() {
		if(_BtnPress != null) {
			_BtnPress(true);
		}
		_BtnPress = null;
		Hide();
	}

	public virtual void OnCancelPress() {
		if(_BtnPress != null) {
			_BtnPress(false);
		}
		_BtnPress = null;

		Level lvl = GameController.Instance.currentLevel;
		Analytics.CustomEvent("skip_for_iap_cancel", new Dictionary<string, object>
			{
				{ "level_name", lvl.lvlName }
			});
		Debug.Log("skip_for_iap_cancel");

		Hide();
	}
}
