/*
 * Loads a static skybox description by id, checks its format version, has a
 * StaticSkyboxResourceBuilder create and fill the module, and hands back a StaticSkyboxControl
 * wrapping it. A timestamp taken at the start of Open is compared in each asynchronous step, so a
 * superseded load reports failure instead of installing its result. The _load flag records whether
 * a load completed, and closing unloads assets only then.
 */
using quadario.Weather.Common;
using quadario.Weather.StaticSkybox;
using System;
using UnityEngine;

namespace quadario.Weather.StaticSkybox
{   
    //静态天空管理器
    public class StaticSkyboxBuilder : WeatherBuilder
    {
        public StaticSkyboxControl currentControl {
            get { return _currentControl; }
        }

        public StaticSkyboxData currentResourceData { get; private set; }

        /// <summary>
        /// Created lazily on first use with the inherited asset manager, then reused for every
        /// later load.
        /// </summary>
        StaticSkyboxResourceBuilder resourceBuilder
        {
            get
            {
                if (_resourceBuilder == null)
                    _resourceBuilder = new StaticSkyboxResourceBuilder(assetManager);
                return _resourceBuilder;
            }
        }

        StaticSkyboxResourceBuilder _resourceBuilder = null;
        StaticSkyboxControl _currentControl = null;
        private bool _load = false;

        public StaticSkyboxBuilder() { }
        static StaticSkyboxBuilder()
        {
            new StaticSkyboxBuilder();

        }
        /// <summary>
        /// 加载指定资源
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="loadFinishCallback"></param>
        public override void Open(string resId, Action<AsyncResult<IWeatherControl>> loadFinishCallback, Action<float> progressCallback = null)
        {
            OnOpen();
            // 开关操作
            float tmpPhaseTime = loadPhaseTime = Time.time;

            assetManager.Load(ResType.STATIC_DATA, resId, result =>
            {
                if (loadPhaseTime != tmpPhaseTime)
                {
                    loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed("加载过程被另一个加载取消/中途被关闭"));
                    return;
                }
                if (result.IsSuccess)
                {
                    // Stored before the version check, so currentResourceData holds the parsed
                    // data even when the version is rejected.
                    currentResourceData = StaticSkyboxData.LoadByJson(result.Object as string);
                    if (!Format.IsCompatible(currentResourceData.version))
                    {
                        // The version error is reported through loadFinishCallback.
                        loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed(string.Format("版本不兼容：请使用{0}以上版本打开！", currentResourceData.version)));
                        return;
                    }
                    resourceBuilder.LoadResource(currentResourceData, resourceResult => {
                        // Checked again because the resource load is itself asynchronous and
                        // another Open may have started meanwhile.
                        if (loadPhaseTime != tmpPhaseTime)
                        {
                            loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed("加载过程被另一个加载取消/中途被关闭"));
                            return;
                        }
                        if (resourceResult.IsSuccess)
                        {
                            _currentControl = new StaticSkyboxControl(resourceResult.Object);
                            // The control is built around the loaded module and then fed the
                            // parsed settings.
                            _currentControl.UpdateData(currentResourceData);
                            _load = true;
                            Debug.Log("SUCC"+resourceResult.Object);
                            loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetSuccess(_currentControl));
                        }
                        else
                        {
                            Debug.LogWarning(string.Format("加载发生错误{0}", resourceResult.ErrorMsg));
                            loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed(resourceResult.ErrorMsg));
                        }
                    });
                   
                }
                else
                {
                    Debug.LogWarning(string.Format("加载发生错误{0}", result.ErrorMsg));
                    loadFinishCallback?.Invoke(AsyncResult<IWeatherControl>.GetFailed(result.ErrorMsg));
                }
            });
        }

 

        public void LoadEffect(string guid)
        {
            assetManager.Load(ResType.STATIC_SKY_EFFECT, guid, result =>
            {
                if (!result.IsSuccess)
                {
                    Debug.LogWarning("加载静态天空特效失败");
                }
                else
                {
                    // The prefab's own transform is kept and no camera binding is applied; only
                    // the guid tag is added, so EffectCtrl.GetData picks the object up.
                    var obj = result.Object as GameObject;
                    GameObject go = UnityEngine.Object.Instantiate(obj);
                    var e = go.AddComponent<StaticSkyEffect>();
                    e.guid = guid;
                }
            });

        }

        protected override void OnClose()
        {
            base.OnClose();
            // The control reference is always dropped, but assets are unloaded only if a load
            // finished successfully.
            _currentControl = null; // 仅关闭
            if (!_load) return;
            resourceBuilder?.UnloadAsset();
            _load = false;
            Collocation.Instance.ReSetData();
        }
        public override void Close()
        {
            OnClose();
        }
    }

}
