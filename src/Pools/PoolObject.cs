/*
 * Generic pool for one prefab. FillPool creates inactive copies, GetObject hands out the oldest
 * stored copy or instantiates a new one, and AddToPool takes copies back and deactivates them.
 * Every copy it creates carries a PrefabRef that records the prefab and this pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pools
{
    public class PoolObject<T> : PoolInterface where T:Component
    {
        /// <summary>
        /// Cap on stored copies: AddToPool destroys any object beyond it, and so does FillPool when
        /// asked for more than this.
        /// </summary>
        public int poolSize = 100;

        public T prefab;

        private List<T> pool;
        private float defaultSize;
        private bool isDefSizeSet;

        public PoolObject()
        {
            pool = new List<T>();
        }

        /// <summary>
        /// Reuses a PrefabRef already on the object, so each object keeps only one.
        /// </summary>
        void AddPrefabPref(T obj)
        {
            PrefabRef prefabRef = obj.transform.gameObject.GetComponent<PrefabRef>();

            if (prefabRef == null)
            {
                prefabRef = obj.transform.gameObject.AddComponent<PrefabRef>();
            }

            prefabRef.prefab = prefab;
            prefabRef.pool = this;
        }

        public T GetObject(Transform parent)
        {
            if (pool.Count > 0)
            {
                // Takes from the front and reactivates it. A reused object keeps its current
                // parent, while a new one is parented to the given transform and is not
                // reactivated here.
                T obj = pool[0];
                pool.RemoveAt(0);
                FixBeforeGet(obj);
                return obj;
            }
            else
            {
                T obj = Instantiate(prefab);
                AddPrefabPref(obj);
                obj.transform.SetParent(parent);
                return obj;
            }
        }

        /// <summary>
        /// Width of the prefab's renderer bounds, read once and then cached; the prefab needs a
        /// Renderer.
        /// </summary>
        public float GetDefaultSize()
        {
            if (isDefSizeSet == false)
            {
                defaultSize = prefab.GetComponent<Renderer>().bounds.size.x;
                isDefSizeSet = true;
            }
            return defaultSize;
        }

        public override void FillPool(int size, Transform parent, Component prefab)
        {
            // The passed prefab replaces the field; if it is not a T, the cast stores null.
            this.prefab = prefab as T;

            for (int i = 0; i < size; i++)
            {
                T newObj = Instantiate(prefab) as T;
                AddPrefabPref(newObj);
                newObj.transform.SetParent(parent);
                AddToPool(newObj);
            }
        }

        public override void AddToPool(Component obj)
        {
            // With poolSize 100 and 100 objects stored, the 101st returned object is destroyed
            // instead of deactivated.
            if (pool.Count >= poolSize)
            {
                Destroy(obj.gameObject);
            }
            else
            {
                obj.transform.gameObject.SetActive(false);
                pool.Add((T)obj);
            }
        }

        /// <summary>
        /// Destroys only stored objects; objects that were handed out stay alive.
        /// </summary>
        public void ClearPool()
        {
            foreach (var obj in pool)
            {
                Destroy(obj.gameObject);
            }

            pool.Clear();
        }

        void FixBeforeGet(T obj)
        {
            obj.transform.gameObject.SetActive(true);
        }
    }
}
