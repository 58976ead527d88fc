/*
 * Marker component linking a pooled object to its prefab and pool.
 */
using UnityEngine;

public class PrefabRef : MonoBehaviour {
    public Component prefab;
    public Pools.PoolInterface pool;
}
