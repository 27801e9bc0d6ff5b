/*
 * A lazily created singleton that snapshots the scene's render environment (skybox material,
 * ambient and fog settings) and the enabled state of each directional light and reflection probe.
 * It switches those lights and probes off so another environment can take over, then later writes
 * everything back. The _load flag pairs the two calls: SaveDefaultData works only while no
 * snapshot is held and ReSetData only while one is, so repeated calls in the same direction are
 * ignored. The ambient and fog values are kept in a StaticSkyboxData used purely as a container.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using System;

namespace quadario.Weather.Common
{
    public class Collocation
    {

        public static Collocation Instance
        {
            get
            {
                // Created on first access; later accesses return the same instance.
                if (_instance == null)
                    _instance = new Collocation();
                return _instance;
            }
        }
        private static Collocation _instance;

        private Material _skybox = null;
        private StaticSkyboxData defaultSkyboxData;
        private Dictionary<Light, bool> _dicLight;
        private Dictionary<ReflectionProbe, bool> _dicProbe;
        private bool _load;
        /// <summary>
        /// 保存默认
        /// </summary>
        public void SaveDefaultData()
        {

            // A second save before a reset is ignored, so the stored defaults are not overwritten
            // by an already changed environment.
            if (_load) return;
            _load = true;

            _dicLight = new Dictionary<Light, bool>();
            _dicProbe = new Dictionary<ReflectionProbe, bool>();

            //天空盒
            _skybox = RenderSettings.skybox;

            //环境
            defaultSkyboxData = new StaticSkyboxData();
            // Enums are stored as ints to fit the container's fields and are cast back in
            // ReSetData.
            defaultSkyboxData.ambientSource = (int)RenderSettings.ambientMode;
            defaultSkyboxData.ambientIntensity = RenderSettings.ambientIntensity;
            defaultSkyboxData.skyColor = RenderSettings.ambientSkyColor;
            defaultSkyboxData.equatorColor = RenderSettings.ambientEquatorColor;
            defaultSkyboxData.groundColor = RenderSettings.ambientGroundColor;

            //雾效
            defaultSkyboxData.enableFog = RenderSettings.fog;
            defaultSkyboxData.fogColor = RenderSettings.fogColor;
            defaultSkyboxData.fogMode = (int)RenderSettings.fogMode;
            defaultSkyboxData.fogDensity = RenderSettings.fogDensity;

            //记录场景中已经激活的平行光
            _dicLight = new Dictionary<Light, bool>();
            Light[] lightArr = UnityEngine.Object.FindObjectsOfType<Light>();
            for (int i = 0; i < lightArr.Length; i++)
            {
                if (lightArr[i].type == LightType.Directional)
                {
                    // The prior enabled flag is stored, so a light that was already off stays off
                    // after the reset.
                    _dicLight.Add(lightArr[i], lightArr[i].enabled);
                    lightArr[i].enabled = false;
                }
            }

            //记录场景中已经开启的反射探针
            _dicProbe = new Dictionary<ReflectionProbe, bool>();
            // Unlike lights, every probe is recorded and disabled, whatever its type.
            ReflectionProbe[] probeArr = UnityEngine.Object.FindObjectsOfType<ReflectionProbe>();
            for (int i = 0; i < probeArr.Length; i++)
            {
                _dicProbe.Add(probeArr[i], probeArr[i].enabled);
                probeArr[i].enabled = false;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void ReSetData()
        {
            if (!_load) return;
            _load = false;
            RenderSettings.skybox = _skybox;
            RenderSettings.ambientMode = (AmbientMode)defaultSkyboxData.ambientSource;
            RenderSettings.ambientIntensity = defaultSkyboxData.ambientIntensity;
            RenderSettings.ambientSkyColor = defaultSkyboxData.skyColor;
            RenderSettings.ambientEquatorColor = defaultSkyboxData.equatorColor;
            RenderSettings.ambientGroundColor = defaultSkyboxData.groundColor;
            RenderSettings.fog = defaultSkyboxData.enableFog;
            RenderSettings.fogColor = defaultSkyboxData.fogColor;
            RenderSettings.fogMode = (FogMode)defaultSkyboxData.fogMode;
            RenderSettings.fogDensity = defaultSkyboxData.fogDensity;

            if (_dicLight.Count > 0)
            {
                foreach (var item in _dicLight)
                {
                    // Unity's == reports destroyed objects as null, so lights removed since the
                    // snapshot are skipped rather than touched.
                    if (item.Key != null) item.Key.enabled = item.Value;
                }
            }
            if (_dicProbe.Count > 0)
            {
                foreach (var item in _dicProbe)
                {
                    if (item.Key != null) item.Key.enabled = item.Value;
                }
            }
        }
    }
    //反射探针信息
    [Serializable]
    public class ReflectionProbeData
    {
        public Color backgroundColor;
        public float blendDistance;
        public bool boxProjection;
        public Vector3 center;
        public ReflectionProbeClearFlags clearFlags;
        public int cullingMask;
        /// <summary>
        /// ResolveDepend in StaticSkyboxData collects this value as a dependency when it is
        /// non-empty.
        /// </summary>
        public string customCubmapGuid;
        public float farClipPlane;
        public bool hdr;
        public int importance;
        public float intensity;
        public ReflectionProbeMode mode;
        public float nearClipPlane;
        public ReflectionProbeRefreshMode refreshMode;
        public int resolution;
        public float shadowDistance;
        public Vector3 size;
        public ReflectionProbeTimeSlicingMode timeSlicingMode;
    }
}
