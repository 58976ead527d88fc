/*
 * Keeps one pool per prefab on a single holder object and hands out a pool by prefab or at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pools
{
    public class PoolList <T, K> where T : PoolInterface where K : Component
    {
        T[] poolList;
        Dictionary<K, T> dictPool;
        K[] prefabs;

        /// <summary>
        /// Each prefab gets its own pool component on the holder, filled with poolSize copies; the
        /// same prefab listed twice makes the dictionary Add throw.
        /// </summary>
        public PoolList(K[] prefabs, GameObject holder, int poolSize)
        {
            this.prefabs = prefabs;

            dictPool = new Dictionary<K, T>();
            poolList = new T[prefabs.Length];

            for (int i = 0; i < prefabs.Length; i++)
            {
                poolList[i] = holder.AddComponent<T>();
                poolList[i].FillPool(poolSize, holder.transform, prefabs[i]);
                dictPool.Add(prefabs[i], poolList[i]);
            }
        }

        public T GetRandomPool()
        {
            int i = UnityEngine.Random.Range(0, poolList.Length);

            return dictPool[prefabs[i]];
        }

        /// <summary>
        /// Biased toward low indices. With 4 prefabs, a first draw of 3 is redrawn from 0-3, so
        /// index 0 comes up about half the time and the last index only one time in sixteen.
        /// </summary>
        public T GetRandomPoolLessChange()
        {
            int i = UnityEngine.Random.Range(0, poolList.Length);
            if (i > 0)
                i = UnityEngine.Random.Range(0, i + 1);

            return dictPool[prefabs[i]];
        }

        public T GetPool(K prefab)
        {
            return dictPool[prefab];
        }
    }
}
