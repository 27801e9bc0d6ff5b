/*
 * Keeps a single shared registry of UIControlBase objects keyed by an integer ID. Controls add and
 * remove themselves, and any code can fetch one by ID. Adding keeps the first entry for an ID, and
 * removing or finding an absent ID does nothing or returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using ResourceComponent;

namespace UIFramework
{
    /// <summary>
    /// UI管理类
    /// </summary>
    public class UIManager
    {
        private static UIManager _instance;
        public static UIManager Instance
        {
            get
            {
                // Double-checked locking: the lock is taken only while no instance exists, and the
                // second check stops two threads from each creating one.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new UIManager();
                    }
                }
                return _instance;
            }
        }
        private UIManager()
        {

        }

        private Dictionary<int, UIControlBase> _uiControlSet = new Dictionary<int, UIControlBase>();

        /// <summary>
        /// 增加UI项, 由控件对象调用
        /// </summary>
        /// <param name="control"></param>
        public void AddControl(int id, UIControlBase control)
        {
            if (_uiControlSet != null)
            {
                // The first registration for an ID wins; later ones are silently ignored rather
                // than replacing it.
                if (!_uiControlSet.ContainsKey(id))
                {
                    _uiControlSet.Add(id, control);
                }
            }
        }
        /// <summary>
        /// 移除UI项，由控件对象调用
        /// </summary>
        public void RemoveControl(int id)
        {
            if (_uiControlSet != null)
            {
                // An absent ID is a no-op, so removing twice is harmless.
                if (_uiControlSet.ContainsKey(id))
                {
                    _uiControlSet.Remove(id);
                }
            }
        }
        /// <summary>
        /// 根据ID查找一个存在的UI项
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UIControlBase FindControl(int id)
        {
            UIControlBase target = null;
            if (_uiControlSet != null)
            {
                if (_uiControlSet.ContainsKey(id))
                {
                    target = _uiControlSet[id];
                }
            }
            return target;
        }

        /// <summary>
        /// Static field initializers run before Instance can be used, so the lock object already
        /// exists on first access.
        /// </summary>
        private static object _locker = new object();
    }
}
