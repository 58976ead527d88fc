/*
 * Runs a circular zone whose radius passes through calm, shrink and regrow phases, and which
 * spawns copies of itself at listed or random spots. Awake randomizes the lifetime settings, and
 * Generate builds and places a copy from the prefab. OnFrameUpdate drives each frame: an optional
 * wait for the first tap or a delay, a birth animation from zero radius, then timed TryToDie calls
 * that pick the next radius target. SpawnClone and TryToHide start a successor before this zone
 * drops below zero radius and removes itself. The prefab, the owning level and the respawn count
 * reach each copy through SetPrefab.
 */
using System;
using UnityEngine;

public class BlackCircleZoneCanInvPos : GameZone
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
    /// <summary>
    /// lifeRandomRange, dieDurationRandomRange and growingChanceRandomRange hold the min and max of
    /// the random offsets Awake adds to maxLife, dieDuration and chanceForGrowing.
    /// </summary>
    public Vector2 lifeRandomRange;
    public Vector2 dieDurationRandomRange;
    public Vector2 growingChanceRandomRange;
    [Tooltip("from what time we try to respawn. <0 after -respawnDelay seconds from start; >=0 after respawnDelay seconds from zone disapere")] 
    public float respawnDelay;
    [Tooltip("how much times to respaw. -1 for infinity")]
    public int respawnTimes = -1;
    public bool tryToBorn = true;
    public float firstShowDelay = -1.0f;
    public bool waitForFirstTap;
    public int flag;

    /// <summary>
    /// Set once this zone has begun its replacement; afterwards TryToDie only collapses it, and the
    /// early respawn check skips it.
    /// </summary>
    private bool isRespawned;
    private float time;
    /// <summary>
    /// Calm period in seconds for this instance; it stays 0 when closingThreshold is not positive,
    /// which turns the timed resizing in OnFrameUpdate off.
    /// </summary>
    private float closeRndFix;
    private float currentCloseTime;
    private float nextRadius;
    private float basicRadius;
    /// <summary>
    /// Span from a step's start radius to its target, scaled by dieCurve to shape the step; it is
    /// negative while shrinking.
    /// </summary>
    private float dieRadiusNoise;
    private bool tryToDie;
    /// <summary>
    /// x is the moving base radius of the current step and y is its target; a y of -1 marks the
    /// final collapse.
    /// </summary>
    private Vector2 dieRadiusRange = new Vector2();
    private float respawnDelayTime;
    private SpriteRenderer _renderer;
    private bool makeVisibleAfterDelay = true;

    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();

        // Offsets are added first and absolute values are taken afterwards, so a sum below zero
        // becomes positive instead of switching the setting off.
        maxLife += UnityEngine.Random.Range(lifeRandomRange.x, lifeRandomRange.y);
        dieDuration += UnityEngine.Random.Range(dieDurationRandomRange.x, dieDurationRandomRange.y);
        chanceForGrowing += UnityEngine.Random.Range(growingChanceRandomRange.x, growingChanceRandomRange.y);
        maxLife = Mathf.Abs(maxLife);
        dieDuration = Mathf.Abs(dieDuration);
        chanceForGrowing = Mathf.Abs(chanceForGrowing);
        nextRadius = radius;


        if(closingThreshold > 0)
        {
            closeRndFix = closingThreshold + UnityEngine.Random.Range(-closingThresholdRnd, closingThresholdRnd);
            if(closeRndFix <= 0)
            {
                closeRndFix = 0.001f;
            }
            basicRadius = radius;
        }
    }

    protected override GameZone Generate()
    {
        // respawnCounter comes from SetPrefab: a stored -1 makes counter 0, the first placement,
        // and any later value selects a respawn position.
        int counter = ++respawnCounter;
        BlackCircleZoneCanInvPos clone = null;
        Vector3 newPos = parentLvl.GetRndInZoneBound(prefab.radius);
        Vector3[] startPoss = prefab.ReSpawnStartPos;
        Vector3[] endPoss = prefab.ReSpawnEndPos;
        uniqueIDCounter++;

        // Deactivating the prefab makes Instantiate return an inactive copy, so the copy's Awake
        // waits for SetActive(true) below and runs after its position and dtsPoint are set.
        prefab.gameObject.SetActive(false);
        if(counter == 0)
        {
            if (prefab.isRespawn)
            {
                clone = Instantiate(prefab) as BlackCircleZoneCanInvPos;
            }
            else
            {
                clone = this;
            }
            if (!prefab.isRespawn || prefab.isStartAsRspawn)
            {
                switch (prefab.respawnState)
                {
                    case SpawnState.POS_MOVE: break;
                    case SpawnState.POS_NO_MOVE: clone.dtsPoint = clone.transform.position; break;
                    case SpawnState.POS_RND_MOVE: clone.dtsPoint = newPos; break;
                    case SpawnState.POS_RND_NO_MOVE: clone.transform.position = newPos; clone.dtsPoint = clone.transform.position; break;
                    case SpawnState.POS_RND_MOVE_RND: clone.transform.position = newPos; clone.dtsPoint = parentLvl.GetRndInZoneBound(prefab.radius); break;
                }
                clone.respawnDelay = firstShowDelay;
            }
        }
        else
        {
            switch (prefab.respawnState)
            {
                case SpawnState.POS_MOVE:
                    // Start and end positions are cycled by counter; with 3 start positions,
                    // counter 5 picks index 2.
                    int id = counter % startPoss.Length;
                    clone = Instantiate(prefab, startPoss[id], Quaternion.identity) as BlackCircleZoneCanInvPos;
                    if (endPoss.Length != 0)
                    {
                        int id2 = counter % endPoss.Length;
                        clone.dtsPoint = endPoss[id2];
                    }
                    break;
                case SpawnState.POS_NO_MOVE:
                    counter %= startPoss.Length;
                    clone = Instantiate(prefab, startPoss[counter], Quaternion.identity) as BlackCircleZoneCanInvPos;
                    clone.dtsPoint = clone.transform.position;
                    break;
                case SpawnState.POS_RND_MOVE:

                    // If the random spot lies within two radii of this zone, it is replaced by
                    // this zone's position mirrored through the origin in x and y, keeping z.
                    if (Vector3.Distance(transform.position, newPos) < 2f * prefab.radius)
                    {
                        newPos.Set(-transform.position.x, -transform.position.y, transform.position.z);
                    }

                    clone = Instantiate(prefab, newPos, Quaternion.identity) as BlackCircleZoneCanInvPos;
                    if (endPoss.Length != 0)
                    {
                        counter %= endPoss.Length;
                        clone.dtsPoint = endPoss[counter];
                    }
                    break;
                case SpawnState.POS_RND_NO_MOVE:

                    if (Vector3.Distance(transform.position, newPos) < 2f * prefab.radius)
                    {
                        newPos.Set(-transform.position.x, -transform.position.y, transform.position.z);
                    }

                    clone = Instantiate(prefab, newPos, Quaternion.identity) as BlackCircleZoneCanInvPos;
                    clone.dtsPoint = clone.transform.position;
                    break;
                case SpawnState.POS_RND_MOVE_RND: 

                    if (Vector3.Distance(transform.position, newPos) < 2f * prefab.radius)
                    {
                        newPos.Set(-transform.position.x, -transform.position.y, transform.position.z);
                    }

                    clone = Instantiate(prefab, newPos, Quaternion.identity) as BlackCircleZoneCanInvPos;
                    clone.dtsPoint = parentLvl.GetRndInZoneBound(prefab.radius);
                    break;
            }
            clone.tryToBorn = ((BlackCircleZoneCanInvPos)prefab).tryToBorn;
        }

        clone.name = prefab.name + uniqueIDCounter;
        clone.gameObject.SetActive(true);
        // A born zone starts at radius 0 and grows to the prefab's radius in OnFrameUpdate; these
        // writes come after activation and so overwrite what Awake set.
        if (clone.tryToBorn)
        {
            clone.nextRadius = prefab.radius;
            clone.radius = 0;
        }

        clone.transform.SetParent(parentLvl.transform);
        // Hands over this zone's incremented count, so each successor knows how many spawns came
        // before it when OnFrameUpdate checks respawnTimes.
        clone.SetPrefab(prefab, parentLvl, respawnCounter);
        return clone;
    }

    public override void SpawnClone()
    {
        if (Singleton<GameController>.Instance.currentLevel)
        {
            if (prefab != null)
            {
                Generate();
            }
            else
            {
                // Generate copies this object, so radius, time and the dying flag are reset to
                // their starting values for the copy and restored on this instance afterwards,
                // which stays shown.
                float beforeRadius = radius;
                float beforeTime = time;
                bool beforeTryToDie = tryToDie;
                radius = basicRadius;
                time = 0;
                tryToDie = false;
                prefab = this;
                Generate();
                prefab = null;
                // Generate deactivated prefab, which was this object, so it is switched back on
                // here.
                gameObject.SetActive(true);
                radius = beforeRadius;
                time = beforeTime;
                tryToDie = beforeTryToDie;
            }
        }
    }

    public override void TryToHide()
    {
        // Runs once per respawning zone: the flag makes TryToDie take the collapse branch, and
        // then a successor is spawned.
        if(isRespawn && !isRespawned)
        {
            isRespawned = true;
            TryToDie();
            SpawnClone();
        }
    }

    public void TryToDie()
    {
        tryToDie = true;
        float rnd = UnityEngine.Random.Range(0f, 1f);
        // Collapse branch: a target of -1 at the fixed speed 0.3 drives radius below 0, which
        // removes the zone; clearing tryToDie keeps the per-frame step code from overwriting
        // nextRadius.
        if (radius < minLifeRadius || isRespawned)
        {
            dieRadiusRange.Set(radius, -1);
            lerpRadiusSpeed = 0.3f;
            dieRadiusNoise = 0;
            nextRadius = -1;
            tryToDie = false;
        }
        else if(rnd < chanceForGrowing && time < maxLife)
        {
            dieRadiusRange.Set(radius, basicRadius);
            dieRadiusNoise = dieRadiusRange.y - dieRadiusRange.x;
            time -= restoreDuration;
        }
        else
        {
            // Shrink branch: with radius 100 and closingRnd 0.3, max is -30 and the target lands
            // between 70 and 90.
            float max = -radius * closingRnd;
            dieRadiusRange.Set(radius, radius + UnityEngine.Random.Range(max, max / 3f));
            dieRadiusNoise = dieRadiusRange.y - dieRadiusRange.x;
        }
        currentCloseTime = 0;
    }

    public override void OnFrameUpdate()
    {
        if(GameController.Instance.gameState != GameController.GameState.Play)
        {
            return;
        }

        // With waitForFirstTap, the sprite stays hidden and every update waits for the level's
        // first tap; the renderer is switched on once after that.
        if (waitForFirstTap && !parentLvl.isFirstZoneTapped)
        {
            _renderer.enabled = false;
            return;
        }
        else
        {
            if(makeVisibleAfterDelay)
            {
                _renderer.enabled = true;
                makeVisibleAfterDelay = false;
            }
        }
        // While a positive respawnDelay counts down, only the base update runs, moving the zone
        // and scaling it to its current radius.
        if (respawnDelay > 0)
        {
            if (respawnDelayTime < respawnDelay)
            {
                respawnDelayTime += Time.deltaTime;
                base.OnFrameUpdate();
                return;
            }
        }


        if (tryToBorn)
        {
            // Birth closes 20% of the remaining gap each frame, e.g. 0, 10, 18, 24.4 toward 50,
            // and ends once within 3 units; the zone does not move during birth.
            radius = Mathf.Lerp(radius, nextRadius, 0.2f);
            transform.localScale = new Vector3(radius, radius, radius);
            if(nextRadius - radius < 3)
            {
                radius = nextRadius;
                tryToBorn = false;
            }
            return;
        }
        else
        {
            if (!parentLvl.IsInBoundZone(this))
            {
                TryToHide();
            }

            // Timed resizing runs only after the first tap and only when Awake set a calm period.
            if (parentLvl.isFirstZoneTapped && closeRndFix > 0)
            {
                time += Time.deltaTime;
                if (time >= closeRndFix && !tryToDie)
                {
                    TryToDie();
                }

                if (tryToDie)
                {
                    currentCloseTime += Time.deltaTime;
                    // v runs from 0 to 1 over dieDuration; each frame it pulls the base radius
                    // toward the target while dieCurve adds the shaped span, and once v reaches 1
                    // TryToDie picks the next step.
                    float v = currentCloseTime / dieDuration;
                    dieRadiusRange.x = Mathf.Lerp(dieRadiusRange.x, dieRadiusRange.y, v);
                    nextRadius = dieRadiusRange.x + (dieRadiusNoise * dieCurve.Evaluate(v));
                    if (v >= 1)
                    {
                        TryToDie();
                    }
                }
            }
            radius = Mathf.Lerp(radius, nextRadius, lerpRadiusSpeed);
            if(parentLvl.hitGameZone == this)
            {
                radius += UnityEngine.Random.Range(-0.5f, 0.5f);
            }

            // With a negative respawnDelay the successor spawns early, when radius first drops
            // under minLifeRadius, if respawnTimes allows it.
            if (radius < minLifeRadius && respawnDelay < 0 && !isRespawned && isRespawn)
            {
                isRespawned = true;
                if (respawnTimes < 0 || respawnCounter < respawnTimes)
                {
                    SpawnClone();
                }
            }

            // Below zero radius the zone is removed; a successor spawns first if the count allows
            // it and either respawnDelay is non-negative or no early spawn happened.
            if (radius < 0)
            {
                if (respawnTimes < 0 || respawnCounter < respawnTimes)
                {
                    if (isRespawn)
                    {
                        if (respawnDelay >= 0 || !isRespawned)
                        {
                            SpawnClone();
                        }
                    }
                }
                OnRemoveGameZone();
            }
        }

        if(!parentLvl.isFirstZoneTapped)
        {
            transform.localScale = new Vector3(radius, radius, radius);
        }
        else
        {
            base.OnFrameUpdate();
        }
    }
}
