/*
 * WeatherBuilder is the base for objects that open and close a weather setup, and WeatherManager
 * is a process-wide registry that creates builders, gives each one the asset manager and tracks
 * the current one. Builders coordinate through static state shared by every subclass. OnOpen
 * closes the previously opened builder, disables the default directional lights, snapshots render
 * settings and marks itself current. OnClose reactivates the lights and clears the current builder
 * only if it is this one. Subclasses are expected to call OnOpen and OnClose from their Open and
 * Close overrides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace quadario.Weather.Common
{

    public abstract class WeatherBuilder
    {
        internal IAssetManager _assetManager;

        /// <summary>
        /// 前置可替代加载处理接口
        /// </summary>
        public abstract void Open(string resId, Action<AsyncResult<IWeatherControl>> loadFinishCallback, Action<float> progressCallback = null);

        public abstract void Close();

        protected IAssetManager assetManager { get => _assetManager; }
        /// <summary>
        /// Shared by all builder subclasses; holds the last opened builder so the next OnOpen can
        /// close it.
        /// </summary>
        static WeatherBuilder _oldBuilder;

        /// <summary>
        /// Static, so one stamp is shared by every builder.
        /// </summary>
        protected static float loadPhaseTime;

        internal void SetupAssetManger(IAssetManager assetManager)
        {
            _assetManager = assetManager;
        }

        /// <summary>
        /// 用于记录默认天气环境光源
        /// </summary>
        static Dictionary<Light, bool> _directionLightStates = new Dictionary<Light, bool>();

        /// <summary>
        /// 记录当前场景所有默认的平行光并关闭
        /// </summary>
        protected static void CaptureLights()
        {
            // Captures only once until ResumeLights clears the map, so lights already deactivated
            // are not recorded as inactive.
            if (_directionLightStates.Count > 0) return;

            var lights = UnityEngine.Object.FindObjectsOfType<Light>().Where(light => light.type == LightType.Directional);
            foreach (var light in lights)
            {
                // Records and toggles the whole GameObject, whereas Collocation toggles the Light
                // component itself.
                _directionLightStates[light] = light.gameObject.activeSelf;
                light.gameObject.SetActive(false);
                Debug.Log(string.Format("register '{0}' to the scene default lights", light));
            }
        }
        /// <summary>
        /// 恢复被关闭的平行光照
        /// </summary>
        protected static void ResumeLights()
        {
            try
            {
                // Exceptions during restore are swallowed so the map is still cleared and the next
                // capture can run.
                foreach (var pair in _directionLightStates)
                {
                    // Unity's bool conversion is false for destroyed objects, which are skipped.
                    if (pair.Key) pair.Key.gameObject.SetActive(pair.Value);
                }
            }
            catch (Exception) { }
            _directionLightStates.Clear();
        }

        protected virtual void OnOpen()
        {
            // The previous builder is closed first so its lights are restored before this builder
            // captures them again; that close also clears currentBuilder, which is reassigned
            // below.
            if (_oldBuilder != this)
                _oldBuilder?.OnClose();
            // CaptureLights deactivates the directional lights' GameObjects before SaveDefaultData
            // runs, and FindObjectsOfType skips inactive objects, so the snapshot does not include
            // lights captured here.
            CaptureLights();
            Collocation.Instance.SaveDefaultData();
            _oldBuilder = this;
            WeatherManager.instance.currentBuilder = this;
        }

        protected virtual void OnClose()
        {
            ResumeLights();
            // Only the current builder clears the shared references, but any builder closing still
            // restores lights and resets the stamp.
            if (_oldBuilder == this)
            {
                _oldBuilder = null;
                WeatherManager.instance.currentBuilder = null;
            }
            // Resetting the stamp makes any load callback still pending fail its phase check
            // instead of applying its result.
            loadPhaseTime = 0;
        }
    }

    /// <summary>
    /// 天气系统产品管理器，与此管理器绑定的序列化脚本管理以及相关天气系统产品，此管理器负责实例化对象
    /// </summary>
    public sealed class WeatherManager
    {
        /// <summary>
        /// Created eagerly and reachable only through this property, since the constructor is
        /// private.
        /// </summary>
        public static WeatherManager instance { get; private set; } = new WeatherManager();
        public WeatherBuilder currentBuilder { get; internal set; }
        public ReadOnlyCollection<WeatherBuilder> weatherBuilders { get; private set; }
        List<WeatherBuilder> _weatherBuilders = new List<WeatherBuilder>();

        WeatherManager()
        {
            // The read-only view wraps the live list, so builders added later appear in it.
            weatherBuilders = new ReadOnlyCollection<WeatherBuilder>(_weatherBuilders);
        }

        /// <summary>
        /// Activator.CreateInstance&lt;T&gt; needs a public parameterless constructor, or it throws
        /// MissingMethodException. Each call registers another builder, even for a type already
        /// registered, and the new builder does not become current.
        /// </summary>
        public T CreateBuilder<T>(IAssetManager assetManager) where T : WeatherBuilder { var r = Activator.CreateInstance<T>(); r.SetupAssetManger(assetManager); _weatherBuilders.Add(r); return r; }
    }
}
