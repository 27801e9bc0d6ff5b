/*
 * Plain set of on/off switches for ocean features, with no protobuf attributes, so it is not part
 * of the map format.
 */
using UnityEngine;

namespace VoxelTerrainCore
{
    class OceanConfigData
    {
        public bool isLoadFoam;
        public bool isUnderOcean;
        public bool isBelowInscatter;
        public bool isRefraction;
        public bool isCausticsRay;
        public bool isWave;
        public bool isReflection;
    }
}
