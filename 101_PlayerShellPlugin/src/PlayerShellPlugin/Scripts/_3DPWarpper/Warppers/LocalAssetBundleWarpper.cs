/*
 * Loads a plain asset bundle from a local path into the scene that Init creates, after Init has
 * loaded the model scene. Play caches the file through AddLocalResToMemory and adds a
 * PLAIN_ASSET_BUNDLE node from the returned key. Progress and completion are reported through the
 * loading messages.
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Scripts.Widget;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System.Collections;
using UnityEngine;
using Scene = GUISceneManager.Scene;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    /// <summary>
    /// 创建场景入口
    /// </summary>
    public class LocalAssetBundleWarpper : AWarpperBase
    {
        public override IEnumerator Init()
        {
            // Unlike CharacterWarpper, this sends the 0.3 step before the scene is created.
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");
            yield return base.Init();

            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.4f, "");
            //加载地面和参照物
            yield return LoadScene(ModelScenePath,null,null);
        }


        /// <summary>
        /// 开发者工具传来的param路径，存入VLContentCache，然后加载相应场景
        /// </summary>
        public override IEnumerator Play(string param, System.Action<GameObject> playCallback)
        {
            string resId = "";
            bool finish = false;

            yield return AddLocalResToMemory(param, guid => { resId = guid; });

            // AddLocalResToMemory returns once the cache step has run; a failed step leaves the id
            // empty and nothing is loaded.
            if (string.IsNullOrEmpty(resId))
            {
                yield break;
            }

            // The node's success flag is ignored, so playCallback and the finish events run
            // whenever the node callback fires. Progress 0..1 maps to a bar of 0.5..1.0.
            CurrentScene.CreateSceneNode(resId, SceneNodeType.PLAIN_ASSET_BUNDLE, (node, success) =>
            {
                finish = true;
                playCallback?.Invoke(node.RealObject);
                LoadFinishTriggerEvent();
            }, node => { EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.5f + node.Progress / 2, ""); });
            yield return new WaitUntil(() => finish);
        }
    }
}
