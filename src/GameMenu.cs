/*
 * Displays the score and a time given in thousandths as seconds and hundredths.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {
	public Text scoreText,timeText;

	public void SetScore(int score){
		scoreText.text = string.Empty + score;
	}
	public  void SetTime(float time){
		time /= 1000;
		string t = time.ToString ("00.00");
		// For example, 65432 becomes 65.432, formatted as "65.43" and shown as "65:43".
		t = t.Replace ('.', ':');
		timeText.text = t;
	}
}
