/*
 * After the first zone tap, raises the level's fadeWhiteFactor by fadeWhiteSpeed per second
 * whenever no Taps component is pressing with progress. The value is clamped at 1, which the base
 * Level.Update treats as a loss.
 */
using UnityEngine;

public class WhiteOnRelease : MonoBehaviour {
	
	public float fadeWhiteSpeed;
	private Level level;
	private Taps taps;

	void Awake()
	{
		level = GetComponent<Level>();
		taps = GetComponent<Taps>();
	}
	void Update ()
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

        if (level != null && level.isFirstZoneTapped)
		{
			if(taps == null || !taps.IsTapped() || !taps.IsAddProgress())
			{
				level.fadeWhiteFactor += fadeWhiteSpeed * Time.deltaTime;
				level.fadeWhiteFactor = Mathf.Clamp01(level.fadeWhiteFactor);
			}
		}
	}
}
