/*
 * Routes input the same way as HoldInCircle, but tapping a black circle also switches off all of
 * that zone's colliders and asks it to hide, after starting the timer or adding score. While the
 * button is held, isAddProgress is only ever cleared, never set again. Leaving the circle
 * therefore ends progress for the rest of that press, and OnMove does nothing.
 */
using UnityEngine;

public class TapHideCircle : Taps
{
	void Update ()
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

        if (Singleton<GameController>.Instance.currentLevel == null)
            return;
        
 		if(Input.GetMouseButtonDown(0))
		{			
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
                // Once cleared here, isAddProgress stays false until the next press lands on a
                // black circle.
                if (level.hitGameZone == null || level.hitGameZone.zoneType != GameZone.ZoneType.ZONE_BLACK_CIRCLE)
                {
                    isAddProgress = false;
					OnMoveToBad();
                }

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
		// The timer or score change is made first; only then are the zone's colliders disabled and
		// TryToHide called.
		Collider2D [] cs = level.hitGameZone.GetComponents<Collider2D>();
		if(cs != null)
		{
			foreach(Collider2D c in cs)
				c.enabled = false;
		}
		level.hitGameZone.TryToHide();
	}
	
	public void OnMove()
	{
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
