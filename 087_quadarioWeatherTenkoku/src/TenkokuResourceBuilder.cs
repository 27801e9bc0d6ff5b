/*
 * Loads every asset named in a WeatherSystemResourceData through an IAssetManager and gathers the
 * results into one Resource value, which goes to the caller once the queued loads finish.
 * LoadResource first builds a new AsyncSpawn queue in _aq. It then adds one step per non-empty
 * resource id through AddLoadAction and AddAction, and starts the queue with Do. Each step's
 * setter writes into the shared resCache captured by the lambdas. Some setters also publish a
 * shader to static fields of Tenkoku types or build a skybox Material from it.
 */
using System;
using quadario.Weather.Common;
using UnityEngine;
using WeatherFogType = quadario.Weather.Tenkoku.FogType;
using TenkokuSunShaftScript = Tenkoku.Effects.TenkokuSunShafts;
using TenkokuFogScript = Tenkoku.Effects.TenkokuSkyFog;
using TenkokuScript = Tenkoku.Core.TenkokuModule;

namespace quadario.Weather.Tenkoku
{
    class TenkokuResourceBuilder
    {
        /// <summary>
        /// Queue for the most recent LoadResource call, replaced on every call; AddAction appends
        /// to whatever it holds, so it must be created before any step is added.
        /// </summary>
        AsyncSpawn _aq;

        IAssetManager _assetManager;
        public TenkokuResourceBuilder(IAssetManager assetManager)
        {
            _assetManager = assetManager;
        }

        /// <summary>
        /// Forwards to the asset manager with null as the fourth argument; every load queued by
        /// AddLoadAction goes through here.
        /// </summary>
        public void LoadAsset(ResType resType, string resId, Action<AsyncResult<object>> loadFinish)
        {
            _assetManager.Load(resType, resId, loadFinish, null);
        }

        /// <summary>
        /// Returns the queue's count as read right after Do; ids that are null or empty never reach
        /// the queue because AddAction drops them.
        /// </summary>
        public int LoadResource(WeatherSystemResourceData resData, Action<AsyncResult<Resource>> loadFinish)
        {
            // Captured by every setter and by the completion callback, so all steps fill this one
            // value and the callback hands that same value to loadFinish.
            Resource resCache = default;

            // Completion callback: logs the gathered cache and the success flag, then reports
            // either resCache or the queue's error message through loadFinish.
            _aq = new AsyncSpawn((AsyncResult result) =>
            {
                Debug.Log("cache=" + resCache.ToString() + "|succ=" + result.IsSuccess);
                if (result.IsSuccess) loadFinish?.Invoke(AsyncResult<Resource>.GetSuccess(resCache));
                else loadFinish?.Invoke(AsyncResult<Resource>.GetFailed(result.ErrorMsg));
            });

            // When an id is null or empty no step is added, so the matching resCache member keeps
            // its default value.
            AddLoadAction(resData.prefab.tenkokuObject, ResType.prefab, (GameObject go) => resCache.tenkoku = go);

            AddLoadAction(resData.texture.distortTex, ResType.texture, (Texture2D tex) => resCache.distortTex = tex);
            AddLoadAction(resData.texture.masterRamp, ResType.texture, (Texture2D tex) => resCache.masterRamp = tex);
            AddLoadAction(resData.texture.starMap, ResType.texture, (Texture2D tex) => resCache.starMap = tex);

            AddLoadAction(resData.other.starData, ResType.textAsset, (string text) => resCache.starData = text);
            AddLoadAction(resData.other.flare, ResType.flare, (Flare flare) => resCache.flare = flare);

            AddLoadAction(resData.audio.rain, ResType.sound, (AudioClip clip) => resCache.rain = clip);
            AddLoadAction(resData.audio.windAmbient, ResType.sound, (AudioClip clip) => resCache.windAmbient = clip);
            AddLoadAction(resData.audio.windHigh, ResType.sound, (AudioClip clip) => resCache.windHigh = clip);
            AddLoadAction(resData.audio.windLow, ResType.sound, (AudioClip clip) => resCache.windLow = clip);
            AddLoadAction(resData.audio.dayAmbient, ResType.sound, (AudioClip clip) => resCache.dayAmbient = clip);
            AddLoadAction(resData.audio.nightAmbient, ResType.sound, (AudioClip clip) => resCache.nightAmbient = clip);

            for (int i = 0; i < resData.audio.thunderClose.Length; i++)
            {
                resCache.thunderClose = new AudioClip[resData.audio.thunderClose.Length];
                // Copying i gives each lambda its own index; a C# for-loop variable is shared
                // across iterations, so capturing i directly would make every setter use its final
                // value.
                int captureIndex = i;
                AddLoadAction(resData.audio.thunderClose[captureIndex], ResType.sound, (AudioClip clip) => resCache.thunderClose[captureIndex] = clip);
            }
            for (int i = 0; i < resData.audio.thunderDistant.Length; i++)
            {
                resCache.thunderDistant = new AudioClip[resData.audio.thunderDistant.Length];
                int captureIndex = i;
                AddLoadAction(resData.audio.thunderDistant[captureIndex], ResType.sound, (AudioClip clip) => resCache.thunderDistant[captureIndex] = clip);
            }
            for (int i = 0; i < resData.audio.thunderMedium.Length; i++)
            {
                resCache.thunderMedium = new AudioClip[resData.audio.thunderMedium.Length];
                int captureIndex = i;
                AddLoadAction(resData.audio.thunderMedium[captureIndex], ResType.sound, (AudioClip clip) => resCache.thunderMedium[captureIndex] = clip);
            }

            // Along with filling resCache, this setter and the next four store the shader in a
            // static field of a Tenkoku type, so those types receive it without a reference to
            // resCache.
            AddLoadAction(resData.shader.sunShafts, ResType.shader, (Shader shader) =>
            {
                resCache.sunShafts = shader;
                TenkokuSunShaftScript.sunShafts = resCache.sunShafts;
            });

            AddLoadAction(resData.shader.temporalReprojection, ResType.shader, (Shader shader) =>
            {
                resCache.temporalReprojection = shader;
                Tenkoku_TemporalReprojection.reprojectionShader = resCache.temporalReprojection;
            });

            AddLoadAction(resData.shader.velocityBuffer, ResType.shader, (Shader shader) =>
            {
                resCache.velocityBuffer = shader;
                Tenkoku_VelocityBuffer.velocityShader = resCache.velocityBuffer;
            });

            AddLoadAction(resData.shader.skyElekScatter, ResType.shader, (Shader shader) =>
            {
                resCache.skyElekScatter = shader;
                TenkokuScript.skyelek = resCache.skyElekScatter;
            });

            AddLoadAction(resData.shader.fxFog, ResType.shader, (Shader shader) =>
            {
                resCache.fxFog = shader;
                TenkokuFogScript.fogShader = resCache.fxFog;
            });

            AddLoadAction(resData.shader.blur, ResType.shader, (Shader shader) => resCache.blur = shader);

            // The two skybox entries store a new Material built from the loaded shader, not the
            // shader itself, and set its properties before storing it.
            AddLoadAction(resData.shader.skyboxElek, ResType.shader, (Shader shader) =>
            {
                var mat = new Material(shader);
                mat.SetColor("_NightColor", new Color32(0x00, 0x1C, 0x24, 0xFF));
                resCache.skyboxElek = mat;
            });

            AddLoadAction(resData.shader.skyboxLegacy, ResType.shader, (Shader shader) =>
            {
                var mat = new Material(shader);
                mat.SetFloat("_SunSize", 0.02f);
                mat.SetFloat("_AtmosphereThickness", 0.92f);
                mat.SetColor("_SkyTint", new Color32(0xFF, 0xFF, 0xFF, 0xFF));
                mat.SetColor("_GroundColor", new Color32(0x1C, 0x17, 0x11, 0xFF));
                mat.SetColor("_MieColor", new Color32(0xFF, 0xFF, 0xFF, 0xFF));
                mat.SetColor("_NightColor", new Color32(0x00, 0x1C, 0x24, 0xFF));
                mat.SetColor("_MoonColor", new Color32(0x15, 0x30, 0x36, 0xFF));
                mat.SetFloat("_Exposure", 1f);
                resCache.skyboxLegacy = mat;
            });

            // Do runs only after every step has been added, so all setters are already registered
            // when the queue starts.
            _aq.Do();
            return _aq.count;
        }

        /// <summary>
        /// Returns without adding anything when the path is null or empty, which leaves that
        /// resource out of the queue entirely.
        /// </summary>
        void AddAction(string path, Action<Action<AsyncResult>> action)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            // Wraps action so that it receives the queue's completion delegate cb and reports the
            // step's outcome through it.
            _aq.Add(new AsyncQueueCallback((Action<AsyncResult> cb) => { action?.Invoke(cb); }));
        }

        /// <summary>
        /// 异步执行函数为加载资源，会进行资源数量的自动统计
        /// </summary>
        void AddLoadAction<T>(string resId, ResType resType, Action<T> setter) where T : class
        {
            // A null or failed result fails the queue with the resource id; a loaded object that
            // is not of type T still counts as success and hands the setter null.
            AddAction(resId, (Action<AsyncResult> cb) =>
            {
                LoadAsset(resType, resId, (AsyncResult<object> result) =>
                {
                    if (result == null || !result.IsSuccess)
                    {
                        cb?.Invoke(AsyncResult.GetFailed(resId + "加载失败！"));
                        return;
                    }
                    setter?.Invoke(result.Object as T);
                    cb?.Invoke(AsyncResult.Success);
                });
            });
        }
    }
}
