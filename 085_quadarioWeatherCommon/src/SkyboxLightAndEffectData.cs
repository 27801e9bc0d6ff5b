using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace quadario.Weather.Common
{
    /// <summary>
    /// One extra light of a static sky (StaticSkyboxData.lights), as StaticSkyboxModule reads it from and
    /// builds it into the scene.
    /// </summary>
    [Serializable]
    public class StaicSkyboxLightData
    {
        public string name;
        public bool isEnable;
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;
        public LightType lightType;
        public float range;
        public float spotAngle;
        public Color color;
        public float intensity;
        public float bounceIntensity;
        public LightShadows shadowType;
        public float shadowStrength;
        public LightShadowResolution shadowResolution;
        public float shadowBias;
        public float shadowNormalBias;
        public float shadowNearPlane;
        public float cookieSize;
        public LightRenderMode renderMode;
        public int cullingMask;
    }

    /// <summary>
    /// One effect prefab of a static sky (StaticSkyboxData.effects): its resource id, its place and whether
    /// it follows the main camera.
    /// </summary>
    [Serializable]
    public class StaticSkyEffectData
    {
        public string guid;
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;
        public bool isBindCamera;
    }
}
