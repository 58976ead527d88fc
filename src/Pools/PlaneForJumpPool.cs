/*
 * Pool of PlaneForJump components, using the generic pool behaviour unchanged.
 */
using UnityEngine;

namespace Pools
{
    public class PlaneForJumpPool : PoolObject<PlaneForJump>
    {

    }
}
