/*
 * Plain ResLoader that reports VoxTerrain as its type and inherits everything else.
 */
using UnityEngine;


namespace GarreLor
{
    internal class VoxLoader : ResLoader
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.VoxTerrain;
        }
    }
}
