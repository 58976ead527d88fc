/*
 * Adds a localized caption to PopUp, looking up the given key, or defaultTitleStr when none is
 * passed, after the base has shown the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class SimplePopUp : PopUp {

	#region PUBLIC_VARIABLES

	public string defaultTitleStr;
	public Text captionText;

	#endregion

	public void ShowPopUp(BtnPress BtnPress = null, string titleStr = null) {
		base.ShowPopUp(BtnPress);
		if(titleStr != null) {
			captionText.text = LocalizationController.Instance.GetStr(titleStr);
		} else {
			captionText.text = LocalizationController.Instance.GetStr(defaultTitleStr);
		}
	}
}
