/*
 * Builds the scene objects for a static skybox from its data, keeping one StaticSkyboxModule for
 * reuse. It queues asynchronous loads for the reflection probe cubemap, the skybox cubemap and
 * each effect prefab into an AsyncSpawn and starts them with Do. A single callback reports the
 * module or the failure message. The module gets LoadAsset as its loader, so its own later loads
 * go through the same asset manager, and UnloadAsset releases its assets and destroys its
 * GameObject.
 */
using quadario.Weather.Common;
using System;
using System.Linq;
using UnityEngine;

namespace quadario.Weather.StaticSkybox
{
    class StaticSkyboxResourceBuilder
    {
        StaticSkyboxModule module;

        IAssetManager _assetManager;

        public StaticSkyboxResourceBuilder(IAssetManager assetManager)
        {
            _assetManager = assetManager;
        }

        public void LoadAsset(ResType resType, string resId, Action<AsyncResult<object>> loadFinish)
        {
            _assetManager.Load(resType, resId, loadFinish);
        }

        public void LoadResource(StaticSkyboxData resData, Action<AsyncResult<StaticSkyboxModule>> loadFinish)
        {
            // 初始化特点型组件
            if (module == null)
            {
                module = new GameObject("StaticSkyboxModule").AddComponent<StaticSkyboxModule>();
                module._loadMethod = LoadAsset;   // 将加载方法注入
            }

            // 异步排队加载，完全加载完成再返回
            var spawn = new AsyncSpawn(result => {
                if (result.IsSuccess) loadFinish?.Invoke(AsyncResult<StaticSkyboxModule>.GetSuccess(module));
                else
                {
                    loadFinish?.Invoke(AsyncResult<StaticSkyboxModule>.GetFailed(result.ErrorMsg));
                }
            });

            // 环境反射
            if (resData.enableRef) // 启动环境反射
            {
                spawn.Add(cb => {
                    module.RefectionProbeCtrl.SetData(resData.reflectionProbeData, _assetManager, result =>
                    {
                        if (result.IsSuccess)
                        {
                            cb?.Invoke(AsyncResult.Success);
                        }
                        else
                        {
                            cb?.Invoke(AsyncResult.GetFailed(result.ErrorMsg));
                        }
                    });
                });
            }
            // 天空盒
            spawn.Add(cb => {
                _assetManager.Load(ResType.STATIC_SKY_CUBEMAP, resData.hdr, result =>
                {
                    if (!result.IsSuccess)
                    {
                        cb?.Invoke(AsyncResult.GetFailed(resData.hdr + "加载失败！"));
                    }
                    else
                    {
                        // An exception while assigning the cubemap is reported as a failure and
                        // skips recording the path.
                        try
                        {
                            module.Skybox = result.Object as Cubemap;
                        }
                        catch (Exception e)
                        {
                            cb?.Invoke(AsyncResult.GetFailed(e.Message));
                            return;
                        }
                        // The path is recorded only after the skybox was assigned without error.
                        module.OnlySkyboxPath = resData.hdr;
                        cb?.Invoke(AsyncResult.Success);
                    }
                });
            });

            // 静态天空特效
            var objs = GameObject.FindObjectsOfType<StaticSkyEffect>();
            foreach (var e in objs)
            {
                GameObject.Destroy(e.gameObject);
            }
            var effects = resData.effects;
            {
                foreach (var effect in effects)
                {
                    // Each effect gets its own queued step, and the foreach variable is fresh per
                    // iteration, so every callback sees its own effect record.
                    spawn.Add(cb => {
                        LoadAsset(ResType.STATIC_SKY_EFFECT, effect.guid, obj => {
                            if (obj == null || !obj.IsSuccess)
                            {
                                cb?.Invoke(AsyncResult.GetFailed("静态天空特效加载失败！"));
                                return;
                            }
                            else
                            {
                                // The prefab is instantiated, then positioned and tagged by
                                // EffectCtrl.SetData.
                                GameObject go = UnityEngine.Object.Instantiate(obj.Object as GameObject);
                                module.EffectsCtrl.SetData(go, effect);
                                cb?.Invoke(AsyncResult.Success);
                                Debug.Log(effects.Count);
                            }
                        });
                    });
                }
                
            }
            spawn.Do();
        }

        public void UnloadAsset()
        {

            // Nothing is released when no module has been created.
            if (module == null)
            {
                return;
            }
            else {
                module.UnloadAsset();

                // The bool test skips destruction when the module object has already been
                // destroyed.
                if (module) GameObject.DestroyImmediate(module.gameObject);
            }
        }

    }
}
