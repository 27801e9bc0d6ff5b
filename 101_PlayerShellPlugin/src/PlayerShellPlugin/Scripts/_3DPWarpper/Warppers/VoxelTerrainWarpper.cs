/*
 * Builds a voxel terrain scene node. Init waits for the injected terrain setup, reporting loading
 * at 0.3 and then 0.35. Play passes param unchanged as the parameter of an earth-surface root node
 * and waits until the node reports completion. Once the node is done, the caller gets the created
 * object, the finish event fires and the EARTH_SURFACE guide is always shown.
 */
using System.Collections;
using System;
using Player3DPPlugin.Scripts.InitFactory;
// using Scene; -- the 3DP framework's namespace, whose scene 073's GUISceneManager.Scene stands in for; a namespace Scene would hide that class
using UnityEngine;
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Scripts;
using PlayerShellPlugin.Scripts.Widget;
using PlayerShellPlugin.Scripts.Widget.Tips;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using Newtonsoft.Json.Linq;
using PlayerShellCommon.WebSocket;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    public class VoxelTerrainWarpper:AWarpperBase
    {
        private IInitFactory _terrainInit;

        public VoxelTerrainWarpper(IInitFactory terrain)
        {
            _terrainInit = terrain;
        }

        public override IEnumerator Init()
        {
            yield return base.Init();
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");
            yield return _terrainInit.WaitForInit();
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.35f, "");
        }

        /// <summary>
        /// finish is set either by the completion callback or by the catch, so a failed start still
        /// ends the wait instead of leaving it pending.
        /// </summary>
        public override IEnumerator Play(string param, Action<GameObject> playCallback)
        {
            var finish = false;
            try
            {
                CurrentScene.CreateSceneNode(param, SceneNodeType.ROOT_3DGEOMETRY_EARTH_SURFACE, (node, success) =>
                    {
                        finish = true;
                        // The caller receives the created object before the finish event and the
                        // guide are triggered.
                        playCallback?.Invoke(node.RealObject);
                        LoadFinishYieldTriggerEvent();
                        PlayerShellCommon.EventDispatcher.EventDispatcher.TriggerEvent(MessageField.ShowGuids,"EARTH_SURFACE");
                    }, (node) =>
                    {
                        // Node progress p is shown as 0.5 + p/2; for example, p = 0.4 shows 0.7.
                        PlayerShellCommon.EventDispatcher.EventDispatcher.TriggerEvent(MessageField.UpdateLoading,
                            0.5f + (node.Progress / 2), "");
                    }, null, null)
                    ;
            }
            catch (Exception e)
            {
                // Sets finish before reporting so the wait below can end; the tip and the log both
                // carry the fixed terrain load error text, and the log adds the exception message.
                finish = true;
                LoadFinishYieldTriggerEvent();
                PlayerShellCommon.EventDispatcher.EventDispatcher.TriggerEvent<string, TipsControl.TipsLevel>(MessageField.ShowTips, "地形资源加载错误",
                    TipsControl.TipsLevel.Error);
                PlayerLogger.LogError("地形资源加载错误:" + e.Message);
            }

            yield return new WaitUntil(() => finish);
        }
    }
}
