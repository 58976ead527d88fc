/*
 * Base class for every play-field zone: Unity's Start and Update both call OnFrameUpdate, which by
 * default scales the object to radius and moves it toward dtsPoint. Subclasses implement Generate
 * to create or place themselves, and SetPrefab gives each instance its prefab, its owning level
 * and its respawn count.
 */
using UnityEngine;
using System;

public abstract class GameZone : MonoBehaviour
{
    public enum SpawnState { POS_MOVE, POS_NO_MOVE, POS_RND_MOVE, POS_RND_NO_MOVE, POS_RND_MOVE_RND }
    public enum ZoneType { ZONE_BLACK_CIRCLE, ZONE_WHITE_CIRCLE, ZONE_TUTTOR_TEXT}
    public static int ZONE_FLAG_TAPPED = 1, ZONE_FLAG_NONE  = 0;
    public static int uniqueIDCounter = 0;
    public bool isRespawn;
    [Tooltip("use SpawnState at the beginning. Does matter if isRespawn=true")]
    public bool isStartAsRspawn;
    [Tooltip("next circle will be minimum in radius dst from original")]
    public bool isAvoidCloserRespawn;
    public SpawnState respawnState;
    public ZoneType zoneType;
    public Vector3[] ReSpawnStartPos;
    public Vector3[] ReSpawnEndPos;
    public Vector3 dtsPoint;
    public float directSpeed;
    public float radius;

    protected GameZone prefab;
    protected int respawnCounter;
    protected Level parentLvl;

    protected Vector3 tmpPos = new Vector3();
    protected Vector3 direction;

	// Use this for initialization
    void Start()
    {
        // direction is fixed at Start, from the position toward dtsPoint, so dtsPoint must be set
        // before the first frame; if the two are equal, Normalize leaves a zero vector and the
        // zone does not move.
        direction = dtsPoint - transform.position;
        direction.Normalize();
        tmpPos = transform.position;
        OnFrameUpdate();
    }
    void Update()
    {
        OnFrameUpdate();
    }

    protected abstract GameZone Generate();

    public virtual void SpawnClone()
    {

    }

    public static GameZone GetGameZone(GameZone sceneStartZone)
    {
        // Entry point for placing a zone from outside: it runs the subclass's protected Generate.
        return sceneStartZone.Generate();
    }

    public virtual void OnTap()
    {
    }

    public virtual void OnMove()
    {

    }
    public virtual void OnRelease()
    {

    }

    public virtual void TryToHide()
    {

    }

    public virtual Bounds GetBound()
    {
        return new Bounds();
    }

    public virtual void OnFrameUpdate()
    {
        transform.localScale = new Vector3(radius, radius, radius);
        // Moves directSpeed units per frame, not scaled by Time.deltaTime; tmpPos is the position
        // source, so outside writes to transform.position are overwritten here.
        tmpPos.x += direction.x * directSpeed;
        tmpPos.y += direction.y * directSpeed;
        tmpPos.z += direction.z * directSpeed;
        transform.position = tmpPos;
    }

    public virtual void OnRemoveGameZone()
    {
        Destroy(gameObject);
    }

    public void SetPrefab(GameZone prefab, Level parentLvl, int respawnCounter)
    {
        this.prefab = prefab;
        this.parentLvl = parentLvl;
        this.respawnCounter = respawnCounter;
    }

    public Vector3 GetTmpPos()
    {
        return tmpPos;
    }



    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(dtsPoint, 5f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
