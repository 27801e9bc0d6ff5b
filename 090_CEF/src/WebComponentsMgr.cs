/*
 * Keeps one shared registry of PelmeTia components keyed by an integer page key, created on first
 * access through Instance. Add and Remove change the dictionary. After a removal, Remove checks
 * whether any remaining component with web content is still active in the hierarchy, and if none
 * is, it clears InternalPluginHelper.ActiveFocus. Get, IsActive and GetFocusComponent only read
 * the same dictionary. UnInitialize calls DoDestroy on every entry and empties the registry, but
 * the instance itself stays in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CEF
{
    /// <summary>
    /// web组件管理器
    /// </summary>
    internal class WebComponentsMgr
    {
        private readonly Dictionary<int, PelmeTia> _dictComponents =
            new Dictionary<int, PelmeTia>();

        /// <summary>
        /// Reused buffer returned by GetActiveInHierarchyComponents; each call clears and refills
        /// it, so a list a caller kept from an earlier call changes on the next call.
        /// </summary>
        private readonly List<PelmeTia> _lsCache = new List<PelmeTia>();

        private static WebComponentsMgr _instance;

        public static WebComponentsMgr Instance
        {
            // No locking here; the first read of Instance constructs the single instance and later
            // reads return it.
            get { return _instance ?? (_instance = new WebComponentsMgr()); }
        }

        /// <summary>
        /// 所有web组件
        /// </summary>
        public Dictionary<int, PelmeTia> DictComponents { get { return _dictComponents; } }

        /// <summary>
        /// 添加一个web组件,key存在就放弃
        /// </summary>
        /// <param name="pageKey"></param>
        /// <param name="wp"></param>
        public void Add(int pageKey, PelmeTia wp)
        {
            // A key already mapped to a non-null component is left as it is, and the new component
            // is dropped without notice.
            if (_dictComponents.ContainsKey(pageKey) && _dictComponents[pageKey] != null)
            {
                return;
            }
            _dictComponents.Add(pageKey, wp);
        }

        /// <summary>
        /// 移除web组件
        /// </summary>
        /// <param name="pageKey"></param>
        public void Remove(int pageKey)
        {
            if (!_dictComponents.ContainsKey(pageKey))
            {
                return;
            }
            _dictComponents.Remove(pageKey);
            // Runs only after an entry was actually removed, so focus is re-checked against the
            // components that remain.
            TryResetActiveFocus();
        }

        /// <summary>
        /// 获取key对应的PelmeTia
        /// </summary>
        /// <param name="pageKey"></param>
        /// <returns></returns>
        public PelmeTia Get(int pageKey)
        {
            PelmeTia wp = null;
            // TryGetValue leaves wp null for a missing key, so an absent key returns null instead
            // of throwing.
            _dictComponents.TryGetValue(pageKey, out wp);
            return wp;
        }

        /// <summary>
        /// key对应web组件是否处于激活
        /// </summary>
        /// <param name="pageKey"></param>
        /// <returns></returns>
        public bool IsActive(int pageKey)
        {
            bool bActive = false;
            if (_dictComponents.ContainsKey(pageKey))
            {
                PelmeTia cp = _dictComponents[pageKey];
                // A key mapped to null counts as inactive, the same as a missing key.
                bActive = cp != null && cp.gameObject.activeInHierarchy;
            }
            return bActive;
        }

        public PelmeTia GetFocusComponent()
        {
            foreach (var t in _dictComponents)
            {
                // Returns the first entry in dictionary enumeration order whose IsFocus is set, or
                // null when no entry has it set.
                if (t.Value.IsFocus)
                {
                    return t.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 是否还存在web组件被激活,如果没有就取消CEF活跃
        /// </summary>
        private void TryResetActiveFocus()
        {
            // The count is zero only when no registered component passes every check in
            // GetActiveInHierarchyComponents.
            if (GetActiveInHierarchyComponents().Count == 0)
            {
                InternalPluginHelper.ActiveFocus = false;
            }
        }

        /// <summary>
        /// 获取激活状态的web组件
        /// </summary>
        /// <returns></returns>
        public List<PelmeTia> GetActiveInHierarchyComponents()
        {
            _lsCache.Clear();
            foreach (var t in _dictComponents)
            {
                PelmeTia cp = t.Value;
                // A component counts only if it, its WebComponent and that WebContent are all
                // non-null and its GameObject is active in the hierarchy.
                if (cp != null && cp.WebComponent != null && cp.WebComponent.WebContent != null &&
                    cp.gameObject.activeInHierarchy)
                {
                    _lsCache.Add(cp);
                    // The loop stops at the first match, so the returned list holds either zero or
                    // one component.
                    break;
                }
            }
            return _lsCache;
        }
        
        /// <summary>
        /// 取消初始化，销毁所有web组件
        /// </summary>
        public static void UnInitialize()
        {
            if(_instance == null)
                return;
            foreach (var t in _instance._dictComponents)
            {
                // DoDestroy runs on each entry before Clear, so every registered component gets
                // the call.
                t.Value.DoDestroy();
            }
            _instance._dictComponents.Clear();
        }
    }
}
