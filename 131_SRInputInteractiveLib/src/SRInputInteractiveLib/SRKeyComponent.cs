/*
 * Detects key combinations. Key-down and key-up events keep a set of the keys currently held, and
 * a per-frame update started in Init compares that set with each registered combination. A
 * combination whose keys are all held raises KeysDown once, then KeysContinue each time its press
 * timer reaches the trigger time, and KeysUp on the first frame it is no longer held. Each event
 * goes both to the combination's own action and to the shared interactive action.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Autofac;
using MinoLix;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;

#endregion //Using

namespace SRInputInteractiveLib
{
    /// <summary>
    /// One registered combination, holding its subscribed callbacks, its key codes or axis names,
    /// and the press state that the update loop advances.
    /// </summary>
    public class KeysInfo
    {
        public Action<SRInteractiveData> _action;
        public HashSet<string> _listAxisName = new HashSet<string>();
        public HashSet<VLKeyCode> _listKeyCodes = new HashSet<VLKeyCode>();

        /// <summary>
        /// bIsKeyDown true means the next held frame raises KeysDown; bCanUp records that KeysDown
        /// has fired, so a release must produce KeysUp; bKeysUp marks that release as pending.
        /// </summary>
        public bool bIsKeyDown = true;
        public bool bCanUp = false;
        public bool bKeysUp = false;
        public bool bIsAxis = false;
        /// <summary>
        /// fKeysContinueTime adds up the seconds held since KeysDown, while fTotalPressTime is
        /// cleared each time KeysContinue fires and so paces those events.
        /// </summary>
        public float fKeysContinueTime = 0;
        public float fTotalPressTime = 0;

        /// <summary>
        /// Compares as sets, needing equal counts and each own code present in codes: {A, B}
        /// matches {B, A} but not {A, B, C}.
        /// </summary>
        public bool CompareKeyCodes(HashSet<VLKeyCode> codes)
        {
            if (_listKeyCodes.Count != codes.Count) { return false; }

            foreach (var code in _listKeyCodes)
            {
                if (!codes.Contains(code))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The same set comparison over axis names, used by the axis registration methods.
        /// </summary>
        public bool CompareKeyCodes(HashSet<string> codes)
        {
            if (_listAxisName.Count != codes.Count) { return false; }

            foreach (var code in _listAxisName)
            {
                if (!codes.Contains(code))
                {
                    return false;
                }
            }
            return true;
        }
    }

    [RegisterAttribute(Singleton = false)]
    class SRKeyComponent : SRInteractiveComponent, ISRKeyComponent
    {
        /// <summary>
        /// KeysInfo does not override equality, so this set compares entries by reference, and the
        /// Add methods avoid duplicate combinations through the CompareKeyCodes search instead.
        /// </summary>
        private HashSet<KeysInfo> _listKeysInfo = new HashSet<KeysInfo>();
        /// <summary>
        /// _listKeyCodes is the set of keys currently held, added to by OnKeyDown and removed from
        /// by OnKeyUp.
        /// </summary>
        public HashSet<string> _listAxisName = new HashSet<string>();
        public HashSet<VLKeyCode> _listKeyCodes = new HashSet<VLKeyCode>();

        /// <summary>
        /// One trigger time serves every combination; it is overwritten only when a new combination
        /// is created, so the value from the latest new registration paces them all.
        /// </summary>
        private float fPressTriggerTime = 0;
        public void AddKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action, float pressTriggerTime = 0f)
        {
            // When the set equals an existing combination, the callback is added to that entry and
            // the method returns without changing the trigger time.
            foreach (var one in _listKeysInfo)
            {
                if (one.CompareKeyCodes(listKeyCode))
                {
                    one._action += action;
                    return;
                }
            }
            var info = new KeysInfo();
            info._action += action;
            // The caller's set is stored by reference, so later changes to it alter the
            // combination.
            info._listKeyCodes = listKeyCode;
            _listKeysInfo.Add(info);
            fPressTriggerTime = pressTriggerTime;
            SREventFacade.KeyEventMgr.AddKeys(listKeyCode.ToArray());
        }

        [Obsolete("即将废弃，下个版本删除！")]
        public void AddAxisClick(HashSet<string> listKeyCode, Action<SRInteractiveData> action, float pressTriggerTime = 0f)
        {
            foreach (var one in _listKeysInfo)
            {
                if (one.CompareKeyCodes(listKeyCode))
                {
                    one._action += action;
                    return;
                }
            }
            var info = new KeysInfo();
            info._action += action;
            info._listAxisName = listKeyCode;
            info.bIsAxis = true;
            _listKeysInfo.Add(info);
            fPressTriggerTime = pressTriggerTime;
        }

        /// <summary>
        /// If several entries match, the last one found is used. With no action the whole
        /// combination is removed; otherwise only that callback is unsubscribed, and the entry
        /// stays even with no callbacks left.
        /// </summary>
        public void DelKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action = null)
        {
            KeysInfo info = null;
            foreach (var one in _listKeysInfo)
            {
                if (one.CompareKeyCodes(listKeyCode))
                {
                    info = one;
                }
            }

            if (info != null)
            {
                if (action == null)
                {
                    _listKeysInfo.Remove(info);
                    return;
                }
                info._action -= action;
            }
        }

        [Obsolete("即将废弃，下个版本删除！")]
        public void DelAxisClick(HashSet<string> listKeyCode, Action<SRInteractiveData> action = null)
        {
            KeysInfo info = null;
            foreach (var one in _listKeysInfo)
            {
                if (one.CompareKeyCodes(listKeyCode))
                {
                    info = one;
                }
            }

            if (info != null)
            {
                if (action == null)
                {
                    _listKeysInfo.Remove(info);
                    return;
                }

                info._action -= action;
            }
        }

        private void UpdateKeyClick()
        {
            foreach (var info in _listKeysInfo)
            {
                bool bTempCanInvoke = true;

                // A combination counts as held only if each of its keys is in the held set, and
                // extra keys do not prevent a match: holding A, B and C satisfies a combination of
                // A and B. An empty key set passes this check.
                foreach (var code in info._listKeyCodes)
                {
                    if (!_listKeyCodes.Contains(code))
                    {
                        bTempCanInvoke = false;
                        break;
                    }
                }
                // An axis entry is held while a button of each of its axes is.
                if (info._listAxisName.Any(name => !SREventFacade.axisManager.GetAxisPress(name, -1)))
                    bTempCanInvoke = false;
                // A combination that has fired KeysDown and is not held this frame is marked
                // released, and the KeysUp block below handles it in the same frame.
                if (info.bCanUp && !bTempCanInvoke)
                {
                    info.bKeysUp = true;
                }

                if (bTempCanInvoke)
                {
                    if (info.bIsKeyDown)
                    {
                        m_cCallBackInfo.Reset();
                        m_cCallBackInfo.m_strInteractiveType = InteractiveType.KeysClick;
                        m_cCallBackInfo.m_strType = "KeysDown";
                        m_cCallBackInfo.m_fContinueTime = 0;
                        m_cCallBackInfo.m_hashKeysCode = info._listKeyCodes;
                        m_cCallBackInfo.m_HashKeysName = info._listAxisName;
                        info.fKeysContinueTime = 0;
                        info.fTotalPressTime = 0;
                        info._action?.Invoke(m_cCallBackInfo);

                        m_InteractiveAction?.Invoke(m_cCallBackInfo);
                        info.bCanUp = true;
                        info.bIsKeyDown = false;
                        // This return ends the whole update for the frame after the first
                        // KeysDown, so combinations later in the set are not examined until the
                        // next frame.
                        return;
                    }
                    else
                    {
                        // These timers are kept per combination.
                        info.fKeysContinueTime += Time.deltaTime;
                        info.fTotalPressTime += Time.deltaTime;
                        // Example: with a trigger time of 0.5 at 60 fps, fTotalPressTime reaches
                        // 0.5 after about 30 frames, KeysContinue fires with fKeysContinueTime
                        // near 0.5, and the pacing timer restarts. With a trigger time of 0, it
                        // fires on every held frame.
                        if (info.fTotalPressTime >= fPressTriggerTime)
                        {
                            m_cCallBackInfo.Reset();
                            m_cCallBackInfo.m_strInteractiveType = InteractiveType.KeysClick;
                            m_cCallBackInfo.m_hashKeysCode = info._listKeyCodes;
                            m_cCallBackInfo.m_HashKeysName = info._listAxisName;
                            m_cCallBackInfo.m_strType = "KeysContinue";
                            m_cCallBackInfo.m_fContinueTime = info.fKeysContinueTime;
                            info._action?.Invoke(m_cCallBackInfo);
                            m_InteractiveAction?.Invoke(m_cCallBackInfo);
                            info.fTotalPressTime = 0;
                        }
                    }
                }

                if (info.bKeysUp)
                {
                    m_cCallBackInfo.Reset();
                    m_cCallBackInfo.m_strInteractiveType = InteractiveType.KeysClick;
                    m_cCallBackInfo.m_strType = "KeysUp";
                    m_cCallBackInfo.m_fContinueTime = info.fKeysContinueTime;
                    m_cCallBackInfo.m_hashKeysCode = info._listKeyCodes;
                    m_cCallBackInfo.m_HashKeysName = info._listAxisName;

                    info._action?.Invoke(m_cCallBackInfo);
                    m_InteractiveAction?.Invoke(m_cCallBackInfo);

                    // Clearing the timers and flags returns the combination to its starting state,
                    // so the next full press raises KeysDown again.
                    info.fKeysContinueTime = 0;
                    info.fTotalPressTime = 0;
                    info.bCanUp = false;
                    info.bKeysUp = false;
                    info.bIsKeyDown = true;
                }
            }
        }

        public override void process()
        {
            UpdateKeyClick();
        }
        public void OnUpdate()
        {
            process();
        }

        public override void Init()
        {
            // Starts the per-frame update that drives process and so the combination checks.
            StartUpdate(-1);
        }

        public void OnKeyDown(SRVLCustomEventData pointerEventData)
        {
            // A repeated down event for a key that is already held leaves a single entry.
            if (!_listKeyCodes.Contains(pointerEventData.keyCode))
            {
                _listKeyCodes.Add(pointerEventData.keyCode);
            }
        }

        public void OnKeyUp(SRVLCustomEventData pointerEventData)
        {
            // An up event for a key that is not held changes nothing.
            if (_listKeyCodes.Contains(pointerEventData.keyCode))
            {
                _listKeyCodes.Remove(pointerEventData.keyCode);
            }
        }
     
    }
}
