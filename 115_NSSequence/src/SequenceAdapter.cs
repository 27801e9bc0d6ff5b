/*
 * Bundles the host callbacks the sequence system needs: agent lists and events, agent binding,
 * object lookup by guid, the current scene id and sequences by name. A host either assigns the
 * public delegates or subclasses and overrides the virtual methods. Each wrapper calls its
 * delegate when it is set and otherwise returns null or false, so without a host, lookups find
 * nothing and binding reports failure. Sequence.Load and SequenceControl reach it through
 * SequenceControl.singleton.Adpter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NS_Sequence
{
    ///<summary>
    /// 　适配器
    ///</summary>
    public class SequenceAdapter
    {

        //加载一个Agent的列表
        public delegate List<string> LoadSequenceAgentList(GameObject obj);

        //看一个agent是否绑定事件
        public delegate List<string> LoadAgentEventList(GameObject obj);

        //绑定游戏对象和Agent
        public delegate bool BindAgentWithObjectHandler(GameObject go, string guid, string agentClass);

        //取消绑定
        public delegate bool RemoveObjectBindAgentHandler(GameObject go, string guid);

        /// <summary>
        /// 通过传过来的查找方式获取对象
        /// </summary>
        public delegate GameObject GetObjByGuidHandler(string guid);

        /// <summary>
        /// 获取当前场景场景的GUID
        /// </summary>
        public delegate string GetCurrentSceneIDHandler();

        /// <summary>
        /// 通过名字获取这一系列动画
        /// </summary>
        public delegate Sequence GetAnimatorByNameHandler(string guid, string name);


        public LoadSequenceAgentList GetAgentSequence;
        public LoadAgentEventList AgentEventList;
        public BindAgentWithObjectHandler Bind_Agent_With_Object;
        public RemoveObjectBindAgentHandler Remove_Object_Bind_Agent;
        public GetObjByGuidHandler GetObjByGuid_;
        public GetCurrentSceneIDHandler GetCurrentSceneID_;
        public GetAnimatorByNameHandler GetAnimatorByName_;


        /// <summary>
        /// Null when no handler is set, so callers get null rather than an empty list.
        /// </summary>
        public virtual List<string> GetAgentEvents(GameObject obj)
        {
            if (AgentEventList != null)
                return AgentEventList(obj);

            return null;
        }

        /// <summary>
        /// False when no handler is set, the same value a failing handler returns.
        /// </summary>
        public virtual bool BindAgentWithObject(GameObject go, string guid, string agentClass)
        {
            if (this.Bind_Agent_With_Object != null)
                return Bind_Agent_With_Object(go, guid, agentClass);

            return false;
        }


        public virtual bool RemoveObjectBindAgent(GameObject go, string guid)
        {
            if (this.Remove_Object_Bind_Agent != null)
                return Remove_Object_Bind_Agent(go, guid);

            return false;
        }

        /// <summary>
        /// Null both when no handler is set and when the handler finds nothing; Sequence.Load
        /// treats the two alike.
        /// </summary>
        public virtual GameObject GetObjByGuid(string guid)
        {
            if (GetObjByGuid_ != null)
                return GetObjByGuid_(guid);
                
            return null;
        }


        /// <summary>
        /// Not virtual, unlike the wrappers above, so only the delegate can change it;
        /// SequenceControl.CreateSceneSequences stores the result as the scene guid, which is null
        /// without a handler.
        /// </summary>
        public string GetCurrentSceneID()
        {
            if (GetCurrentSceneID_ != null)
                return GetCurrentSceneID_();
            return null;
        }

        /// <summary>
        /// 根据guid和动画名获取动画
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Sequence GetAnimatorByName(string guid, string name)
        {
            // Null when no handler is set.
            if (GetAnimatorByName_ != null)
                return GetAnimatorByName_(guid, name);
            return null;
        }

        // A host (118's MySequenceAdapter) overrides these and the virtual wrappers above; SequenceControl
        // calls the adapter handed to Init. Without a host a resource is not found: LoadFinish gets null, so
        // the keyframe waiting on it still finishes loading.
        public virtual object GetAnimationResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
        {
            if (LoadFinish != null)
                LoadFinish(null);
            return null;
        }

        public virtual object GetAudioResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
        {
            if (LoadFinish != null)
                LoadFinish(null);
            return null;
        }

        /// <summary>
        /// The default bodies of these three do nothing; a subclass supplies the behaviour.
        /// </summary>
        public virtual void DoLuaString(GameObject obj, string luaStr) { }

        public virtual void CallLuaFunc(GameObject obj, string name, List<object> objs) { }

        /// <summary>
        /// Does nothing by default, so successTips is not called unless a subclass overrides this.
        /// </summary>
        public virtual void toSave(Action successTips) { }
    }
}
