/*
 * Base for Lua-facing interaction components that track interactives by integer id. Two per-id
 * caches hold the description object and the manager used for each id. Subclasses fill them
 * through GetInteractiveInfo and GetInteractiveMgr, which resolve a new object from the container
 * the first time an id is seen. The typed parameter getters read interaction data from the cached
 * manager and fall back to a default when the id has no manager, and RemoveComponent clears both
 * caches for an id after asking its manager to drop the interactive.
 */
using Autofac;
using System;
using System.Collections.Generic;
using AgentAttributeInCSharp;
using ASEInteractive;
using AgentSystem;
using SRInputInteractiveLib;
using SRInputPerformanceLib;
using UnityEngine;

namespace AgentSystemExtension
{
    /// <summary>
    /// 适配激光交互数据
    /// </summary>
    public class AgentComponent_InteractiveBase : AgentComponentBase
    {

        /// <summary>
        /// Keyed by interactive id; an entry exists only after GetInteractiveInfo has been called
        /// for that id.
        /// </summary>
        protected Dictionary<int, ILuaInteractiveInfo> m_dicLuaInteractiveInfo = new Dictionary<int, ILuaInteractiveInfo>();
        /// <summary>
        /// The getters and RemoveComponent consult only this map, so an id is unknown to them until
        /// GetInteractiveMgr has run for it.
        /// </summary>
        protected Dictionary<int, IInteractiveMgr> m_dicInteractiveMgr = new Dictionary<int, IInteractiveMgr>();

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public string GetStringParam(int id,string ParamName)
        {
            IInteractiveMgr mgr;

            // An unknown id returns String.Empty, not null; the other getters fall back to false,
            // 0 and zero vectors.
            if (m_dicInteractiveMgr.TryGetValue(id, out mgr))
            {
                return mgr.data.GetStringParam(ParamName);
            }
            return String.Empty;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public bool GetBoolParam(int nInterativeObjId,string ParamName)
        {
            IInteractiveMgr mgr;
            if (m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                return mgr.data.GetBoolParam(ParamName);
            }
            return false;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public float GetFloatParam(int nInterativeObjId, string ParamName)
        {
            IInteractiveMgr mgr;

            if (m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                return mgr.data.GetFloatParam(ParamName);
            }
            return 0.0f;
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public int GetIntParam(int nInterativeObjId, string strParamName)
        {
            IInteractiveMgr mgr;
            if (m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                return mgr.data.GetIntParam(strParamName);
            }
            return 0;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public Vector3 GetVector3Param(int nInterativeObjId, string strParamName)
        {
            IInteractiveMgr mgr;

            if (m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                return mgr.data.GetVector3Param(strParamName);
            }
            return Vector3.zero;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public Vector2 GetVector2Param(int nInterativeObjId, string strParamName)
        {
            IInteractiveMgr mgr;

            if (m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                return mgr.data.GetVector2Param(strParamName);
            }
            return Vector2.zero;
        }

        protected ILuaInteractiveInfo GetInteractiveInfo(int nInterativeObjId)
        {
            ILuaInteractiveInfo info;

            // The first request for an id resolves a fresh info from the container and caches it;
            // later requests return the same object.
            if (!m_dicLuaInteractiveInfo.TryGetValue(nInterativeObjId, out info))
            {
                info = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
                m_dicLuaInteractiveInfo.Add(nInterativeObjId, info);
            }

            return info;
        }
        protected IInteractiveMgr GetInteractiveMgr(int nInterativeObjId)
        {
            IInteractiveMgr mgr;
            if (!m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                // Cached per id, so SetCallBack and later parameter reads for one id go through
                // the same manager instance.
                mgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
                m_dicInteractiveMgr.Add(nInterativeObjId, mgr);
            }
            return mgr;
        }

        protected void RemoveComponent<T>(int nInterativeObjId) where T : ISRPerformance
        {
            // Info and manager entries are independent: an id with info but no manager is only
            // dropped from the info map, and RemoveInteractive is not called.
            if (m_dicLuaInteractiveInfo.ContainsKey(nInterativeObjId))
                m_dicLuaInteractiveInfo.Remove(nInterativeObjId);

            IInteractiveMgr mgr;
            if (m_dicInteractiveMgr.TryGetValue(nInterativeObjId, out mgr))
            {
                mgr.RemoveInteractive<T>(nInterativeObjId);
                m_dicInteractiveMgr.Remove(nInterativeObjId);
            }
        }

    }
}
