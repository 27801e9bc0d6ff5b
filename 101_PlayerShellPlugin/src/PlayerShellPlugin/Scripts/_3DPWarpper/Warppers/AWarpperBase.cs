/*
 * Puts 3D content into a GUISceneManager scene and drives the shell's loading UI through
 * EventDispatcher messages. Init must run before Play or LoadScene, because it creates
 * CurrentScene, the scene that nodes are added to. Stop deletes that scene and clears the field.
 * Loading first passes a file path to AddLocalResToMemory, which caches the file and hands back a
 * resource key. LoadScene then turns that key into an asset-bundle node. Derived classes finish by
 * calling one of the two finish methods.
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Scripts.Widget;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System;
using System.Collections;
using System.IO;
using TaskManager;
using UnityEngine;
using GarreLor;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    /// <summary>
    /// 创建场景基类
    /// </summary>
    public abstract class AWarpperBase : IWarpperFactory
    {
        protected Scene CurrentScene;
        protected string ModelScenePath;
        protected AWarpperBase()
        {
            // Parts are joined with '/', giving
            // <streamingAssets>/PlayerShellPlugin/model_main.assetbundle, which derived Init
            // methods pass to LoadScene.
            ModelScenePath = Application.streamingAssetsPath + Path.AltDirectorySeparatorChar + "PlayerShellPlugin" + Path.AltDirectorySeparatorChar + "model_main.assetbundle";
        }

        public virtual IEnumerator Init()
        {
            // Each wrapper owns one scene, created here, which Stop deletes and then sets to null. 073's scene
            // manager keeps scenes in a package: the player's one package is made first.
            if (SceneManager.Instance.PackageInsts.Count == 0) SceneManager.Instance.CreatePackage();
            CurrentScene = SceneManager.Instance.CreateScene(true);
            yield break;
        }

        /// <summary>
        /// The base Play never calls playCallback, so each derived class supplies its own load.
        /// </summary>
        public virtual IEnumerator Play(string param, Action<GameObject> playCallback)
        {
            yield break;
        }

        public virtual void Stop()
        {
            // The null check makes a second Stop, or a Stop before Init, do nothing. The warning
            // bar shown by a finish method is hidden before the scene is deleted.
            if (CurrentScene != null)
            {
                EventDispatcher.TriggerEvent(MessageField.ShowWarningBar, false);
                SceneManager.Instance.DeleteScene(CurrentScene);
                CurrentScene = null;
            }
        }

        /// <summary>
        /// 加载开发者工具传来的资源
        /// </summary>
        protected IEnumerator LoadScene(string scenePath, Action<GameObject> loadSceneFinish, Action<float> loadProgress)
        {
            string resId = "";
            bool isLoadFinish = false;
            yield return AddLocalResToMemory(scenePath, guid => { resId = guid; });
            // An empty key means the cache step failed or returned no files, and the coroutine
            // then ends without calling loadSceneFinish or loadProgress.
            if (string.IsNullOrEmpty(resId))
            {
                yield break;
            }
            // Setting 0.49 first lets callers map node progress above it, as LocalSceneWarpper
            // does with 0.49 + p/2.
            EventDispatcher.TriggerEvent<float, string>(MessageField.UpdateLoading, 0.49f, "");
            CurrentScene.CreateSceneNode(resId, SceneNodeType.ASSET_BUNDLE, (node, success) =>
            {
                // The success flag is not checked, so the wait ends and loadSceneFinish gets
                // node.RealObject either way.
                isLoadFinish = true;
                loadSceneFinish?.Invoke(node.RealObject);
            }, node => { loadProgress?.Invoke(node.Progress); });
            yield return new WaitUntil(() => isLoadFinish);
        }


        protected IEnumerator AddLocalResToMemory(string filePath, Action<string> loadFinish)
        {
            // Only the key from the last entry in files is kept; an empty result leaves this
            // empty.
            string sceneResId = "";
            bool isCacheDone = false;
            GarreLor.ResFactory.Instance.SaveLocalResourceToCache(filePath, (files, msg) =>
            {
                if (string.IsNullOrEmpty(msg))
                {
                    foreach (var unused in files)
                    {
                        sceneResId = unused.Key;
                    }

                    loadFinish?.Invoke(sceneResId);
                }
                else
                {
                    Debug.LogError(msg);
                }
                isCacheDone = true;
            }, progress => { });
            // This wait returns once the callback has run, whether or not the cache step succeeded.
            yield return new WaitUntil(() => isCacheDone);
        }
        /// <summary>
        /// 背后资源加载结束后执行的逻辑
        /// </summary>
        protected void LoadFinishTriggerEvent()
        {
            // The loading UI is hidden, the bars are shown, and then ContinueCompileCache is sent
            // once. LoadFinishYieldTriggerEvent differs only in repeating that last event.
            EventDispatcher.TriggerEvent(MessageField.HideLoading);
            EventDispatcher.TriggerEvent(MessageField.ShowTitleBar);
            EventDispatcher.TriggerEvent(MessageField.ShowWarningBar, true);
            EventDispatcher.TriggerEvent(MessageField.ContinueCompileCache);
        }
        /// <summary>
        /// 资源加载结束后，循环触发继续编译缓存
        /// </summary>
        protected void LoadFinishYieldTriggerEvent()
        {
            EventDispatcher.TriggerEvent(MessageField.HideLoading);
            EventDispatcher.TriggerEvent(MessageField.ShowTitleBar);
            EventDispatcher.TriggerEvent(MessageField.ShowWarningBar, true);

            // The task runs _LoopTime, whose loop has no exit, so ContinueCompileCache first fires
            // after two seconds and then every two seconds while the task runs.
            Task.CreateTask(_LoopTime(() =>
            {
                EventDispatcher.TriggerEvent(MessageField.ContinueCompileCache);
            }), true);
        }

        private IEnumerator _LoopTime(Action callback)
        {
            while (true)
            {
                yield return new WaitForSeconds(2);
                callback?.Invoke();
            }
        }
    }
}
