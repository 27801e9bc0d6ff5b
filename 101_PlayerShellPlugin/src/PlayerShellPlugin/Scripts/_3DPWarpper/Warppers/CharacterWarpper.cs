/*
 * Loads a 3D character into the base class's scene. Init creates the scene, waits for the injected
 * IInitFactory and loads the model scene. Play looks up the resource details, sets
 * GlobalValues.bChild from their tags and adds an online avatar node. The loading bar moves to 0.3
 * and 0.4 in Init and from 0.5 to 1.0 during Play.
 */
using System;
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Scripts.Widget;
using Player3DPPlugin.Scripts.InitFactory;
using PlayerShellPlugin.Common.Log;
using ResTransfer;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System.Collections;
using UnityEngine;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    /// <summary>
    /// 创建角色入口
    /// </summary>
    public class CharacterWarpper : AWarpperBase
    {
        private IInitFactory _characterInit;

        public CharacterWarpper(IInitFactory character)
        {
            _characterInit = character;
        }

        public override IEnumerator Init()
        {
            yield return base.Init();

            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");

            yield return _characterInit.WaitForInit();
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.4f, "");
            yield return LoadScene(ModelScenePath, null, null);
        }

        public override IEnumerator Play(string param, Action<GameObject> playCallback)
        {
            bool finish = false;
            try
            {
                // Play ends only when the node callback or the catch sets finish. Exceptions
                // raised inside the later callbacks are not caught by this try.
                ResTransferCompontent.Instance.GetResDetail(param, (resInfor) =>
                {
                    // bChild is true when any tag equals the literal below, otherwise false, and
                    // each Play overwrites the global.
                    bool bChild = false;
                    foreach (var tag in resInfor.tags)
                    {
                        if (tag == "小孩")
                        {
                            bChild = true;
                            break;
                        }
                    }

                    GlobalValues.bChild = bChild;

                    CurrentScene.CreateSceneNode(param, SceneNodeType.AVATAR3D_ONLINE, (node, success) =>
                    {
                        finish = true;
                        playCallback?.Invoke(node.RealObject);
                        // playCallback runs before CharacterAnimOnline is added, so the callback
                        // sees the object without that component.
                        node.RealObject.AddComponent<CharacterAnimOnline>();
                        LoadFinishTriggerEvent();
                    }, node =>
                    {
                        // Maps node progress into the upper half of the bar: 0 gives 0.5, 0.6
                        // gives 0.8 and 1 gives 1.0.
                        EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.5f + node.Progress / 2, "");
                    }, null, new object[] { true, "Realistic" });
                });
            }
            catch (Exception e)
            {
                finish = true;
                LoadFinishTriggerEvent();
                EventDispatcher.TriggerEvent<string, Widget.Tips.TipsControl.TipsLevel>(MessageField.ShowTips, "角色资源加载错误", Widget.Tips.TipsControl.TipsLevel.Error);
                PlayerLogger.LogError("角色资源加载错误:" + e.Message);
            }

            yield return new WaitUntil(() => finish);
        }
    }
}
