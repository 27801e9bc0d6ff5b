/*
 * Loads a scene file from a local path through the base LoadScene. The caller gets an entry point
 * found in the loaded hierarchy, not the loaded root. Init only creates the scene and moves the
 * bar, without loading the model scene.
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Scripts.Widget;
using System.Collections;
using UnityEngine;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    /// <summary>
    /// 创建场景入口
    /// </summary>
    public class LocalSceneWarpper : AWarpperBase
    {
        public override IEnumerator Init()
        {
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");
            yield return base.Init();

            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.4f, "");
        }


        /// <summary>
        /// 开发者工具传来的param路径，存入VLContentCache，然后加载相应场景
        /// </summary>
        public override IEnumerator Play(string param, System.Action<GameObject> playCallback)
        {
            yield return LoadScene(param,
                o =>
                {
                    Transform entryPoint = FindEntryPoint();
                    // The loaded object o is unused. playCallback gets null when no entry point is
                    // found, and it must not be null itself, because it is invoked without a
                    // check.
                    playCallback.Invoke(entryPoint?.gameObject);
                    LoadFinishTriggerEvent();
                    EventDispatcher.TriggerEvent(MessageField.ShowGuids, "EARTH_SURFACE");
                }
                , f => { EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.49f + f / 2, ""); });
        }

        #region 静默查找入口点

        private static Transform FindEntryPoint()
        {
            Transform entryPoint = null;
            // GameObject.Find returns only active objects, so an inactive SceneRoot yields null.
            GameObject sceneRoot = GameObject.Find("SceneRoot");
            if (sceneRoot == null)
            {
                return null;
            }

            entryPoint = FindEntryPoints(sceneRoot.transform, "entry_point");
            return entryPoint;
        }

        private static Transform FindEntryPoints(Transform sceneRoot, string name)
        {
            // With no argument, GetComponentsInChildren includes the root and only active objects,
            // and the first name match in that order is returned.
            var childs = sceneRoot.GetComponentsInChildren<Transform>();
            for (int i = 0, max = childs.Length; i < max; i++)
            {
                if (childs[i].name == name)
                {
                    return childs[i];
                }
            }
            return null;
        }

        #endregion 静默查找入口点
    }
}
