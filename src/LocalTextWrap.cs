/*
 * Replaces the text on an existing Text component with its localized string once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI; 
[RequireComponent(typeof(Text))]
public class LocalTextWrap : MonoBehaviour {
	bool isLocalCheck = false;
	Text textComponent;
	// Use this for initialization
 
	void Awake () {
		textComponent = GetComponent<Text> ();
		CheckForLocals ();
	}
	void CheckForLocals(){
		if (!isLocalCheck) {
			isLocalCheck = true;
			// With no localization instance, the text stays as is and is not retried.
			if (Singleton<LocalizationController>.Instance != null) {
				 
				textComponent.text = Singleton<LocalizationController>.Instance.GetStr (textComponent.text);
			}
		}
	} 
}
