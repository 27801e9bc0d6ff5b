/*
 * Plays a scene through the 3DP framework. Init waits for terrain setup and then character setup,
 * reporting loading at 0.3 and 0.4. Play loads the scene named by param in single mode, starts the
 * scene player once the load finishes and reports completion. Stop halts the player and clears the
 * scene manager before running the base stop.
 */
using System;
using Player3DPPlugin.Scripts.InitFactory;
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Scripts;
using PlayerShellPlugin.Scripts.Widget;
using PlayerShellPlugin.Scripts.Widget.Tips;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System.Collections;
using UnityEngine;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    public class ThreeDpFrameworkWarpper:AWarpperBase
    {
        private IInitFactory _characterInit;
        private IInitFactory _terrainInit;
        
        public ThreeDpFrameworkWarpper(IInitFactory characterInit,IInitFactory terrainInit)
        {
            _characterInit = characterInit;
            _terrainInit = terrainInit;
        }

        public override IEnumerator Init()
        {
            yield return base.Init();
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");
            yield return _terrainInit.WaitForInit();
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.4f, "");
            yield return _characterInit.WaitForInit();
        }

        /// <summary>
        /// An exception thrown while starting the load is caught, so the error tip is shown and
        /// finish is still set. The wait sits after the try because C# forbids yield return inside
        /// a try that has a catch.
        /// </summary>
        public override IEnumerator Play(string param, System.Action<GameObject> playCallback)
        {
            var finish = false;
            try
            {
                CurrentScene.Load(param, LoadMode.Single, (scene1, success) =>
                {
                    finish = true;
                    // The player starts only from the load callback, and the caller's callback
                    // receives null rather than an object.
                    ScenePlayer.Instance.Play();
                    playCallback?.Invoke(null);
                    LoadFinishYieldTriggerEvent();
                }, (SceneProgree) =>
                {
                    // Scene root progress p is shown as 0.5 + p/2; for example, p = 0.2 shows 0.6.
                    PlayerShellCommon.EventDispatcher.EventDispatcher.TriggerEvent(MessageField.UpdateLoading,
                        0.5f + (SceneProgree.Root.Progress / 2), "");
                });
            }
            catch (Exception e)
            {
                finish = true;
                LoadFinishYieldTriggerEvent();
                PlayerShellCommon.EventDispatcher.EventDispatcher.TriggerEvent<string, TipsControl.TipsLevel>(MessageField.ShowTips, "3dp资源加载错误",
                    TipsControl.TipsLevel.Error);
                PlayerLogger.LogError("3dp资源加载错误:" + e.Message);
            }

            yield return new WaitUntil(() => finish);
        }

        public override void Stop()
        {
            ScenePlayer.Instance.Stop();
            SceneManager.Instance.Clear();
            base.Stop();
        }
    }
}
