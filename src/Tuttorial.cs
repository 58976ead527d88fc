/*
 * Fills a tutorial text with the level's limit and hides itself once the first zone is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tuttorial : GameZone {

	//FormatString!
	public Text tuttorText;
	
	protected override GameZone Generate (){
		return this;
	}
	
	void Start () {		
		transform.localScale = Vector3.one;
		
		Level lvl = Singleton<GameController>.Instance.currentLevel;
		if(lvl != null) {
			string str = tuttorText.text;
			
			// Replaces every "{0}" in the text, so the template may use the placeholder more than
			// once.
			str = str.Replace("{0}", lvl.limit.ToString());
			
			tuttorText.text = str;
		}
	}
	
	void Update () {
		if(Singleton<GameController>.Instance.currentLevel != null && Singleton<GameController>.Instance.currentLevel.isFirstZoneTapped) {
			gameObject.SetActive(false);
		}
	}
}
