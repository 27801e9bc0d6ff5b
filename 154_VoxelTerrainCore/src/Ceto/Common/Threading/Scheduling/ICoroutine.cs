/*
 * Lets callers hand an IEnumerator to an implementer to run as a coroutine.
 */
using System.Collections;

namespace VoxelTerrainCore.Ceto.Common.Threading.Scheduling
{
    public interface ICoroutine
    {
        void RunCoroutine(IEnumerator e);
    }
}
