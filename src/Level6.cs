/*
 * Level whose displayed score drifts from the real tap count. Each press adds one to progress, and
 * a new press lets SetShiftedScore randomly raise scoreShift. After the pointer has been up for
 * thresholdShowScore seconds, the screen fades to white by fadeWhiteSpeed per frame. A full fade
 * wins only if the real count equals limit exactly, otherwise it loses. GetScore reports the
 * shifted value.
 */
using UnityEngine;
using System;

public class Level6 : Level 
{
	public Score scoreText;
	public int firstBreakScore;
	public float thresholdShowScore;
    public float fadeWhiteSpeed; 
    public int maxUnShiftedChainSize; 
	float scoreTime = 0;
	int scoreShift = 0;
	bool isTapped = false;
	bool isShowChangedScore = false;
	bool isFading = false;
	bool firstLimmitShow = false;
	int unShiftedChainSize;
	void Start()
	{
		// Random.Range(-1,2) on ints returns -1, 0 or 1, so the tap count at which shifting begins
		// moves by up to one.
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
				SetShiftedScore();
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
				isFading = true;
			}
		}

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
	void SetShiftedScore()
	{
		// unShiftedChainSize counts the presses that may still add a shift. Once it is used up, a
		// new length from 0 to maxUnShiftedChainSize is drawn, and a zero draw means this press
		// adds no shift.
		if(unShiftedChainSize <= 0)
		{
			unShiftedChainSize = UnityEngine.Random.Range(0,maxUnShiftedChainSize+1);
		}
		if(unShiftedChainSize > 0)
        {
			unShiftedChainSize--;
			int a = progress.GetValue()/10;
			// t ranges from 0 to a+1: at progress 25, a is 2 and t is 0 to 3.
			int t = UnityEngine.Random.Range(0,a+2);
			if(progress.GetValue() >= firstBreakScore)
			{
				scoreShift += t;
			}
		}
		int shownScore = progress.GetValue() + scoreShift;
		// The first time the shown score reaches limit, it is pinned to exactly limit. With limit
		// 20, progress 15 and shift 7, the shift becomes 5 and the display shows 20.
		if(!firstLimmitShow && shownScore >= limit)
		{
			scoreShift = limit - progress.GetValue();
			firstLimmitShow = true;
		}
		Singleton<GUIController>.Instance.gameMenu.SetScore(progress.GetValue() + scoreShift);
		scoreText.SetScore(progress.GetValue() + scoreShift);
	}
	public override int GetScore()
	{
		return progress.GetValue() + scoreShift;
	}
}
