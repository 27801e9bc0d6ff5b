/*
 * Finds scene objects and 3dp UI controls by guid within a namespace taken from the agent's owner,
 * and lets scripts set a control's alpha. SetUIAlpha calls GetControl, which calls GetSceneNode,
 * which scopes its guid lookup with GetTreeNS. A tree-node owner takes the namespace of its first
 * child; any other owner uses its own namespace.
 */
using System;
using System.Linq;
using AgentAttributeInCSharp;
using AgentSystem;
using Scene;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace UIAction
{

    public class ActionCommon : AgentComponentBase
    {
        /// <summary>
        /// Returns null without querying ControlUtility when no object matches the guid in the
        /// current namespace.
        /// </summary>
        public Common._3dpControl.IControl GetControl(string guid)
        {
            var go = GetSceneNode(guid);
            if (go == null)
            {
                return null;
            }

            var control = Common._3dpControl.ControlUtility.Get3DpControl<Common._3dpControl.IControl>(go);
            return control;
        }

        /// <summary>
        /// Exposed to Lua as readable and flagged for networking through the agent attribute.
        /// </summary>
        [AgentAttriInFunction(
            LuaAccess = LUAACCESSTYPE.LUAREADABLE,
            FuncNetPro = FUNCNETPRO.NETABLE
        )]
        public void SetUIAlpha(string guid, float alpha)
        {
            var control = GetControl(guid);
            if (control == null)
            {
                // A missing control is only logged, so the alpha stays unchanged and no exception
                // reaches the Lua caller.
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            control.Alpha = alpha;
        }

        public GameObject GetSceneNode(string guid)
        {
            // The namespace is recomputed on every lookup, so resolution follows the owner's
            // current scene node.
            var curNS = GetTreeNS();

            return SceneManager.Instance.GetGameObject(curNS, guid);
        }

        public string GetTreeNS()
        {
            // Stays empty when there is no agentObj, no descriptor, or no usable first child.
            string curNS = "";
            if (Owner.agentObj != null)
            {
                var sceneNode = SceneManager.Instance.GetSceneNodeDescriptor(Owner.agentObj);
                if (sceneNode != null)
                {
                    if (sceneNode.Type == SceneNodeType.TREENODE)
                    {
                        var children = sceneNode.GetChildren();
                        // Only the first child is read: a null or empty list falls through
                        // to the error branch.
                        var obj = children?.FirstOrDefault()?.gameObject;
                        if (obj != null)
                        {
                            curNS = SceneManager.Instance.GetNameSpace(obj);
                        }
                        else
                        {
                            Debug.LogErrorFormat("GUID {0} GetLuaTableBy3dpGuid ERROR: ", Owner);
                            Debug.LogFormat("<size><color=yellow> guid: {0} type: {1}, ns: {2} name: {3} </color> </size> ",
                                sceneNode.Guid, sceneNode.Type, curNS, sceneNode.Name);
                        }
                    }
                    else
                    {
                        //如果要求ns 则返回自己的ns
                        curNS = GetSelfNS();
                    }
                }
            }

            return curNS;
        }

        protected string GetSelfNS()
        {
            // Without an agent object the namespace falls back to the empty string.
            if (Owner.agentObj != null)
                return SceneManager.Instance.GetNameSpace(Owner.agentObj);
            return "";
        }
    }
}
