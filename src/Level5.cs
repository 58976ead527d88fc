/*
 * Keeps clones of BlackCircleZone objects in a static dictionary, with one list per id indexed by
 * the order the clones were saved in, so saved zones can be re-created later. SafeForSavedZone
 * clones each zone and parks it under GameController's tmpSafedZone. CheckForSavedZone
 * instantiates a fresh copy of a stored entry, and ClearSavedZone destroys the parked clones and
 * drops the dictionary. Since savedZone is static, it outlives any Level5 instance until
 * ClearSavedZone runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Level5 : Level
{
	void Start()
	{
		if (savedZone == null)
		{
			savedZone = new Dictionary<int, List<BlackCircleZone>> ();
		}
	}

	public override GameZone CheckForSavedZone(int savedID, int time)
	{
		// After ClearSavedZone the dictionary is null, so nothing is found.
		if (savedZone == null)
        {
			return null;
        }

		List<BlackCircleZone> tmpZones;
		if (savedZone.TryGetValue (savedID, out tmpZones))
		{
				try
				{
					// time is a 0-based index into the id's list; an index out of range throws, is
					// caught, and gives null. The stored clone stays as it is and a new instance
					// is returned.
					return Instantiate (tmpZones[time]);
				}
				catch (Exception)
				{
					return null;
				}
		}

		return null;
	}

	/// <summary>
	/// Only incremented, so clone names keep counting up across clears.
	/// </summary>
	private static int IDtmp;
	public override void SafeForSavedZone (int savedID, BlackCircleZone nextZone)
	{
		if (savedZone == null)
		{
			savedZone = new Dictionary<int, List<BlackCircleZone>> ();
		}

		List<BlackCircleZone> tmpZones;
		if (!savedZone.TryGetValue (savedID, out tmpZones))
		{
			tmpZones = new List<BlackCircleZone>();
			savedZone.Add (savedID, tmpZones);
		}

		// Storing a clone keeps the saved entry separate from nextZone if nextZone later changes
		// or is destroyed.
		BlackCircleZone copy = Instantiate (nextZone);
		copy.transform.SetParent (Singleton<GameController>.Instance.tmpSafedZone.transform);
		copy.name = "tmpZone" + (++IDtmp);
		tmpZones.Add (copy);
	}
	
	public override void ClearSavedZone()
    {
        foreach (Transform t in Singleton<GameController>.Instance.tmpSafedZone.transform)
        {
			// Unity's Destroy takes effect at the end of the frame, so the children stay in place
			// while the loop runs.
			Destroy (t.gameObject);
		}
        Level5.savedZone = null;
	}

	public static Dictionary<int, List<BlackCircleZone>> savedZone = null;
}
