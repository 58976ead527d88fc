/*
 * Pool of JumpBuildBlock components, using the generic pool behaviour unchanged.
 */
using UnityEngine;

namespace Pools
{
    public class JumpBuildBlockPool : PoolObject<JumpBuildBlock>
    {

    }
}
