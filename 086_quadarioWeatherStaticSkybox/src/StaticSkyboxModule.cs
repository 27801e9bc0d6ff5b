/*
 * Drives the scene's skybox, ambient light, fog, reflections and lights from one component. Most
 * setters store the value in a private field and push it into a shared skybox material or into
 * Unity's RenderSettings. LateUpdate then re-sends the skybox, ambient and fog values every frame.
 * The material is static and built on the first Skybox assignment, so every instance shares it,
 * and material values set before then reach the shader on the first LateUpdate after it exists.
 * Skybox textures arrive through the injected _loadMethod, and scene lights are captured or
 * rebuilt through Lights. UnloadAsset destroys the lights this module built, the probe's
 * GameObject and every StaticSkyEffect object.
 */
using quadario.Weather.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace quadario.Weather.StaticSkybox
{
    public class StaticSkyboxModule : MonoBehaviour
    {
        /// <summary>
        /// 加载接口，需要传入加载方法
        /// </summary>
        internal Action<ResType, string, Action<AsyncResult<object>>> _loadMethod = null;
        /// <summary>
        /// Static, so one material is shared by every StaticSkyboxModule instance. It stays null
        /// until the Skybox setter first runs, and until then Exposure, Rotation and TintColor only
        /// store their values.
        /// </summary>
        static Material skyboxMaterial;
        /// <summary>
        /// 设置天空盒Cubemap
        /// </summary>
        public Cubemap Skybox
        {
            set
            {
                // The material is built on first assignment. If the Skybox/Cubemap shader cannot
                // be found the setter throws, and neither the texture nor RenderSettings.skybox
                // changes.
                if (skyboxMaterial == null)
                {
                    Shader shader = Shader.Find("Skybox/Cubemap");
                    if (shader)
                    {
                        skyboxMaterial = new Material(shader);
                    }
                    else
                    {
                        throw new Exception("“Skybox/Cubemap”加载失败");
                    }
                }
                // The texture is set before the material becomes the scene skybox. A null value
                // clears _Tex but still assigns the material.
                skyboxMaterial.SetTexture("_Tex", value);
                Debug.Log("天空设置为" + skyboxMaterial + "|"+value);
                RenderSettings.skybox = skyboxMaterial;
            }
        }
        ReflectionProbeController _refProbeCtrl;
        public ReflectionProbeController RefectionProbeCtrl
        {
            get
            {
                // Created on first read, so any access through this property constructs a
                // controller if none exists. That includes ReflectionProbeData, EnableReflect,
                // ReflectMode and UnloadAsset.
                if (_refProbeCtrl == null)
                {
                    _refProbeCtrl = new ReflectionProbeController();
                }
                return _refProbeCtrl;
            }
        }
        public ReflectionProbeData ReflectionProbeData
        {
            // Reads through RefectionProbeCtrl, which creates the controller if it does not exist yet.
            get { return RefectionProbeCtrl.Data; }
        }

        /// <summary>
        /// Lights created by the Lights setter. The module owns these and destroys them on the next
        /// Lights assignment or in UnloadAsset.
        /// </summary>
        List<Light> usedPools = new List<Light>();
        /// <summary>
        /// Shared by OnlySkyboxPath, SkyboxPath and SkyboxLocalPath. Only the SkyboxLocalPath
        /// setter starts a load; the other two just store the path.
        /// </summary>
        string skyboxPath;
        /// <summary>
        /// 仅赋值skyboxPath
        /// </summary>
        public string OnlySkyboxPath { set { skyboxPath = value; } }

        /// <summary>
        /// 天空盒路径
        /// </summary>
        public string SkyboxPath
        {
            get { return skyboxPath; }
            set
            {
                skyboxPath = value;
            }
        }
        /// <summary>
        /// 天空盒路径-本地加载
        /// </summary>
        public string SkyboxLocalPath
        {
            get { return skyboxPath; }
            set
            {
                skyboxPath = value;
                // A null or empty path is stored, but no load is requested, so the current skybox
                // stays.
                if (string.IsNullOrEmpty(skyboxPath))
                    return;

                // Loads asynchronously through _loadMethod, and if no loader has been injected the
                // null-conditional call does nothing. On failure the error is logged and the
                // current skybox is kept. On success the result goes through the Skybox setter,
                // where an object that is not a Cubemap arrives as null.
                _loadMethod?.Invoke(ResType.Cubemap, skyboxPath, delegate (AsyncResult<object> data)
                {
                    if (!data.IsSuccess)
                    {
                        Debug.LogError(skyboxPath + "加载失败！");
                        return;
                    }
                    Skybox = data.Object as Cubemap;
                });
            }
        }

        float exposure;
        /// <summary>
        /// 曝光度
        /// </summary>
        public float Exposure
        {
            get { return exposure; }
            set
            {
                exposure = value;
                // Before the material exists only the field changes. LateUpdate re-runs this
                // setter every frame, so the stored value reaches _Exposure once Skybox has been
                // set.
                if (skyboxMaterial == null)
                    return;
                skyboxMaterial.SetFloat("_Exposure", value);
            }
        }
        float rotation;
        /// <summary>
        /// 旋转角度
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                // Same deferral as Exposure: the stored angle reaches _Rotation on the first
                // LateUpdate after the material is created.
                if (skyboxMaterial == null)
                    return;
                skyboxMaterial.SetFloat("_Rotation", value);
            }
        }
        Color tintColor;
        /// <summary>
        /// 颜色蒙版
        /// </summary>
        public Color TintColor
        {
            get { return tintColor; }
            set
            {
                tintColor = value;
                // Same deferral as Exposure: the stored colour reaches _Tint once the material
                // exists.
                if (skyboxMaterial == null)
                {
                    return;
                }
                skyboxMaterial.SetColor("_Tint", value);
            }
        }

        /// <summary>
        /// 环境光源
        /// </summary>
        public List<StaicSkyboxLightData> Lights
        {
            get
            {
                List<StaicSkyboxLightData> lightsData = new List<StaicSkyboxLightData>();
                // Captures every Light in the scene, not only those this module created, but skips
                // any whose GameObject has activeSelf false. A light whose component is disabled
                // is still captured, with isEnable recording that flag.
                Light[] lights = FindObjectsOfType<Light>();
                for (int i = 0, length = lights.Length; i < length; i++)
                {
                    if (lights[i].gameObject.activeSelf)
                    {
                        StaicSkyboxLightData lightData = new StaicSkyboxLightData();
                        lightData.isEnable = lights[i].enabled;
                        lightData.name = lights[i].name;
                        // Position is taken in world space, but rotation and scale are local. The
                        // setter applies them to parentless objects, where local and world values
                        // coincide.
                        lightData.position = lights[i].transform.position;
                        lightData.rotation = lights[i].transform.localEulerAngles;
                        lightData.scale = lights[i].transform.localScale;
                        lightData.lightType = lights[i].type;
                        lightData.range = lights[i].range;
                        lightData.spotAngle = lights[i].spotAngle;
                        lightData.color = lights[i].color;
                        lightData.intensity = lights[i].intensity;
                        lightData.bounceIntensity = lights[i].bounceIntensity;
                        lightData.shadowType = lights[i].shadows;
                        lightData.shadowStrength = lights[i].shadowStrength;
                        lightData.shadowResolution = lights[i].shadowResolution;
                        lightData.shadowBias = lights[i].shadowBias;
                        lightData.shadowNormalBias = lights[i].shadowNormalBias;
                        lightData.shadowNearPlane = lights[i].shadowNearPlane;
                        lightData.cookieSize = lights[i].cookieSize;
                        lightData.renderMode = lights[i].renderMode;
                        lightData.cullingMask = lights[i].cullingMask;

                        lightsData.Add(lightData);
                    }
                }
                return lightsData;
            }
            set
            {
                // Destroys only the lights this module created earlier, never other scene lights.
                // Unity defers Destroy to the end of the frame, so the old and new lights coexist
                // until then.
                for (int i = 0; i < usedPools.Count; i++)
                {
                    if (usedPools[i])
                        Destroy(usedPools[i].gameObject);
                }
                usedPools.Clear();
                // Creates one new parentless GameObject per entry, named from its data, so
                // duplicate entries yield duplicate lights. A null list throws here, after the old
                // lights have already been queued for destruction and the pool cleared.
                for (int i = 0, length = value.Count; i < length; i++)
                {
                    Light light = new GameObject(value[i].name).AddComponent<Light>();
                    light.enabled = value[i].isEnable;
                    light.transform.position = value[i].position;
                    light.transform.localEulerAngles = value[i].rotation;
                    light.transform.localScale = value[i].scale;
                    light.type = value[i].lightType;
                    light.range = value[i].range;
                    light.spotAngle = value[i].spotAngle;
                    light.color = value[i].color;
                    light.intensity = value[i].intensity;
                    light.bounceIntensity = value[i].bounceIntensity;
                    light.shadows = value[i].shadowType;
                    light.shadowStrength = value[i].shadowStrength;
                    light.shadowResolution = value[i].shadowResolution;
                    light.shadowBias = value[i].shadowBias;
                    light.shadowNormalBias = value[i].shadowNormalBias;
                    light.shadowNearPlane = value[i].shadowNearPlane;
                    light.cookieSize = value[i].cookieSize;
                    light.renderMode = value[i].renderMode;
                    light.cullingMask = value[i].cullingMask;

                    usedPools.Add(light);
                }
            }
        }
        int ambientSource;
        /// <summary>
        /// 环境光源
        /// </summary>
        public int AmbientSource
        {
            get { return ambientSource; }
            set
            {
                ambientSource = value;
                // Maps 0 to Skybox, 1 to Trilight and 2 to Flat, and any other number to Skybox.
                // The raw value stays in the field, so setting 5 reads back as 5 while Skybox mode
                // is applied.
                switch (value)
                {
                    case 0:
                        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
                        break;
                    case 1:
                        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
                        break;
                    case 2:
                        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                        break;
                    default:
                        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
                        break;
                }
            }
        }
        /// <summary>
        /// 环境光强度
        /// </summary>
        float ambientIntensity;
        /// <summary>
        /// 环境光强度
        /// </summary>
        public float AmbientIntensity
        {
            get { return ambientIntensity; }
            set
            {
                ambientIntensity = value;
                RenderSettings.ambientIntensity = ambientIntensity;
            }
        }
        Color skyColor;
        /// <summary>
        /// 天空颜色
        /// </summary>
        public Color SkyColor
        {
            get { return skyColor; }
            set
            {
                skyColor = value;
                // Reads back through the property, which returns the field that was just assigned.
                RenderSettings.ambientLight = SkyColor;
            }
        }
        Color equatorColor;
        /// <summary>
        /// 赤道颜色
        /// </summary>
        public Color EquatorColor
        {
            get { return equatorColor; }
            set
            {
                equatorColor = value;
                RenderSettings.ambientEquatorColor = equatorColor;
            }
        }
        Color groundColor;
        /// <summary>
        /// 地面
        /// </summary>
        public Color GroundColor
        {
            get { return groundColor; }
            set
            {
                groundColor = value;
                RenderSettings.ambientGroundColor = groundColor;
            }
        }
        /// <summary>
        /// 反射分辨率
        /// </summary>
        public int RefResolution
        {
            // RefResolution, RefIntensity and RefBounces keep no field and read straight from
            // RenderSettings. They therefore report changes made elsewhere and are not re-applied
            // by LateUpdate.
            get { return RenderSettings.defaultReflectionResolution; }
            set
            {
                RenderSettings.defaultReflectionResolution = value;
            }
        }
        /// <summary>
        /// 反射强度
        /// </summary>
        public float RefIntensity
        {
            get { return RenderSettings.reflectionIntensity; }
            set
            {
                RenderSettings.reflectionIntensity = value;
            }
        }
        /// <summary>
        /// 反射反弹次数
        /// </summary>
        public int RefBounces
        {
            get { return RenderSettings.reflectionBounces; }
            set
            {
                RenderSettings.reflectionBounces = value;
            }
        }
        bool enableFog = false;
        /// <summary>
        /// 使用雾化
        /// </summary>
        public bool EnableFog
        {
            get { return enableFog; }
            set
            {
                enableFog = value;
                RenderSettings.fog = enableFog;
            }
        }
        Color fogColor;
        /// <summary>
        /// 雾化颜色
        /// </summary>
        public Color FogColor
        {
            get { return fogColor; }
            set
            {
                fogColor = value;
                RenderSettings.fogColor = fogColor;
            }
        }
        int fogMode;
        /// <summary>
        /// 雾化模式
        /// </summary>
        public int FogMode
        {
            get { return fogMode; }
            set
            {
                fogMode = value;
                // Maps 0 to Linear, 1 to Exponential and 2 to ExponentialSquared, and any other
                // number to Linear. Unity uses LinearFogStart and LinearFogEnd only in Linear
                // mode, and FogDensity only in the exponential modes.
                switch (value)
                {
                    case 0:
                        RenderSettings.fogMode = UnityEngine.FogMode.Linear;
                        break;
                    case 1:
                        RenderSettings.fogMode = UnityEngine.FogMode.Exponential;
                        break;
                    case 2:
                        RenderSettings.fogMode = UnityEngine.FogMode.ExponentialSquared;
                        break;
                    default:
                        RenderSettings.fogMode = UnityEngine.FogMode.Linear;
                        break;
                }
            }
        }
        float linearFogStart;
        /// <summary>
        /// 雾化起始位置
        /// </summary>
        public float LinearFogStart
        {
            get { return linearFogStart; }
            set
            {
                linearFogStart = value;
                RenderSettings.fogStartDistance = linearFogStart;
            }
        }
        float linearFogEnd;
        /// <summary>
        /// 雾化结束位置
        /// </summary>
        public float LinearFogEnd
        {
            get { return linearFogEnd; }
            set
            {
                linearFogEnd = value;
                RenderSettings.fogEndDistance = linearFogEnd;
            }
        }
        float fogDensity;
        /// <summary>
        /// 雾化密度
        /// </summary>
        public float FogDensity
        {
            get { return fogDensity; }
            set
            {
                fogDensity = value;
                RenderSettings.fogDensity = fogDensity;
            }
        }

        bool enableReflect;
        public bool EnableReflect
        {
            get { return enableReflect; }
            set
            {
                enableReflect = value;
                // Reaches the probe through RefectionProbeCtrl, creating the controller if needed.
                // True switches default reflections to Custom and false switches them back to the
                // skybox. LateUpdate does not re-apply this value.
                RefectionProbeCtrl.Probe.enabled = value;
                if (value)
                {
                    RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
                }
                else
                {
                    RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
                }
            }
        }

        int reflectMode;
        public int ReflectMode
        {
            get { return reflectMode; }
            set
            {
                reflectMode = value;

                // 0 selects a Custom probe and any other value a Realtime one. The raw number is
                // kept in the field.
                if (value == 0)
                {
                    RefectionProbeCtrl.Probe.mode = UnityEngine.Rendering.ReflectionProbeMode.Custom;
                }
                else
                {
                    RefectionProbeCtrl.Probe.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
                }
            }
        }

        EffectCtrl _effectsCtrl;
        public EffectCtrl EffectsCtrl
        {
            get
            {
                // Built on first access, and EffectsData reads through here, so reading
                // EffectsData creates the controller.
                if (_effectsCtrl == null)
                {
                    _effectsCtrl = new EffectCtrl();
                }
                return _effectsCtrl;
            }
        }

        public List<StaticSkyEffectData> EffectsData
        {
            get { return EffectsCtrl.GetData(); }
        }

        /// <summary>
        /// 版本号：X.X.X
        /// </summary>
        public string Version { get { return Format.VersionStr; } }

        /// <summary>
        /// Runs every frame after Update and re-sends the stored skybox, ambient and fog values.
        /// This overrides changes other code made to those fields that frame and flushes values set
        /// before the material existed. Lights, reflection settings and the skybox texture are not
        /// touched here.
        /// </summary>
        void LateUpdate()
        {
            Exposure = this.exposure;
            Rotation = this.rotation;
            TintColor = this.tintColor;

            SkyColor = this.skyColor;
            AmbientSource = this.ambientSource;
            AmbientIntensity = this.ambientIntensity;
            EquatorColor = this.equatorColor;
            GroundColor = this.groundColor;

            EnableFog = this.enableFog;
            FogColor = this.fogColor;
            FogMode = this.fogMode;
            LinearFogStart = this.linearFogStart;
            LinearFogEnd = this.linearFogEnd;
            FogDensity = this.fogDensity;
        }

        /// <summary>
        /// 卸载资源
        /// </summary>
        public void UnloadAsset()
        {
            // Destroys the module's own lights, the probe's GameObject and every StaticSkyEffect
            // object. The shared skybox material and the RenderSettings values are left as they
            // are.
            for (int i = 0, length = usedPools.Count; i < length; i++)
            {
                if (usedPools[i])
                    Destroy(usedPools[i].gameObject);
            }
            // This property access builds a controller if none exists. The Unity null check skips
            // a probe that is null or already destroyed.
            if (RefectionProbeCtrl.Probe)
                Destroy(RefectionProbeCtrl.Probe.gameObject);
            ClearEffect();
            usedPools.Clear();
        }
        public void ClearEffect()
        {
            // Finds StaticSkyEffect components scene-wide, not only those tied to this module, and
            // destroys each one's whole GameObject. The Unity null check skips entries already
            // destroyed.
            StaticSkyEffect[] effects = FindObjectsOfType<StaticSkyEffect>();
            foreach (StaticSkyEffect item in effects)
            {
                if (item) Destroy(item.gameObject);
            }
        }
    }
}
