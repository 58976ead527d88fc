/*
 * Holds shared press state for tap components, along with the Level that Awake finds on the same
 * GameObject.
 */
using UnityEngine;

public class Taps : MonoBehaviour
{
	protected bool isAddProgress = false;
	protected bool isTapped = false;
	public int scoreForTap = 1;

	protected Level level;

    public GameZone tappedZone { get; protected set; }
    void Awake()
	{
		level = GetComponent<Level>();
	}

	public bool IsTapped()
	{
		return isTapped;
	}
	public bool IsAddProgress()
	{
		return isAddProgress;
	}
}
