/*
 * Pool of LineMove components, using the generic pool behaviour unchanged.
 */
using UnityEngine;

namespace Pools
{
    public class LineForCrossPool : PoolObject<LineMove>
    {

    }
}
