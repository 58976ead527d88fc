/*
 * Tap-counting level: each mouse press raises progress, and the score is revealed once the finger
 * has stayed up for thresholdShowScore seconds. Random bonus points are added to it once progress
 * reaches firstBreakScore. After each reveal the background fades towards white, and a new press
 * reverses the fade. Full fade ends the level, and it is a win only if progress equals limit
 * exactly.
 */
using UnityEngine;

public class Level10 : Level {
	public Score scoreText;
	public int firstBreakScore;
	public float thresholdShowScore;
	public float fadeWhiteSpeed;

	private float scoreTime;
	private int scoreShift;
	private bool isTapped;
	private bool isShowChangedScore;
	private int prevProgress;

	private bool isFading;
	// Use this for initialization
	void Start () {
		// The integer Random.Range excludes its maximum, so the break point moves by -1, 0 or 1.
		firstBreakScore += Random.Range(-1, 2);
		Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive (false);
		Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive (false);
		Singleton<GUIController>.Instance.gameMenu.SetScore (progress.GetValue () + scoreShift);
		scoreText.SetScore (progress.GetValue () + scoreShift);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play) {
			return;
		}

		if (Input.GetMouseButtonDown (0)) {
			progress++;
			scoreTime = 0f;
			isFirstZoneTapped = true;
			if (!isTapped) {
				isTapped = true;
			}
			isFading = false;
			isShowChangedScore = true;
		} else if (!isTapped || Input.GetMouseButtonUp(0)) {
			if (Input.GetMouseButtonUp(0)) {
				isTapped = false;
			}
		}
		// The timer runs only after the first tap, while the finger is up, and while a new count
		// is waiting to be shown.
		if (isFirstZoneTapped && !isTapped && isShowChangedScore) {
			scoreTime += Time.deltaTime;
			if (scoreTime >= thresholdShowScore) {
				scoreTime = 0f;
				isShowChangedScore = false;
				// Bonus example: progress 12 and prevProgress 6 give k=2, a roll of 1 to 3, and a
				// cap of (12-6)/2=3. Progress 7 after 6 caps the bonus at 0.
				var k = this.progress.GetValue () % 5;
				int score = Random.Range (1, k + 2);
				score = Mathf.Clamp (score, 0, (int)((progress.GetValue () - prevProgress) / 2f));
				if (progress.GetValue () >= firstBreakScore) {
					scoreShift += score;
				}
				Singleton<GUIController>.Instance.gameMenu.SetScore (progress.GetValue () + scoreShift);
				prevProgress = progress.GetValue ();
					isFading = true;
				scoreText.SetScore (progress.GetValue () + scoreShift);
			}
		}
		// The fade moves by a fixed step each frame and is clamped to 0..1.
		if (isFading) {
			fadeWhiteFactor += fadeWhiteSpeed;
		} else {
			fadeWhiteFactor -= fadeWhiteSpeed;
		}
		fadeWhiteFactor = Mathf.Clamp01 (fadeWhiteFactor);
		if(boundBack != null)
		{
			boundBack.SetFadeFactor(fadeWhiteFactor);
		}
		if (fadeWhiteFactor >= 1) {
			if (progress.GetValue () == limit) {
				WinGame ();
			} else {
				LoseGame ();
			}
		}
	}

	public override int GetScore ()
	{
		// The reported score includes the hidden bonus points in scoreShift.
		return this.progress.GetValue () + scoreShift;
	}
}
