/*
 * Spot-light component that runs BaseLight's Awake first, then sets its display name and the Spot
 * type.
 */
using Game.Data;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class SpotLight : BaseLight
    {
        protected sealed override void Awake()
        {
            base.Awake();
            lightName = "聚光灯";
            lightType = LightType.Spot;
        }
    }
}
