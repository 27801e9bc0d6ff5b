/*
 * Wraps a native analytics library behind a lazily created singleton. Initialize must succeed
 * first, because it sets the _initDone flag that the event, map, exception and debug-mode methods
 * check before calling native code. LogIn, LogOut and DoRelease call through without that check.
 * Dictionary attributes are copied into fixed-size MapNode structs, and each struct is marshalled
 * into its own unmanaged block whose pointers go to the native call and are freed afterwards.
 * SelectStatistic links UI objects to events: it searches the target and its ancestors for a
 * StatisticTag and records that tag's event id, skipping Selectables that are not interactable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.Statistic
{
    public enum StatisticEnvType
    {
        Produce = 0,
        Integration = 1,
        PreProduce = 2,
    }

    public class StatisticManager
    {
        /// <summary>
        /// Every entry point binds by name to the same native library; sdkDirectory is passed as a
        /// wide (UTF-16) string, while the other strings use default string marshalling.
        /// </summary>
        [DllImport("libNDDataSdkEx")]
        private static extern bool Init([MarshalAs(UnmanagedType.LPWStr)] string sdkDirectory, string appKey, string lpszAppVer,
        string lpszChannel, int envType = 0);

        [DllImport("libNDDataSdkEx")]
        private static extern void Release();

        [DllImport("libNDDataSdkEx")]
        private static extern void Login(long userId, string accountId);

        [DllImport("libNDDataSdkEx")]
        private static extern void Logout();

        [DllImport("libNDDataSdkEx")]
        private static extern void AddEvent(string eventId);

        [DllImport("libNDDataSdkEx")]
        private static extern void AddEventAttribute(string eventId, string attribute);

        [DllImport("libNDDataSdkEx")]
        private static extern void AddEventMap(string eventId, IntPtr[] mapAttributes, int count);

        [DllImport("libNDDataSdkEx")]
        private static extern void AddEventMapValue(string eventId, IntPtr[] mapAttributes, int count, int value);

        [DllImport("libNDDataSdkEx")]
        private static extern bool AddException(string exceptionType, int level, string exceptionDescription);

        [DllImport("libNDDataSdkEx")]
        private static extern void SetDebugMode(bool isDebugMode);

        /// <summary>
        /// _instance is created on first access to Instance and never replaced; _locker guards that
        /// creation.
        /// </summary>
        private static StatisticManager _instance = null;
        private static object _locker = new object();

        /// <summary>
        /// Set only when Init returns true; DoRelease leaves it set.
        /// </summary>
        private bool _initDone = false;

        /// <summary>
        /// 嵌入自定义字典值结构体变量
        /// </summary>
        struct MapNode
        {
            /// <summary>
            /// ByValTStr with SizeConst 260 embeds each string as an inline 260-character buffer,
            /// so the struct has a constant size for Marshal.SizeOf and longer strings are cut to
            /// fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string Key;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string Value;
        }

        public static StatisticManager Instance
        {
            get
            {
                // The outer test avoids taking the lock once the instance exists; the inner test
                // stops two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new StatisticManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private StatisticManager()
        {

        }

        /// <summary>
        /// 初始化统计数据
        /// </summary>
        /// <param name="sdkDirectory">插件资源路径</param>
        /// <param name="appKey">接入统计平台分配的appKey</param>
        /// <param name="appVersion">当前应用版本</param>
        /// <param name="channel">当前应用渠道</param>
        /// <param name="debugMode">是否开启调试模式</param>
        /// <param name="envType">默认生产环境，可供切换测试环境</param>
        public bool Initialize(string sdkDirectory, string appKey, string appVersion, string channel, 
            bool debugMode = false, StatisticEnvType envType = StatisticEnvType.Produce)
        {
            // The enum is passed as its integer value, e.g. Integration becomes 1.
            if (Init(sdkDirectory, appKey, appVersion, channel, (int)envType))
            {
                Debug.Log("StatisticManager init success");
                _initDone = true;
                // Applied only after _initDone is set, because DebugMode does nothing while it is
                // false.
                DebugMode(debugMode);
            }
            else
            {
                Debug.LogError("StatisticManager init error");
            }


            // A failed call leaves _initDone unchanged, so a failure after an earlier success
            // still returns true.
            return _initDone;
        }

        /// <summary>
        /// 销毁统计
        /// </summary>
        public void DoRelease()
        {
            Release();
        }

        /// <summary>
        /// 登陆统计
        /// </summary>
        public void LogIn(long userId, string accountId = "")
        {
            Login(userId, accountId);
        }

        /// <summary>
        /// 退出登录统计
        /// </summary>
        public void LogOut()
        {
            Logout();
        }

        /// <summary>
        /// 事件统计
        /// </summary>
        public void StatisticEvent(string eventId)
        {
            // Before a successful Initialize, events are dropped silently.
            if (_initDone)
            {
                AddEvent(eventId);
            }
        }

        public void StatisticEvent(string eventId, string eventAttribute)
        {
            if (_initDone)
            {
                AddEventAttribute(eventId, eventAttribute);
            }
        }

        /// <summary>
        /// 自定义属性字典统计
        /// </summary>
        public void StatisticEventMap(string eventId, Dictionary<string, string> dicAttributes)
        {
            // Empty event ids and null or empty dictionaries are ignored, so the native side never
            // receives a count of zero.
            if (_initDone && !string.IsNullOrEmpty(eventId) && null != dicAttributes && dicAttributes.Count > 0)
            {
                MapNode[] nodeAttributes = new MapNode[dicAttributes.Count];
                int nIdx = 0;
                // Pairs are copied in the dictionary's enumeration order, e.g. {a:1, b:2} gives
                // nodes [a,1] then [b,2].
                foreach (string item in dicAttributes.Keys)
                {
                    MapNode node = new MapNode();
                    node.Key = item;
                    node.Value = dicAttributes[item];
                    nodeAttributes[nIdx] = node;
                    ++nIdx;
                }

                int nAttrSize = dicAttributes.Count;
                // This is the marshalled size of one MapNode, which is the same for every node
                // because both strings are fixed-length buffers.
                int size = Marshal.SizeOf(typeof(MapNode));
                IntPtr[] pSteps = new IntPtr[nAttrSize];
                for (int idx = 0; idx < nAttrSize; ++idx)
                {
                    pSteps[idx] = Marshal.AllocHGlobal(size);
                    // fDeleteOld is false because each block is freshly allocated and holds no
                    // earlier structure to free.
                    Marshal.StructureToPtr(nodeAttributes[idx], pSteps[idx], false);
                }

                // The native function receives an array of pointers, one per node, plus their
                // count.
                AddEventMap(eventId, pSteps, nAttrSize);
                // The blocks are freed right after the call returns, so the pointers are no longer
                // valid after this point.
                for (int idx = 0; idx < nAttrSize; ++idx)
                {
                    Marshal.FreeHGlobal(pSteps[idx]);
                }
            }
        }

        /// <summary>
        /// Uses the same marshalling as the overload above, then passes the extra integer along
        /// with the attribute pointers to AddEventMapValue.
        /// </summary>
        public void StatisticEventMap(string eventId, Dictionary<string, string> dicAttributes, int value)
        {
            if (_initDone && !string.IsNullOrEmpty(eventId) && null != dicAttributes && dicAttributes.Count > 0)
            {
                MapNode[] nodeAttributes = new MapNode[dicAttributes.Count];
                int nIdx = 0;
                foreach (string item in dicAttributes.Keys)
                {
                    MapNode node = new MapNode();
                    node.Key = item;
                    node.Value = dicAttributes[item];
                    nodeAttributes[nIdx] = node;
                    ++nIdx;
                }

                int nAttrSize = dicAttributes.Count;
                int size = Marshal.SizeOf(typeof(MapNode));
                IntPtr[] pSteps = new IntPtr[nAttrSize];
                for (int idx = 0; idx < nAttrSize; ++idx)
                {
                    pSteps[idx] = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(nodeAttributes[idx], pSteps[idx], false);
                }

                AddEventMapValue(eventId, pSteps, nAttrSize, value);
                for (int idx = 0; idx < nAttrSize; ++idx)
                {
                    Marshal.FreeHGlobal(pSteps[idx]);
                }
            }
        }

        /// <summary>
        /// 异常统计
        /// </summary>
        /// <param name="exceptionType">异常类型</param>
        /// <param name="level">异常等级:0 crash 1 紧急 2 一般</param>
        /// <param name="exceptionDescription">异常描述</param>
        public void StatisticException(string exceptionType, int level, string exceptionDescription)
        {
            if (_initDone)
            {
                // The native call's bool result is discarded.
                AddException(exceptionType, level, exceptionDescription);
            }
        }

        public void DebugMode(bool isDebugMode)
        {
            // Before a successful Initialize this does nothing, which is why Initialize calls it
            // only after setting _initDone.
            if (_initDone)
            {
                SetDebugMode(isDebugMode);
            }
        }

        /// <summary>
        /// Walks up the hierarchy recursively and returns the component on obj if it has one,
        /// otherwise the first one found on an ancestor, or null once the root is passed without a
        /// match.
        /// </summary>
        private static T GetComponentInParent<T>(GameObject obj) where T : Component
        {
            T parent = default(T);
            parent = obj.GetComponent<T>();
            if (parent == null)
            {
                Transform parentObj = obj.transform.parent;
                if (parentObj != null)
                {
                    parent = GetComponentInParent<T>(parentObj.gameObject);
                }
            }

            return parent;
        }

        /// <summary>
        /// 动态挂载统计标签
        /// </summary>
        /// <param name="target">目标物体</param>
        /// <param name="eventTag">统计事件标识</param>
        public StatisticTag AddStatisticTag(GameObject target, string eventTag)
        {
            // Returns null for a null target; otherwise reuses an existing StatisticTag, so
            // repeated calls never add a second one.
            if (target == null) return null;
            StatisticTag tag = target.GetComponent<StatisticTag>();
            if (tag == null)
            {
                tag = target.AddComponent<StatisticTag>();
            }

            // A null or empty eventTag keeps the tag's current value.
            if (!string.IsNullOrEmpty(eventTag))
            {
                tag.EventTag = eventTag;
            }

            return tag;
        }

        /// <summary>
        /// 选择自动统计
        /// </summary>
        /// <param name="target">物体自身或父级带有统计标签物体</param>
        public void SelectStatistic(GameObject target)
        {
            if (target == null) return;
            StatisticTag tag = GetComponentInParent<StatisticTag>(target);
            // A nearest tag without an event id records nothing, even if a higher ancestor has
            // one, because the search stops at the first tag found.
            if (tag != null && !string.IsNullOrEmpty(tag.EventTag))
            {
                // The Selectable is looked up on the tagged object, not on the target that was
                // passed in.
                Selectable uibutton = tag.GetComponent<Selectable>();
                if (uibutton != null)
                {
                    // A non-interactable control records nothing; an object without a Selectable
                    // always records.
                    if (uibutton.interactable)
                    {
                        // StatisticEvent still drops the event if Initialize has not succeeded,
                        // but the log line below is written either way.
                        StatisticEvent(tag.EventTag);
                        Debug.Log(string.Format("Click StatisticEvent: Name:{0} TAG:{1}", tag.gameObject.name, tag.EventTag));
                    }
                }
                else
                {
                    StatisticEvent(tag.EventTag);
                    Debug.Log(string.Format("Click StatisticEvent: Name:{0} TAG:{1}", tag.gameObject.name, tag.EventTag));
                }
            }
        }
    }
}
