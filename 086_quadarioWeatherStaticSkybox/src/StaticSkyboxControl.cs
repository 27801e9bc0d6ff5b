/*
 * Exposes a StaticSkyboxModule's settings as properties, mostly passing values straight through
 * and clamping a few numeric ones to fixed ranges. It also converts between the module and
 * StaticSkyboxData: GetData takes a snapshot of the module's state and UpdateData writes a data
 * object back into it. The non-generic IWeatherControl members forward to these typed methods, so
 * callers holding only the base interface get the same behaviour. GetData reads out effects and
 * reflection probe settings, but UpdateData does not write them.
 */
using System;
using System.Collections.Generic;
using quadario.Weather.Common;
using UnityEngine;
using UnityEngine.Rendering;
using UObject = UnityEngine.Object;
using LightType = UnityEngine.LightType;

namespace quadario.Weather.StaticSkybox
{
    public class StaticSkyboxControl : IWeatherControl<StaticSkyboxData>
    {
        private StaticSkyboxModule _module = null;

        public Type dataType
        {
            get { return typeof(StaticSkyboxData); }
        }

        /// <summary>
        /// The module is stored as given; every property and GetData dereference it, so a null
        /// module makes them throw, while UpdateData returns early.
        /// </summary>
        public StaticSkyboxControl(StaticSkyboxModule module)
        {
            _module = module;
        }

        public StaticSkyboxModule staticSkyboxModule
        {
            get { return _module; }
        }
        //外部设置天空盒
        public Cubemap Skybox
        {
            // Write-only: there is no getter, so the current cubemap cannot be read back through
            // the control.
            set
            {
                _module.Skybox = value;
            }
        }
        /// <summary>
        /// Same backing value as SkyboxPath; both names read and write the module's SkyboxPath.
        /// </summary>
        public string SkyboxId
        {
            get { return _module.SkyboxPath; }
            set { _module.SkyboxPath = value; }
        }
        public string SkyboxPath
        {
            get { return _module.SkyboxPath; }
            set { _module.SkyboxPath = value; }
        }
        public float Exposure
        {
            get { return _module.Exposure; }
            set
            {
                // Clamped to 0..8 before reaching the module, so 10 becomes 8 and -1 becomes 0.
                if (value > 8)
                    value = 8;
                else if (value < 0)
                    value = 0;
                _module.Exposure = value;
            }
        }

        public float Rotation
        {
            get { return _module.Rotation; }
            set
            {
                // Clamped to 0..359 degrees; 360 becomes 359 rather than wrapping to 0.
                if (value > 359)
                    value = 359;
                else if (value < 0)
                    value = 0;
                _module.Rotation = value;
            }
        }

        public Color TintColor
        {
            get { return _module.TintColor; }
            set { _module.TintColor = value; }
        }

        public List<StaicSkyboxLightData> Lights
        {
            get { return _module.Lights; }
            set { _module.Lights = value; }
        }

        public int AmbientSource
        {
            get { return _module.AmbientSource; }
            set
            {
                // Only 0, 1 or 2 reach the module; 5 is stored as 2.
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _module.AmbientSource = value;
            }
        }

        public float AmbientIntensity
        {
            get { return _module.AmbientIntensity; }
            set
            {
                // Same 0..8 clamp as Exposure.
                if (value > 8)
                    value = 8;
                else if (value < 0)
                    value = 0;
                _module.AmbientIntensity = value;
            }
        }

        public Color SkyColor
        {
            get { return _module.SkyColor; }
            set { _module.SkyColor = value; }
        }

        public Color EquatorColor
        {
            get { return _module.EquatorColor; }
            set { _module.EquatorColor = value; }
        }

        public Color GroundColor
        {
            get { return _module.GroundColor; }
            set { _module.GroundColor = value; }
        }

        public bool EnableFog
        {
            get { return _module.EnableFog; }
            set { _module.EnableFog = value; }
        }

        public Color FogColor
        {
            get { return _module.FogColor; }
            set { _module.FogColor = value; }
        }

        public int FogMode
        {
            get { return _module.FogMode; }
            set
            {
                // Limited to 0..2 like AmbientSource.
                if (value > 2)
                    value = 2;
                else if (value < 0)
                    value = 0;
                _module.FogMode = value;
            }
        }

        public float LinearFogStart
        {
            get { return _module.LinearFogStart; }
            set { _module.LinearFogStart = value; }
        }

        public float LinearFogEnd
        {
            get { return _module.LinearFogEnd; }
            set { _module.LinearFogEnd = value; }
        }

        public float FogDensity
        {
            get { return _module.FogDensity; }
            set { _module.FogDensity = value; }
        }

        public ReflectionProbeController RefectionProbeCtrl
        {
            get { return _module.RefectionProbeCtrl; }
        }

        public ReflectionProbeData ReflectionProbeData
        {
            get { return _module.ReflectionProbeData; }
        }

        public bool EnableReflect
        {
            get { return _module.EnableReflect; }
            set { _module.EnableReflect = value; }
        }

        public int ReflectMode
        {
            get { return _module.ReflectMode; }
            set { _module.ReflectMode = value; }
        }

        public int RefResolution
        {
            get { return _module.RefResolution; }
            set { _module.RefResolution = value; }
        }

        public List<StaticSkyEffectData> effects;
        public List<StaticSkyEffectData> Effects
        {
            get { return _module.EffectsData; }
        }

        public EffectCtrl effectCtrl
        {
            get { return _module.EffectsCtrl; }
        }



        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public StaticSkyboxData GetData()
        {
            // A new object is built on each call from the module's current values.
            var data = new StaticSkyboxData();
            data.name = _module.name;
            // hdr and skybox are both filled from SkyboxPath, so a saved file carries the same
            // path in both fields.
            data.hdr = _module.SkyboxPath;
            data.tintColor = _module.TintColor;
            // Exposure and rotation are read back as stored, already clamped if they were set
            // through this control.
            data.exposure = _module.Exposure ;
            data.rotation = _module.Rotation ;
            // Lights and effects are assigned as the module returns them, without building new
            // lists here.
            data.lights = _module.Lights;
            data.ambientSource = _module.AmbientSource;
            data.skybox = _module.SkyboxPath;
            data.ambientIntensity = _module.AmbientIntensity ;
            data.skyColor = _module.SkyColor ;
            data.equatorColor = _module.EquatorColor ;
            data.groundColor = _module.GroundColor ;
            data.enableFog = _module.EnableFog;
            data.fogColor = _module.FogColor ;
            data.fogMode = _module.FogMode ;
            data.fogDensity = _module.FogDensity ;
            data.linearFogStart = _module.LinearFogStart ;
            data.linearFogEnd = _module.LinearFogEnd ;
            data.enableRef = _module.EnableReflect;
            data.reflectMode = _module.ReflectMode ;
            data.effects = _module.EffectsData ;
            data.refResolution = _module.RefResolution ;
            data.refIntensity = _module.RefIntensity ;
            data.refBounces = _module.RefBounces ;
            data.version = _module.Version;
            // Probe settings are filled only when reflection is enabled.
            if (data.enableRef)
            {
                data.reflectionProbeData = _module.ReflectionProbeData;
            }
            return data;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="staticSkyboxData"></param>
        public void UpdateData(StaticSkyboxData staticSkyboxData)
        {
            // A null module or null data makes this a no-op.
            if(_module == null||staticSkyboxData ==null)
                return;
            _module.name = staticSkyboxData.name;
            // Only hdr is read for the path; the data's skybox field is not used here.
            _module.SkyboxPath = staticSkyboxData.hdr;
            _module.TintColor = staticSkyboxData.tintColor;
            // Values are written to the module directly, so the property clamps above do not
            // apply; an exposure of 10 in the data reaches the module unchanged.
            _module.Exposure = staticSkyboxData.exposure;
            _module.Rotation = staticSkyboxData.rotation;
            _module.Lights = staticSkyboxData.lights;
            _module.AmbientSource = staticSkyboxData.ambientSource;
            _module.AmbientIntensity = staticSkyboxData.ambientIntensity;
            _module.EquatorColor = staticSkyboxData.equatorColor;
            _module.GroundColor = staticSkyboxData.groundColor;
            _module.SkyColor = staticSkyboxData.skyColor;
            _module.EnableFog = staticSkyboxData.enableFog;
            _module.FogColor = staticSkyboxData.fogColor;
            _module.FogMode = staticSkyboxData.fogMode;
            _module.FogDensity = staticSkyboxData.fogDensity;
            _module.LinearFogStart = staticSkyboxData.linearFogStart;
            _module.LinearFogEnd = staticSkyboxData.linearFogEnd;
            // Only reflection's flag and simple settings are copied; StaticSkyboxResourceBuilder
            // applies the probe data and the effects list during loading.
            _module.EnableReflect = staticSkyboxData.enableRef;
            _module.ReflectMode = staticSkyboxData.reflectMode;
            _module.RefResolution = staticSkyboxData.refResolution;
            _module.RefIntensity = staticSkyboxData.refIntensity;
            _module.RefBounces = staticSkyboxData.refBounces;
        }

        /// <summary>
        /// Explicit implementation, so the untyped interface returns the same snapshot as the typed
        /// GetData.
        /// </summary>
        object IWeatherControl.GetData() {
            return GetData();
        }

        void IWeatherControl.UpdateData(object data) {
            // The as cast turns data of another type into null, which the typed UpdateData
            // ignores.
            UpdateData(data as StaticSkyboxData);
        }
    }

}
