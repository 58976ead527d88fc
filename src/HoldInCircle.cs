/*
 * Routes mouse input for a level where the player must keep the pointer pressed inside a black
 * circle. Each frame it asks TapController for a white zone first and a black zone second. The
 * press, hold or release goes to the zone found, except black circles, which this component
 * handles itself by starting or stopping the level's time counter or adding score. isTapped and
 * isAddProgress, inherited from Taps, carry one press across frames.
 */
using UnityEngine;

public class HoldInCircle : Taps
{
	void Update ()
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

        if (Singleton<GameController>.Instance.currentLevel == null)
            return;

 		if(Input.GetMouseButtonDown(0))
		{			
			// White zones take precedence over black ones. A black zone that is not a circle gets
			// the tap itself, and tappedZone records whichever black zone the press began on.
			if(!isTapped)
			{
				isTapped = true;
				GameZone hitZone = Singleton<TapController>.Instance.GetHitZoneWhite();
				if(hitZone == null)
				{					
					level.hitGameZone = Singleton<TapController>.Instance.GetHitZoneBlack();
					if(level.hitGameZone != null)
					{
						tappedZone = level.hitGameZone;
						if(tappedZone.zoneType == GameZone.ZoneType.ZONE_BLACK_CIRCLE)
							OnTap();
						else
							level.hitGameZone.OnTap();
					}
				}
				else
				{
					hitZone.OnTap();
				}
			}
		} 
        else if (isTapped && !Input.GetMouseButtonUp(0))
        {
            GameZone hitZone = Singleton<TapController>.Instance.GetHitZoneWhite();

            if (hitZone == null)
            {
                level.hitGameZone = Singleton<TapController>.Instance.GetHitZoneBlack();
                // Moving off the circle, onto another black zone or nothing, clears isAddProgress
                // and stops the timer. The next check turns progress back on as soon as a black
                // circle is under the pointer again, so the hold can resume.
                if (level.hitGameZone == null || level.hitGameZone.zoneType != GameZone.ZoneType.ZONE_BLACK_CIRCLE)
                {
                    isAddProgress = false;
					OnMoveToBad();
                }

                if (level.hitGameZone != null && level.hitGameZone.zoneType == GameZone.ZoneType.ZONE_BLACK_CIRCLE)
					isAddProgress = true;

				if(isAddProgress)
					OnMove();
				else if(level.hitGameZone != null && level.hitGameZone.zoneType != GameZone.ZoneType.ZONE_BLACK_CIRCLE)
					level.hitGameZone.OnTap();
            }
            else
            {
                hitZone.OnMove();
            }
        }
		else if(Input.GetMouseButtonUp(0))
		{
			isTapped = false;
			GameZone hitZone = Singleton<TapController>.Instance.GetHitZoneWhite();
			if(hitZone == null)
			{
                // Release stops the timer whatever is under the pointer; only non-circle black
                // zones get their own OnRelease.
                OnRelease();
				level.hitGameZone = Singleton<TapController>.Instance.GetHitZoneBlack();
				if (level.hitGameZone != null && level.hitGameZone.zoneType != GameZone.ZoneType.ZONE_BLACK_CIRCLE)
					level.hitGameZone.OnRelease();
            }
			else
			{
				hitZone.OnRelease();
			}
		}
		else 
        {
            // With no button activity, the hit zone is cleared so the zone from the last press
            // does not stay on the level.
            level.hitGameZone = null;
        }
	}

	void OnTap()
	{
		isAddProgress = true;
		switch(level.taskType)
		{
		case Level.TaskType.TASK_TIME:
			level.startCountingTime = true;
			break;
		case Level.TaskType.TASK_SCORE:
			level.AddScore(scoreForTap);
			break;
		}
	}
	
	public void OnMove()
	{
		level.startCountingTime = true;
	}

	public void OnMoveToBad()
	{
		level.startCountingTime = false;
	}

	public void OnRelease()
	{
		level.startCountingTime = false;
	}
}
