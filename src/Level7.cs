/*
 * Counts real taps in progress and shows progress plus scoreShift, as Level6 does, but the shift
 * grows once per pause rather than per press. After the pointer has been up for thresholdShowScore
 * seconds, the score display is updated and the white fade starts. A full fade wins only when the
 * real count equals limit.
 */
using UnityEngine;
using System;

public class Level7 : Level 
{
	public Score scoreText;
	public int firstBreakScore;
    public float thresholdShowScore;
    public float fadeWhiteSpeed; 
	float scoreTime = 0;
	int scoreShift = 0;
	bool isTapped = false;
	bool isShowChangedScore = false;
	int prevProgress = 0;
	bool isFading = false;

	void Start()
	{
		firstBreakScore = firstBreakScore + UnityEngine.Random.Range(-1,2);
		Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(false);
		Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(false);
		Singleton<GUIController>.Instance.gameMenu.SetScore(progress.GetValue() + scoreShift);
		scoreText.SetScore(progress.GetValue() + scoreShift);
	}
	void Update () 
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

		if(Input.GetMouseButtonDown(0))
		{
            progress++;
			scoreTime = 0;
			isFirstZoneTapped = true;
            if(!isTapped)
            {
				isTapped = true;
			}
			isFading = false;
			isShowChangedScore = true;
		}
		else if(isTapped && !Input.GetMouseButtonUp(0)) 
        {
        } 
        else if(Input.GetMouseButtonUp(0))
		{
			isTapped = false;
		}

		if(isFirstZoneTapped && !isTapped && isShowChangedScore)
		{
			scoreTime += Time.deltaTime;
			if(scoreTime >= thresholdShowScore)
			{
				scoreTime = 0;
				isShowChangedScore = false;
				// t is drawn from 1 to a+1 with a = progress mod 5, then capped at half the taps
				// since the last reveal. Progress 13 after 8 gives a = 3, so t is 1 to 4, capped
				// at 2. A single tap since the last reveal caps t at 0.
				int a = progress.GetValue()%5;
				int t = UnityEngine.Random.Range(1,a+2);
				t = Mathf.Clamp(t,0,(int)((progress.GetValue() - prevProgress)/2f));
				if(progress.GetValue() >= firstBreakScore)
					scoreShift += t;
				Singleton<GUIController>.Instance.gameMenu.SetScore(progress.GetValue() + scoreShift);
				// prevProgress marks this reveal so that the next cap counts only newer taps.
				prevProgress = progress.GetValue();
				isFading = true;
				scoreText.SetScore(progress.GetValue() + scoreShift);
			}
		}

		// The fade moves by fadeWhiteSpeed per frame, not per second, and a new press reverses it.
		if (isFading)
            fadeWhiteFactor += fadeWhiteSpeed;
        else
            fadeWhiteFactor -= fadeWhiteSpeed;

        fadeWhiteFactor = Mathf.Clamp01(fadeWhiteFactor);

        if (boundBack != null)
            boundBack.SetFadeFactor(fadeWhiteFactor);

        if (fadeWhiteFactor >= 1)
        {
			if(progress.GetValue() == limit)
				WinGame();
			else
				LoseGame();
		}
	}
	public override int GetScore()
	{
		return progress.GetValue() + scoreShift;
	}
}
