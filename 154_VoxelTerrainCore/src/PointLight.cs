/*
 * Point-light component that runs BaseLight's Awake first, then sets its display name and the
 * Point type.
 */
using Game.Data;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class PointLight : BaseLight
    {
        protected sealed override void Awake()
        {
            base.Awake();
            lightName = "点光源";
            lightType = LightType.Point;
        }
    }
}
