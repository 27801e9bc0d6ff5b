/*
 * Lets callers subscribe to single and double clicks on empty space, grouped by custom button key.
 * Init creates a click recogniser that reports only the final result, routes its two delegates to
 * OnClickBlank and OnDoubleClickBlank, and hands it to the common event object. The setter methods
 * afterwards adjust that recogniser. When a result arrives, the handlers stored under the event's
 * custom button run with the shared callback info, followed by the global callback.
 */
namespace SRInputInteractiveLib
{
    using MinoLix.VLEventSystems;

    using SRInputEventSystemLib;
    using SRInputPerformanceLib;
    using System;
    using System.Collections.Generic;
    using Autofac;
    using UnityEngine.EventSystems;

    [RegisterAttribute(Singleton = false)]
    class SRCommonComponent : SRInteractiveComponent, ISRCommonComponent
    {
        /// <summary>
        /// Per-key handler sets. The HashSet keeps a handler from being stored twice under the same
        /// key.
        /// </summary>
        private Dictionary<string, HashSet<Action<SRInteractiveData>>> ClickBlank = new Dictionary<string, HashSet<Action<SRInteractiveData>>>();
        private Dictionary<string, HashSet<Action<SRInteractiveData>>> DoubleClickBlank = new Dictionary<string, HashSet<Action<SRInteractiveData>>>();
        /// <summary>
        /// Created in Init, so the interval, duration, final-click and tolerance setters need Init
        /// to have run first.
        /// </summary>
        private ISRCommonClickComponent clickBase;

        public override void Init()
        {
            base.Init();
            const string phaseId = "";
            clickBase = SRPerformanceFacade.CreatePerformance<ISRCommonClickComponent>(this.gameobject, phaseId, out int id);
            // Final mode holds clicks until timeout, so a double click reaches only the
            // double-click handlers, not the single-click ones as well.
            clickBase.RaiseOnFinalClick = true;
            clickBase.OnClick = this.OnClickBlank;
            clickBase.OnDoubleClick = this.OnDoubleClickBlank;
            SREventFacade.eventObjManager.GetCommonEventObj().AddEventComponent(clickBase as SRCommonClickComponent);
        }

        public void AddClickBlank(string key, Action<SRInteractiveData> action)
        {
            // A key's set is created on first use and stays in place even after its last handler
            // is removed.
            if (!ClickBlank.ContainsKey(key))
            {
                ClickBlank.Add(key, new HashSet<Action<SRInteractiveData>>());
            }
            var set = ClickBlank[key];
            // Adding the same delegate twice under one key changes nothing.
            if (set.Contains(action))
            {
                return;
            }
            set.Add(action);
        }

        /// <summary>
        /// Unknown keys and handlers that are not present are ignored.
        /// </summary>
        public void RemoveClickBlank(string key, Action<SRInteractiveData> action)
        {
            if (!ClickBlank.ContainsKey(key))
            {
                return;
            }
            var set = ClickBlank[key];
            if (set.Contains(action))
            {
                set.Remove(action);
            }
        }

        public void AddDoubleClickBlank(string key, Action<SRInteractiveData> action)
        {
            if (!DoubleClickBlank.ContainsKey(key))
            {
                DoubleClickBlank.Add(key, new HashSet<Action<SRInteractiveData>>());
            }
            var set = DoubleClickBlank[key];
            if (set.Contains(action))
            {
                return;
            }
            set.Add(action);
        }

        public void RemoveDoubleClickBlank(string key, Action<SRInteractiveData> action)
        {
            if (!DoubleClickBlank.ContainsKey(key))
            {
                return;
            }
            var set = DoubleClickBlank[key];
            if (set.Contains(action))
            {
                set.Remove(action);
            }
        }
        /// <summary>
        /// Removing before adding means a callback added again is still subscribed only once.
        /// </summary>
        public void AddInteractiveGlobalCallBack(Action<SRInteractiveData> callback)
        {
            m_InteractiveAction -= callback;
            m_InteractiveAction += callback;
        }

        public void RemoveInteractiveGlobalCallBack(Action<SRInteractiveData> callback)
        {
            m_InteractiveAction -= callback;
        }
        public void SetIntervalTime(float time)
        {
            clickBase.MaxDelayBetweenClick = time;
        }

        public void SetMaxDuration(float time)
        {
            clickBase.MaxDuration = time;
        }

        public void RaiseOnFinalClick(bool final)
        {
            clickBase.RaiseOnFinalClick = final;
        }

        public void ClickTolerance(float tolerance)
        {
            clickBase.ClickTolerance = tolerance;
        }

        /// <summary>
        /// Nothing fires for a button that never had a key registered, not even the global
        /// callback. A key whose set is now empty still fires the global callback.
        /// </summary>
        public void OnClickBlank(SRVLCustomEventData data)
        {
            if (ClickBlank.ContainsKey(data.customButton))
            {
                HashSet<Action<SRInteractiveData>> handlers = ClickBlank[data.customButton];
                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.ClickBlank;
                // Blank clicks carry no positions; after Reset only the type and this flag are
                // set.
                m_cCallBackInfo.m_bClickNothing = true;
                foreach (var handler in handlers)
                {
                    handler?.Invoke(m_cCallBackInfo);
                }
                // The global callback runs after the keyed handlers and receives the same info
                // object.
                m_InteractiveAction?.Invoke(m_cCallBackInfo);
            }
        }

        /// <summary>
        /// Same flow as OnClickBlank, using the double-click handler sets and type.
        /// </summary>
        public void OnDoubleClickBlank(SRVLCustomEventData data)
        {
            if (DoubleClickBlank.ContainsKey(data.customButton))
            {
                HashSet<Action<SRInteractiveData>> handlers = DoubleClickBlank[data.customButton];
                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.DoubleClickBlank;
                m_cCallBackInfo.m_bClickNothing = true;
                foreach (var handler in handlers)
                {
                    handler?.Invoke(m_cCallBackInfo);
                }
                m_InteractiveAction?.Invoke(m_cCallBackInfo);
            }
        }
    }
}
