/*
 * Exposes one read-only flag reporting whether work has been cancelled.
 */
using System.Runtime.ExceptionServices;

namespace VoxelTerrainCore.Ceto.Common.Threading.Tasks
{
    public interface ICancelToken
    {
        bool Cancelled { get; }
    }
}
