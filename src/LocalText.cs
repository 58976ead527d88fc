 
/*
 * A Text whose content is a localization key and is replaced once by its translated string.
 */
using UnityEngine.UI; 

public class LocalText : Text {
	bool isLocalCheck = false;
	// Use this for initialization
 
	void Awake () {
		CheckForLocals ();
	}
	void CheckForLocals(){
		if (!isLocalCheck) {
			isLocalCheck = true;
			if (Singleton<LocalizationController>.Instance != null) {

				base.text = Singleton<LocalizationController>.Instance.GetStr (text);
			}
		}
	} 
	public override string text { 
	get
		{
			CheckForLocals ();
			return base.text;
		}
		set
		{
			base.text = value;
			// Setting new text resets the flag so the new key is translated.
			isLocalCheck=false;
			CheckForLocals ();
		}
	}
}
