/*
 * Builds and tears down a Tenkoku sky for the weather system from a resource id. Open loads a JSON
 * text asset for that id and parses it into WeatherSystemResourceData. It then destroys the
 * previous sky and asks the lazily created TenkokuResourceBuilder for the listed assets. Next it
 * instantiates the sky prefab, attaches and wires the Tenkoku components in CombieGameObject, and
 * hands a WeatherSystemControl to the caller through LoadFinish. loadPhaseTime, _tenkokuObj,
 * _currentControl and _load are shared by Open, its asynchronous callbacks, OnClose and
 * UnloadAsset. When the sky object is alive and its control reports the same resource GUID, Open
 * skips loading and reuses it.
 */
using quadario.Weather.Common;
using System;
using UnityEngine;

namespace quadario.Weather.Tenkoku
{
    /// <summary>
    /// Open returns nothing; every outcome reaches the caller through the loadFinishCallback passed
    /// to it, either as success carrying a control or as failure carrying a message.
    /// </summary>
    public class TenkokuBuilder : WeatherBuilder
    {
        /// <summary>
        /// Runs once, before the type is first used, and constructs one instance that this file
        /// keeps no reference to.
        /// </summary>
        static TenkokuBuilder()
        {
            new TenkokuBuilder();
        }

        /// <summary>
        /// Created on the first read of TenkokuResourceResourceBuilder and then kept across Open
        /// calls for the builder's lifetime.
        /// </summary>
        private TenkokuResourceBuilder _tenkokuResourceBuilder;

        /// <summary>
        /// Lazy accessor: the first read creates the resource builder with the inherited
        /// assetManager, and later reads return that same instance.
        /// </summary>
        private TenkokuResourceBuilder TenkokuResourceResourceBuilder
        {
            get
            {
                if (_tenkokuResourceBuilder == null)
                {
                    _tenkokuResourceBuilder = new TenkokuResourceBuilder(assetManager);
                }
                return _tenkokuResourceBuilder;
            }
        }
        /// <summary>
        /// Set only in LoadFinish on success and cleared in UnloadAsset; Open compares its
        /// resourceGUID with the requested id to decide whether to reuse the live sky.
        /// </summary>
        private WeatherSystemControl _currentControl;
        public WeatherSystemControl currentControl => _currentControl;

        /// <summary>
        /// Assigned as soon as the JSON parses and before the asset load, so it already holds the
        /// new data even if the asset stage then fails.
        /// </summary>
        public WeatherSystemResourceData currentResourceData
        {
            get;
            private set;
        }
        /// <summary>
        /// 这个是天气系统环境，不是一个对象
        /// </summary>
        private GameObject _tenkokuObj;

        /// <summary>
        /// True once LoadFinish has handed out a control; OnClose tests it to decide whether any
        /// teardown is needed, then clears it.
        /// </summary>
        private bool _load;

        /// <summary>
        /// Results come back through loadFinishCallback, synchronously on the reuse path or later
        /// from the two nested asset callbacks; each failure branch invokes it once with a message
        /// and stops.
        /// </summary>
        public override void Open(string resId, Action<AsyncResult<IWeatherControl>> loadFinishCallback,
            Action<float> progressCallback = null)
        {
            OnOpen();
            // Stamps this open with the current time, the reuse path included, so a load from an
            // earlier Open still pending fails. Each callback compares the stamp with
            // loadPhaseTime, so a later Open (new stamp) or OnClose (stamp set to 0) turns this
            // load into a failure instead of building over the newer state.
            var tmpPhaseTime = loadPhaseTime = Time.time;
            // Reuse needs both the sky object and a control. After UnloadAsset the object compares
            // equal to null under Unity's overloaded comparison and _currentControl is null, so a
            // fresh load follows.
            if (_tenkokuObj != null && currentControl != null)
            {
                if (currentControl.GetData().resourceGUID == resId)
                {
                    Debug.Log("复用当前模板");
                    // LoadFinish builds a new WeatherSystemControl over the module already on the
                    // live object; no assets are reloaded and progressCallback is never called on
                    // this path.
                    LoadFinish(loadFinishCallback,resId);
                    return;
                }
            }
            // First stage: fetch the configuration text for resId. The second stage, inside this
            // callback, fetches the assets that the text lists.
            assetManager.Load(ResType.TextSource, resId,
                result =>
                {
                    // The only progress report in this method is 0, sent once the text stage
                    // answers and before the stamp check, so even a cancelled load reports it.
                    progressCallback?.Invoke(0);
                    //加载过程已被另一个加载取消
                    if (loadPhaseTime != tmpPhaseTime)
                    {
                        loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed("加载过程被另一个加载取消/中途被关闭"));
                        return;
                    }
                    //json资源下载失败，取消加载过程
                    if (!result.IsSuccess)
                    {
                        Debug.LogWarning("配置文件" + resId + "下载失败");
                        loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed("配置文件" + resId + "下载失败"));
                        return;
                    }
                    //通过json资源，得到运行时数据和资源动态下载配置

                    var resourceSetData = WeatherSystemResourceData.LoadByJson(result.Object as string);

                    //根据资源配置加载资源
                    currentResourceData = resourceSetData;

                    //干掉当前已加载的资源
                    UnloadAsset();

                    // Second stage. The previous sky has already been destroyed by now, so if this
                    // stage reports failure no sky object remains and currentControl is null,
                    // while currentResourceData already points at the new data.
                    TenkokuResourceResourceBuilder.LoadResource(resourceSetData,
                        (resResult) =>
                        {
                            //加载过程已被另一个加载取消
                            if (loadPhaseTime != tmpPhaseTime)
                            {
                                loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed("加载过程被另一个加载取消/中途被关闭"));
                                return;
                            }

                            //加载资源中出现一个下载失败的资源，取消加载过程
                            if (!resResult.IsSuccess)
                            {
                                Debug.LogWarning("不能加载到全部资源：" + resResult.ErrorMsg);
                                loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed("不能加载到全部资源：" + resResult.ErrorMsg));
                                return;
                            }
                        
                            // UnloadAsset ran just before this stage, and DestroyImmediate makes
                            // the old object read as null, so a new instance of the loaded prefab
                            // is normally created here.
                            if (_tenkokuObj == null)
                            {
                                _tenkokuObj = GameObject.Instantiate(resResult.Object.tenkoku);
                            }
                            // Components are attached and wired before LoadFinish looks for the
                            // TenkokuModule on the new object.
                            CombieGameObject(resResult.Object);
                            LoadFinish(loadFinishCallback,resId);
                        });
                });
        }

        /// <summary>
        /// Public entry point for teardown; all the work happens in OnClose.
        /// </summary>
        public override void Close()
        {
            OnClose();
        }

        /// <summary>
        /// Teardown runs only after a successful load. base.OnClose resets loadPhaseTime to 0,
        /// which makes any callback still pending fail its stamp check.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            if (!_load)
            {
                return;
            }
            // Removes the Tenkoku effect components from the main camera and destroys the sky
            // object.
            UnloadAsset();
            _load = false;
            Collocation.Instance.ReSetData();
        }
        
       
        /// <summary>
        /// 创建TenkokuModule对象
        /// </summary>
        /// <param name="resCache"></param>
        private void CombieGameObject(Resource resCache)
        {
            if (_tenkokuObj != null)
            {
                // Deactivated first so that Awake and OnEnable of the components added below do
                // not run until every field is assigned; the SetActive(true) at the end triggers
                // them with all references in place.
                _tenkokuObj.SetActive(false);

                //资源依赖与脚本依赖的结合
                var calc = _tenkokuObj.AddComponent<global::Tenkoku.Core.TenkokuCalculations>();
                var module = _tenkokuObj.AddComponent<global::Tenkoku.Core.TenkokuModule>();
                // The same six audio clips are assigned here and again to the TenkokuGlobalSound
                // on AMBIENT_SOUNDS below.
                module.audioWind = resCache.windAmbient;
                module.audioTurb1 = resCache.windHigh;
                module.audioTurb2 = resCache.windLow;
                module.audioRain = resCache.rain;
                module.audioAmbDay = resCache.dayAmbient;
                module.audioAmbNight = resCache.nightAmbient;
                module.colorRamp = resCache.masterRamp;
                module.flareObject = resCache.flare;
                module.galaxyTex = resCache.starMap;

                // ObjectBind looks up children of the sky root by name; each GetGameObject or
                // GetComponent below takes the name of a child inside the prefab.
                ObjectBind objectBind = new ObjectBind(module.transform);

                var sound = objectBind.GetGameObject("AMBIENT_SOUNDS").AddComponent<global::Tenkoku.Core.TenkokuGlobalSound>();
                sound.audioWind = resCache.windAmbient;
                sound.audioTurb1 = resCache.windHigh;
                sound.audioTurb2 = resCache.windLow;
                sound.audioRain = resCache.rain;
                sound.audioAmbDay = resCache.dayAmbient;
                sound.audioAmbNight = resCache.nightAmbient;

                var lightning = objectBind.GetGameObject("fxLightning").AddComponent<global::Tenkoku.Core.TenkokuLightningFX>();
                // Five empty slots; this method assigns no thunder objects to them.
                lightning.thunderObjects = new GameObject[5];
                lightning.audioThunderNear = resCache.thunderClose;
                lightning.audioThunderDist = resCache.thunderDistant;
                lightning.audioThunderMed = resCache.thunderMedium;

                // Seven planet handlers follow with the same fields. Only the name, colour, size
                // and planetReset differ between them, and uranus is the one set to false.
                var planet_saturn = objectBind.GetGameObject("planetSaturn").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_saturn.planetReset = true;
                planet_saturn.planetName = "saturn";
                planet_saturn.planetVis = 0.32f;
                planet_saturn.planetColor = new Color32(254, 184, 0, 71);
                planet_saturn.planetSize = 0.3f;
                planet_saturn.planetOffset = Vector3.zero;

                var planet_venus = objectBind.GetGameObject("planetVenus").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_venus.planetReset = true;
                planet_venus.planetName = "venus";
                planet_venus.planetVis = 0.32f;
                planet_venus.planetColor = new Color32(82, 197, 255, 254);
                planet_venus.planetSize = 0.35f;
                planet_venus.planetOffset = Vector3.zero;

                var planet_mercury = objectBind.GetGameObject("planetMercury").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_mercury.planetReset = true;
                planet_mercury.planetName = "mecury";
                planet_mercury.planetVis = 0.32f;
                planet_mercury.planetColor = new Color32(254, 67, 36, 58);
                planet_mercury.planetSize = 0.2f;
                planet_mercury.planetOffset = Vector3.zero;

                var planet_uranus = objectBind.GetGameObject("planetUranus").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_uranus.planetReset = false;
                planet_uranus.planetName = "uranus";
                planet_uranus.planetVis = 0.32f;
                planet_uranus.planetColor = new Color32(12, 146, 173, 62);
                planet_uranus.planetSize = 0.2f;
                planet_uranus.planetOffset = Vector3.zero;

                var planet_jupiter = objectBind.GetGameObject("planetJupiter").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_jupiter.planetReset = true;
                planet_jupiter.planetName = "jupiter";
                planet_jupiter.planetVis = 0.32f;
                planet_jupiter.planetColor = new Color32(254, 156, 82, 197);
                planet_jupiter.planetSize = 0.25f;
                planet_jupiter.planetOffset = Vector3.zero;

                var planet_neptune = objectBind.GetGameObject("planetNeptune").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_neptune.planetReset = true;
                planet_neptune.planetName = "neptune";
                planet_neptune.planetVis = 0.32f;
                planet_neptune.planetColor = new Color32(0, 44, 254, 30);
                planet_neptune.planetSize = 0.18f;
                planet_neptune.planetOffset = Vector3.zero;


                var planet_mars = objectBind.GetGameObject("planetMars").AddComponent<global::Tenkoku.Core.ParticlePlanetHandler>();
                planet_mars.planetReset = true;
                planet_mars.planetName = "mars";
                planet_mars.planetVis = 0.32f;
                planet_mars.planetColor = new Color32(254, 53, 24, 143);
                planet_mars.planetSize = 0.24f;
                planet_mars.planetOffset = Vector3.zero;

                //星空
                var star = objectBind.GetGameObject("StarRenderSystem").AddComponent<global::Tenkoku.Core.ParticleStarfieldHandler>();
                star.starReset = true;
                star.numParticles = 9110;
                star.baseSize = 2;
                star.setSize = 12.5f;
                star.constellationSize = 1;
                star.starBrightness = new Color32(196, 232, 254, 255);
                star.offset = Vector3.zero;
                star.starDistance = 5000;
                star.fileData = resCache.starData;

                //雾面片
                var blur = objectBind.GetGameObject("Tenkoku_SkyFog").AddComponent<global::Tenkoku.Effects.TenkokuSkyBlur>();
                blur.downSample = 2;
                blur.blurSpread = 1f;
                blur.blurShader = resCache.blur;
                // A new Material is built from the loaded blur shader on every build, so the
                // shader must be present in the resources before this line runs.
                blur.material = new Material(blur.blurShader);

                // Tenkoku_Sky gets the skybox tool type and Tenkoku_SkyFog the sky type. Each tool
                // reads the render texture already set on its own camera in the prefab, as a
                // shared reference.
                var skyCameraTools = objectBind.GetGameObject("Tenkoku_Sky").AddComponent<global::Tenkoku.Core.TenkokuCameraTools>();
                var render = objectBind.GetGameObject("Tenkoku_Sky").GetComponent<Camera>().targetTexture;//直接引用
                skyCameraTools.renderTexDiff = render;
                skyCameraTools.cameraType = global::Tenkoku.Core.TenkokuCameraTools.tenCamToolType.skybox;

                var skyFogCameraTools = objectBind.GetGameObject("Tenkoku_SkyFog").AddComponent<global::Tenkoku.Core.TenkokuCameraTools>();
                var skyFogRender = objectBind.GetGameObject("Tenkoku_SkyFog").GetComponent<Camera>().targetTexture;//直接引用
                skyFogCameraTools.renderTexDiff = skyFogRender;
                skyFogCameraTools.cameraType = global::Tenkoku.Core.TenkokuCameraTools.tenCamToolType.sky;

                // The name table is cleared and rebuilt from the same root before the TenkokuLib
                // lookups, so those lookups run against a table built after the components above
                // were added.
                objectBind.dic.Clear();
                objectBind.InitPrefabUI(module.transform);

                // TenkokuLib collects references to the prefab's children. Several children are
                // read for more than one component type, for example a Transform plus a Light or a
                // renderer.
                var lib = objectBind.GetGameObject("Tenkoku_Library").AddComponent<global::Tenkoku.Core.TenkokuLib>();

                lib.skyMaterialElek = resCache.skyboxElek;
                lib.skyMaterialLegacy = resCache.skyboxLegacy;
                lib.tenkokuWindObject = objectBind.GetComponent<WindZone>("Tenkoku_WindZone");
                lib.tenkokuWindTrans = objectBind.GetComponent<Transform>("Tenkoku_WindZone");
                lib.tenkokuReflectionObject = objectBind.GetComponent<ReflectionProbe>("Tenkoku_ReflectionProbe");
                lib.worldlightObject = objectBind.GetComponent<Transform>("LIGHT_World");
                lib.sunlightObject = objectBind.GetComponent<Transform>("LIGHT_Sun");
                lib.sunSphereObject = objectBind.GetComponent<Transform>("SkySphereSun");
                lib.sunObject = objectBind.GetComponent<Transform>("Sun");
                lib.eclipseObject = objectBind.GetComponent<Transform>("sun_solareclipsefx");
                lib.moonSphereObject = objectBind.GetComponent<Transform>("SkySphereMoon");
                lib.moonObject = objectBind.GetComponent<Transform>("Moon");
                lib.moonlightObject = objectBind.GetComponent<Transform>("LIGHT_Moon");
                lib.skyObject = objectBind.GetComponent<Transform>("SkySphere");
                lib.starfieldObject = objectBind.GetComponent<Transform>("SkySphereStar");
                lib.starGalaxyObject = objectBind.GetComponent<Transform>("SkySphereGalaxy");
                lib.starRenderSystem = objectBind.GetComponent<global::Tenkoku.Core.ParticleStarfieldHandler>("StarRenderSystem");
                lib.starParticleSystem = objectBind.GetComponent<ParticleSystemRenderer>("StarRenderSystem");
                lib.planetObjMars = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetMars");
                lib.planetObjMercury = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetMercury");
                lib.planetObjVenus = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetVenus");
                lib.planetObjJupiter = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetJupiter");
                lib.planetObjSaturn = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetSaturn");
                lib.planetObjUranus = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetUranus");
                lib.planetObjNeptune = objectBind.GetComponent<global::Tenkoku.Core.ParticlePlanetHandler>("planetNeptune");
                lib.planetRendererSaturn = objectBind.GetComponent<ParticleSystemRenderer>("planetSaturn");
                lib.planetRendererJupiter = objectBind.GetComponent<ParticleSystemRenderer>("planetJupiter");
                lib.planetRendererNeptune = objectBind.GetComponent<ParticleSystemRenderer>("planetNeptune");
                lib.planetRendererUranus = objectBind.GetComponent<ParticleSystemRenderer>("planetUranus");
                lib.planetRendererMercury = objectBind.GetComponent<ParticleSystemRenderer>("planetMercury");
                lib.planetRendererVenus = objectBind.GetComponent<ParticleSystemRenderer>("planetVenus");
                lib.planetRendererMars = objectBind.GetComponent<ParticleSystemRenderer>("planetMars");
                lib.planetTransSaturn = objectBind.GetComponent<Transform>("planetSaturn");
                lib.planetTransJupiter = objectBind.GetComponent<Transform>("planetJupiter");
                lib.planetTransNeptune = objectBind.GetComponent<Transform>("planetNeptune");
                lib.planetTransUranus = objectBind.GetComponent<Transform>("planetUranus");
                lib.planetTransMercury = objectBind.GetComponent<Transform>("planetMercury");
                lib.planetTransVenus = objectBind.GetComponent<Transform>("planetVenus");
                lib.planetTransMars = objectBind.GetComponent<Transform>("planetMars");
                lib.nightSkyLightObject = objectBind.GetComponent<Transform>("LIGHT_NightSky");
                lib.fillLightObject = objectBind.GetComponent<Transform>("LIGHT_NightFill");
                lib.ambientSoundObject = objectBind.GetComponent<global::Tenkoku.Core.TenkokuGlobalSound>("AMBIENT_SOUNDS");
                lib.rainSystem = objectBind.GetComponent<ParticleSystem>("fxRain");
                lib.rainFogSystem = objectBind.GetComponent<ParticleSystem>("fxRainFog");
                lib.rainSplashSystem = objectBind.GetComponent<ParticleSystem>("fxRainSplash");
                lib.snowSystem = objectBind.GetComponent<ParticleSystem>("fxSnow");
                lib.fogSystem = objectBind.GetComponent<ParticleSystem>("fxFog");
                lib.auroraObjectTransform = objectBind.GetComponent<Transform>("fxAuroraSphere");
                lib.renderObjectAurora = objectBind.GetComponent<MeshRenderer>("fxAuroraSphere");
                lib.lightObjectFill = objectBind.GetComponent<Light>("LIGHT_NightFill");
                lib.lightObjectNight = objectBind.GetComponent<Light>("LIGHT_NightSky");
                lib.lightObjectWorld = objectBind.GetComponent<Light>("LIGHT_World");
                lib.renderObjectMoon = objectBind.GetComponent<MeshRenderer>("Moon");
                lib.renderObjectGalaxy = objectBind.GetComponent<MeshRenderer>("SkySphereGalaxy");
                lib.renderObjectRain = objectBind.GetComponent<ParticleSystemRenderer>("fxRain");
                lib.renderObjectRainSplash = objectBind.GetComponent<ParticleSystemRenderer>("fxRainSplash");
                lib.renderObjectRainFog = objectBind.GetComponent<ParticleSystemRenderer>("fxRainFog");
                lib.renderObjectFog = objectBind.GetComponent<ParticleSystemRenderer>("fxFog");
                lib.renderObjectSnow = objectBind.GetComponent<ParticleSystemRenderer>("fxSnow");
                lib.particleObjectRainFog = objectBind.GetComponent<ParticleSystem>("fxRainFog");
                lib.particleObjectRainSplash = objectBind.GetComponent<ParticleSystem>("fxRainSplash");
                lib.particleObjectFog = objectBind.GetComponent<ParticleSystem>("fxFog");
                lib.cloudPlaneObject = objectBind.GetComponent<Transform>("fxCloudPlane");
                lib.renderObjectCloudPlane = objectBind.GetComponent<MeshRenderer>("fxCloudPlane");
                lib.cloudSphereObject = objectBind.GetComponent<Transform>("fxCloudSphere");
                lib.renderObjectCloudSphere = objectBind.GetComponent<MeshRenderer>("fxCloudSphere");
                lib.lightningLight = objectBind.GetComponent<Light>("LIGHT_Lightning");
                lib.lightningTrans = objectBind.GetComponent<Transform>("LIGHT_Lightning");
                lib.lightningLine = objectBind.GetComponent<LineRenderer>("fxLightningRenderer");
                lib.lightningLineTrans = objectBind.GetComponent<Transform>("fxLightningRenderer");
                lib.fogCameraCam = objectBind.GetComponent<Camera>("Tenkoku_SkyFog");
                lib.fogCameraBlur = objectBind.GetComponent<global::Tenkoku.Effects.TenkokuSkyBlur>("Tenkoku_SkyFog");


                // The module receives its calculation and library components last, just before
                // activation.
                module.calcComponent = calc;
                module.libComponent = lib;

                // Activation runs the deferred Awake and OnEnable of every component added above.
                _tenkokuObj.SetActive(true);
            }
        }
         
        /// <summary>
        /// 资源加载完成后执行
        /// </summary>
        /// <param name="loadFinish"></param>
        /// <param name="resId"></param>
        private void LoadFinish(Action<AsyncResult<IWeatherControl>> loadFinish, string resId)
        {
            // In the load path the module comes from CombieGameObject; in the reuse path it is the
            // one added by an earlier load.
            var tenkokuModule = _tenkokuObj.GetComponent<global::Tenkoku.Core.TenkokuModule>();
            if (tenkokuModule != null)
            {
                // A new control is made on every success, reuse included, so it replaces whatever
                // _currentControl held before.
                _currentControl = new WeatherSystemControl(tenkokuModule);
                _load = true;
                loadFinish?.Invoke(AsyncResult<IWeatherControl>.GetSuccess(_currentControl));
            }
            else
            {
                // On failure, _load and _currentControl are left as they were.
                loadFinish?.Invoke(AsyncResult<IWeatherControl>.GetFailed("不能加载到全部资源"));
            }
        }

        /// <summary>
        /// 手工销毁，不会对资源进行卸载（AssetManager管理的才会被卸载）
        /// </summary>
        public void UnloadAsset()
        {
            // Unity's overloaded null check also treats an already destroyed object as null, so
            // repeated calls return here.
            if (_tenkokuObj == null)
            {
                return;
            }
            try
            {
                //销毁挂载到摄像机身上的组件
                DestoryIfAvlive(Camera.main.GetComponent<Tenkoku_TemporalReprojection>());
                DestoryIfAvlive(Camera.main.GetComponent<global::Tenkoku.Effects.TenkokuSkyFog>());
                DestoryIfAvlive(Camera.main.GetComponent<global::Tenkoku.Effects.TenkokuSunShafts>());
                DestoryIfAvlive(Camera.main.GetComponent<Tenkoku_VelocityBuffer>());

                //销毁组件对象
                DestoryIfAvlive(_tenkokuObj);
                // Clearing the control makes Open's reuse check fail, so LoadFinish must build a
                // new control next time.
                _currentControl = null;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Unity's bool conversion is false for both null and destroyed objects, so only live
        /// objects are destroyed. DestroyImmediate removes the object at once rather than at frame
        /// end, so the sky null check in Open's resource callback already sees it gone.
        /// </summary>
        private void DestoryIfAvlive(UnityEngine.Object obj)
        {
            if (obj)
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }

    }
}
