/*
 * A circular game zone whose radius eases each frame toward nextRadius. After the level's first
 * tap, a timer starts repeated TryToDie phases that grow or shrink the circle along dieCurve,
 * until the radius drops below zero and the zone removes itself. Generate builds the next zone
 * from the prefab, either reusing a saved zone looked up by saveID and counter or instantiating
 * one placed by respawnState. SpawnClone and TryToHide decide when Generate runs, and
 * respawnCounter, respawnTimes and isRespawned limit how often.
 */
using UnityEngine;

public class BlackCircleZone : GameZone
{
	[Tooltip("calm period, no resizing")]
	public float closingThreshold;
	public float closingThresholdRnd;
	[Tooltip("next random radius in percent")]
	public float closingRnd;
	[Tooltip("how fast circle radius changed to the real one (0 - never; 1 - always)")]
	public float lerpRadiusSpeed;
	[Tooltip("how long we dying by dieCurve")]
	public float dieDuration;
	public float maxLife;
	[Tooltip("[0, 1] - 0: no growing; 1: always growing")]
	public float chanceForGrowing;
	[Tooltip("subtracts from time for every time circle grow up")]
	public float restoreDuration;
	public AnimationCurve dieCurve;

	[Tooltip("if radius less than minLifeRadius, circle always try to get smaller")]
	public float minLifeRadius;

	public Vector2 lifeRandomRange;
	public Vector2 dieDurationRandomRange;
	public Vector2 growingChanceRandomRange;

	[Tooltip("how much times to respaw. -1 for infinity")]
	public int respawnTimes = -1;

	[Tooltip("from what time we try to respawn. <0 after -respawnDelay seconds from start; >=0 after respawnDelay seconds from zone disapere")]
	public float respawnDelay;
	public bool waitForFirstTap;

	public bool isMovingOnly;
	public int flag;
	[Tooltip("must be different for every saved gamezone")]
	public int saveID;

	public bool tryToBorn = true;
	public float firstShowDelay = -1;


	private bool isRespawned;
	private float time;
	private float closeRndFix;
	private float currentCloseTime;

	private float nextRadius;
	private float basicRadius;
	private Vector2 dieRadiusRange = new Vector2();
	private float dieRadiusNoise;

	private bool tryToDie = false;

	private float respawnDelayTime;

	private SpriteRenderer _renderer;
	private bool makeVisibleAfterDelay = true;

	void Awake()
	{
		_renderer = GetComponent<SpriteRenderer> ();

		// Each random offset is added once and the result made positive, e.g. maxLife 2 plus an
		// offset of -5 gives -3, which becomes 3.
		maxLife += Random.Range (lifeRandomRange.x, lifeRandomRange.y);
		dieDuration += Random.Range (dieDurationRandomRange.x, dieDurationRandomRange.y);
		chanceForGrowing += Random.Range (growingChanceRandomRange.x, growingChanceRandomRange.y);

		maxLife = Mathf.Abs (maxLife);
		dieDuration = Mathf.Abs (dieDuration);
		chanceForGrowing = Mathf.Abs (chanceForGrowing);

		nextRadius = radius;
		// When closingThreshold is not positive, closeRndFix and basicRadius stay 0, and
		// OnFrameUpdate never runs the dying timer for this zone.
		if (closingThreshold > 0) {
			closeRndFix = closingThreshold + Random.Range (-closingThresholdRnd, closingThresholdRnd);
			if (closeRndFix <= 0)
				closeRndFix = 0.001f;

			basicRadius = radius;
		}
	}

	protected override GameZone Generate ()
	{
		// Pre-increment means the first call sees 1, so the counter == 0 branch runs only if
		// respawnCounter starts below zero.
		int counter = ++respawnCounter;
		// Deactivating the prefab first means instantiated copies start inactive; the clone is
		// activated below only after its fields are set.
		prefab.gameObject.SetActive (false);
		// A non-null result is an existing saved zone, and all spawn positioning is skipped for
		// it.
		BlackCircleZone clone = (BlackCircleZone)parentLvl.CheckForSavedZone (((BlackCircleZone)prefab).saveID, counter);
		if (clone == null) {
			
			Vector3 rndPoint = parentLvl.GetRndInZoneBound (prefab.radius);
			Vector3[] startPoses = prefab.ReSpawnStartPos;
			Vector3[] endPoses = prefab.ReSpawnEndPos;
			uniqueIDCounter++;

			if (counter == 0) {
				if (prefab.isRespawn) {
						clone = Instantiate(prefab) as BlackCircleZone;
				}else{
					clone = this;
				}

				// Initial placement and using firstShowDelay as respawnDelay apply only to a
				// non-respawning zone or one that starts as a respawn.
				if (!prefab.isRespawn || prefab.isStartAsRspawn) {
					switch (prefab.respawnState) {
					case SpawnState.POS_MOVE:
						break;
					case SpawnState.POS_NO_MOVE:
						clone.dtsPoint = clone.transform.position;
						break;
					case SpawnState.POS_RND_MOVE:
						clone.dtsPoint = rndPoint;
						break;
					case SpawnState.POS_RND_NO_MOVE:
						clone.transform.position = rndPoint;
						clone.dtsPoint = clone.transform.position;
						break;
					case SpawnState.POS_RND_MOVE_RND:
						clone.transform.position = rndPoint;
						clone.dtsPoint = parentLvl.GetRndInZoneBound (prefab.radius);
						break;
					}

					clone.respawnDelay = firstShowDelay;
				}
			
			} else {
				switch (prefab.respawnState) {
				case SpawnState.POS_MOVE:
					// Positions wrap around their arrays, e.g. counter 5 with 3 start positions
					// uses index 2.
					int tmpIndx1 = counter % startPoses.Length;
					clone = Instantiate (prefab, startPoses [tmpIndx1], Quaternion.identity) as BlackCircleZone;
					if (endPoses.Length != 0) {
						int tmpIndx2 = counter % endPoses.Length;
						clone.dtsPoint = endPoses [tmpIndx2];
					}
					break;
				case SpawnState.POS_NO_MOVE:
					counter = counter % startPoses.Length;
					clone = Instantiate (prefab, startPoses [counter], Quaternion.identity) as BlackCircleZone;
					clone.dtsPoint = clone.transform.position;
					break;
				case SpawnState.POS_RND_MOVE:
					// Up to five tries to pick a point at least two radii from the current zone.
					for (int i = 0; i < 5; i++) {
						if(Vector3.Distance(transform.position, rndPoint) < 2*prefab.radius)
							rndPoint = parentLvl.GetRndInZoneBound (prefab.radius);
						else
							break;
					}

					clone = Instantiate (prefab, rndPoint, Quaternion.identity) as BlackCircleZone;

					if (endPoses.Length != 0) {
						counter = counter % endPoses.Length;
						clone.dtsPoint = endPoses[counter];
					}
					break;
				case SpawnState.POS_RND_NO_MOVE:
					for (int i = 0; i < 5; i++) {
						if(Vector3.Distance(transform.position, rndPoint) < 2*prefab.radius)
							rndPoint = parentLvl.GetRndInZoneBound (prefab.radius);
						else
							break;
					}
					clone = Instantiate (prefab, rndPoint, Quaternion.identity) as BlackCircleZone;
					clone.dtsPoint = clone.transform.position;
					break;
				case SpawnState.POS_RND_MOVE_RND:
					for (int i = 0; i < 5; i++) {
						if(Vector3.Distance(transform.position, rndPoint) < 2*prefab.radius)
							rndPoint = parentLvl.GetRndInZoneBound (prefab.radius);
						else
							break;
					}
					clone = Instantiate (prefab, rndPoint, Quaternion.identity) as BlackCircleZone;
					clone.dtsPoint = parentLvl.GetRndInZoneBound (prefab.radius);
					break;
				}
				// Respawned clones grow in from zero only if the prefab is set to do so.
				clone.tryToBorn = ((BlackCircleZone)prefab).tryToBorn;
			}
			parentLvl.SafeForSavedZone (clone.saveID, clone);
		}
		clone.name = prefab.name + uniqueIDCounter;

		clone.gameObject.SetActive (true);

		// Radius starts at 0, and OnFrameUpdate eases it up to the prefab radius before any other
		// behaviour.
		if (clone.tryToBorn) {
			clone.nextRadius = prefab.radius;
			clone.radius = 0;
		}

		clone.transform.SetParent (parentLvl.transform);
		// Passes respawnCounter, not the local counter, which some cases above overwrite with a
		// wrapped index.
		clone.SetPrefab (prefab, parentLvl, respawnCounter);
		return clone;
	}

	public override void SpawnClone ()
	{
		if (Singleton<GameController>.Instance.currentLevel) {
			if (prefab != null)
				Generate ();
			else {
				// Generate copies this object, called with the base radius, zero time and no dying
				// state; the live values are put back after it returns, and this stays shown.
				float tmpRadius = radius;
				float tmpTime = time;
				bool stopDying = tryToDie;
				radius = basicRadius;
				time = 0;
				tryToDie = false;
				prefab = this;
				Generate ();
				prefab = null;
				gameObject.SetActive (true);
				radius = tmpRadius; time = tmpTime; tryToDie = stopDying;
			}
		}
	}

	public override void TryToHide ()
	{
		// isRespawned makes this run at most once per zone.
		if (isRespawn && !isRespawned) {
			isRespawned = true;
			TryToDie ();
			SpawnClone ();
		}
	}
	public void TryToDie ()
	{
		// dieRadiusRange.x is the start radius and y the target; the noise is the span that
		// dieCurve scales.
		tryToDie = true;
		float tmpIsGrow = Random.Range (0f, 1f);

		// Fast close aims at -1 with tryToDie cleared, so the curve stops and the radius eases at
		// 0.3 per frame until it turns negative and the zone is removed.
		if (radius < minLifeRadius || isRespawned) {//close fast
			dieRadiusRange.Set (radius, -1);
			lerpRadiusSpeed = 0.3f;
			dieRadiusNoise = 0;
			nextRadius = -1;
			tryToDie = false;
		} else if (tmpIsGrow < chanceForGrowing && time < maxLife) {//grow up
			dieRadiusRange.Set (radius, basicRadius);
			dieRadiusNoise = dieRadiusRange.y - dieRadiusRange.x;

			// Growing pushes the life timer back, so later phases can keep growing while time
			// stays under maxLife.
			time -= restoreDuration;
		} else {//small down
			// Example: radius 10 and closingRnd 0.3 give tmpMulti -3, so the target is between 7
			// and 9.
			float tmpMulti = -radius * closingRnd;
			dieRadiusRange.Set (radius, radius + Random.Range(tmpMulti, tmpMulti / 3));
			dieRadiusNoise = dieRadiusRange.y - dieRadiusRange.x;
		}

		currentCloseTime = 0;
	}

	public override void OnFrameUpdate()
	{
		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
			return;
		
		if (waitForFirstTap && !parentLvl.isFirstZoneTapped) {
			_renderer.enabled = false;
			return;
		}

		if (makeVisibleAfterDelay) {
			_renderer.enabled = true;
			makeVisibleAfterDelay = false;
		}

		// While the respawn delay runs, only the base update runs.
		if (respawnDelay > 0 && respawnDelayTime < respawnDelay) {
			respawnDelayTime += Time.deltaTime;
			base.OnFrameUpdate ();
			return;
		}

		if (tryToBorn) {
			radius = Mathf.Lerp (radius, nextRadius, 0.2f);
			transform.localScale = new Vector3 (radius, radius, radius);

			// Snaps once within 3 units, e.g. a target of 20 at 0.2 per frame goes 0, 4, 7.2, 9.76
			// and so on, and snaps on the ninth frame at about 17.3.
			if (nextRadius - radius < 3) {
				radius = nextRadius;
				 tryToBorn = false;
			}
			return;
		}

		if(parentLvl == null)
			return;
		
		if (!parentLvl.IsInBoundZone (this)) {
			TryToHide ();
		}
		if (isMovingOnly && Vector3.Distance (tmpPos, dtsPoint) < 3) {
			TryToHide ();
		}
		if (parentLvl.isFirstZoneTapped && closeRndFix > 0) {
			time += Time.deltaTime;
			if (time >= closeRndFix && !tryToDie)
				TryToDie ();

			if (tryToDie) {
				currentCloseTime += Time.deltaTime;
				// tmpT is the fraction of dieDuration elapsed. Because x itself is eased toward y
				// each frame, it approaches the target faster than linearly, and when tmpT reaches
				// 1 TryToDie picks the next phase.
				float tmpT = currentCloseTime / dieDuration;

				dieRadiusRange.x = Mathf.Lerp (dieRadiusRange.x, dieRadiusRange.y, tmpT);

				nextRadius = dieRadiusRange.x + dieRadiusNoise * dieCurve.Evaluate (tmpT);

				if (tmpT >= 1) {
					TryToDie ();
				}
			}
		}

		radius = Mathf.Lerp (radius, nextRadius, lerpRadiusSpeed);

		if (parentLvl.hitGameZone == this) {
			// A zone that is being hit jitters by up to half a unit each frame.
			radius += Random.Range (-0.5f, 0.5f);
		}

		// With a negative respawnDelay, the next zone spawns early once the radius falls below
		// minLifeRadius; isRespawned stops a repeat.
		if (radius < minLifeRadius && respawnDelay < 0 && !isRespawned && isRespawn) {
			isRespawned = true;
			if (respawnTimes < 0 || respawnCounter < respawnTimes) {
				SpawnClone ();
			}
		}
		// A zone that has already spawned early does not spawn again here unless respawnDelay is
		// not negative; it is removed either way.
		if (radius < 0) {
			if (respawnTimes < 0 || respawnCounter < respawnTimes) {
				if (isRespawn && (respawnDelay >= 0 || !isRespawned)) {
					SpawnClone ();
				}
			}
			OnRemoveGameZone ();
		}
		// Before the first tap the scale follows the radius directly; after it, the base update
		// runs instead.
		if (!parentLvl.isFirstZoneTapped)
			transform.localScale = new Vector3 (radius, radius, radius);
		else{
			base.OnFrameUpdate ();
		}
	}

}
