/*
 * A circle zone that loses the game on any tap, move or release. Generate builds the next circle
 * from the prefab. It reuses a saved zone for the prefab's saveID and counter when the level has
 * one. Otherwise it places a new circle by the prefab's respawnState and saves it. Either way it
 * then names, activates and parents the circle to the level and hands it the prefab.
 */
using UnityEngine;

public class WhiteCircleZone : BlackCircleZone {
	
	
	public override void OnTap ()
	{
		parentLvl.LoseGame();
	}
	
	public override void OnMove ()
	{
		parentLvl.LoseGame();
	}
	
	public override void OnRelease ()
	{
		parentLvl.LoseGame();
	}
	
	protected override GameZone Generate () {	
		// Because of the pre-increment, id is 0 only if respawnCounter was -1, which selects the
		// first-spawn branch.
		int id = ++respawnCounter;
		
		prefab.gameObject.SetActive(false);
		
		BlackCircleZone newCircle = (BlackCircleZone)parentLvl.CheckForSavedZone(((BlackCircleZone)prefab).saveID, id);
		if(newCircle == null) {
				
			//Taking point for spawn
			Vector3 nextPos = parentLvl.GetRndInZoneBound(prefab.radius);
			//Receive spawn and destroy points
			Vector3[] vects = prefab.ReSpawnStartPos;
			Vector3[] vects2 = prefab.ReSpawnEndPos;
			
			GameZone.uniqueIDCounter++;
			if(id == 0) {
				if(prefab.isRespawn) {
					newCircle = Instantiate(prefab) as BlackCircleZone;
				} else {
					// A non-respawning prefab reuses this object instead of making a copy.
					newCircle = this;
				}
				
				
				if(!prefab.isRespawn || prefab.isStartAsRspawn) {
					//Choosing respawn state 
					switch(prefab.respawnState) {
					case GameZone.SpawnState.POS_MOVE :
						break;
					case GameZone.SpawnState.POS_NO_MOVE :
						newCircle.dtsPoint = newCircle.transform.position;
						
						break;
					case GameZone.SpawnState.POS_RND_MOVE :				
						newCircle.dtsPoint = nextPos;
		
						break;
					case GameZone.SpawnState.POS_RND_NO_MOVE :
		
						FixnextPos(ref nextPos);
						
						newCircle.transform.position = nextPos;
						newCircle.dtsPoint = newCircle.transform.position;
						
						break;
					case GameZone.SpawnState.POS_RND_MOVE_RND :

						FixnextPos(ref nextPos);
		
						newCircle.transform.position = nextPos;
						newCircle.dtsPoint = parentLvl.GetRndInZoneBound(prefab.radius);
		
						break;
						
					}
					
					newCircle.respawnDelay = firstShowDelay;
				}
			} else {
				//Choosing respawn state 				
				switch(prefab.respawnState) {
				case GameZone.SpawnState.POS_MOVE :
					// Later spawns cycle through the prefab's start points, e.g. id 5 with 3
					// points uses index 2. An empty start array makes the modulo throw.
					int  id1 = id % vects.Length;
					newCircle = Instantiate(prefab, vects[id1], Quaternion.identity) as BlackCircleZone;
					
					if(vects2.Length != 0) {
						int  id2 = id % vects2.Length;
						newCircle.dtsPoint = vects2[id2];
					}
					
					break;
				case GameZone.SpawnState.POS_NO_MOVE :
					id %= vects.Length;
					newCircle = Instantiate(prefab, vects[id], Quaternion.identity) as BlackCircleZone;
					newCircle.dtsPoint = newCircle.transform.position;
					
					break;
				case GameZone.SpawnState.POS_RND_MOVE :            
					FixnextPos(ref nextPos);
					
					newCircle = Instantiate(prefab, nextPos, Quaternion.identity) as BlackCircleZone;
					
					if(vects2.Length != 0) {
						id%= vects2.Length;
						newCircle.dtsPoint = vects2[id];
					}
					
					break;
				case GameZone.SpawnState.POS_RND_NO_MOVE :
				
					FixnextPos(ref nextPos);
					
					
					newCircle = Instantiate(prefab, nextPos, Quaternion.identity) as BlackCircleZone;
					newCircle.dtsPoint = newCircle.transform.position;
					
					break;
				case GameZone.SpawnState.POS_RND_MOVE_RND :
					
					FixnextPos(ref nextPos);
	
					
					newCircle = Instantiate(prefab, nextPos, Quaternion.identity) as BlackCircleZone;
					newCircle.dtsPoint = parentLvl.GetRndInZoneBound(prefab.radius);

					break;
					
				}
				
				// tryToBorn is copied from the prefab only on later spawns.
				newCircle.tryToBorn = ((BlackCircleZone)prefab).tryToBorn;
			}
			parentLvl.SafeForSavedZone(newCircle.saveID, newCircle);
		}
		// uniqueIDCounter is bumped only on the create path, so a reused saved zone is named with
		// the current value.
		newCircle.name = prefab.name + GameZone.uniqueIDCounter;
        newCircle.gameObject.SetActive(true);
        newCircle.transform.SetParent (parentLvl.transform);
		newCircle.SetPrefab(prefab, parentLvl, respawnCounter);
		
		return newCircle;
	}
	
	/// <summary>
	/// Pushes a spawn point 20 units away from each black circle closer than 20, checking each
	/// circle once in list order. For example, (5,0,0) near a circle at the origin moves to
	/// (25,0,0). A point exactly on a circle gets a zero direction and no shift.
	/// </summary>
	private void FixnextPos (ref Vector3 nextPos) {
		foreach(GameZone item in parentLvl.gameZones) {
			if(item.zoneType == GameZone.ZoneType.ZONE_BLACK_CIRCLE) {
				Vector3 posItem = item.transform.position;
				Vector3 resultVect = nextPos - posItem;
				if(resultVect.magnitude < 20f) {
					resultVect.Normalize();
					nextPos = nextPos + resultVect * 20f;
				}
			}
		}
	}
}
