/*
 * Non-generic base, so pools of any component type can be filled and refilled alike.
 */
using UnityEngine;

namespace Pools
{
    public class PoolInterface : MonoBehaviour {

        public virtual void FillPool(int size, Transform parent, Component prefab)
        {

        }

        public virtual void AddToPool(Component obj)
        {

        }
    }
}
