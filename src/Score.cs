/*
 * Shows the level score in a UI text, leaving it blank until the level's first zone is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : GameZone {

	public Text scoreText;
	private Level lvl;
	
	void Start () {
		transform.localScale = Vector3.one;
		lvl = Singleton<GameController>.Instance.currentLevel;
		scoreText.text = string.Empty;
	}

	private bool isShowScore = false;
	public void SetScore (int score) {
		scoreText.text = string.Empty + score;
	}

	void Update () {
		// isShowScore latches, so GetScore is read once; later values arrive through SetScore.
		if(!isShowScore && Singleton<GameController>.Instance.currentLevel != null && Singleton<GameController>.Instance.currentLevel.isFirstZoneTapped) {
			isShowScore = true;
			scoreText.text = string.Empty + lvl.GetScore();
		}
	}
	protected override GameZone Generate (){
		return this;
	}
	
}
