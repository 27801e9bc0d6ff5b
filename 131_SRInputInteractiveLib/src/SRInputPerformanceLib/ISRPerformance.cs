/*
 * Declares the shared contract for interactive performance components: an ignore list of
 * GameObjects, Action callbacks keyed by string that receive SRInteractiveData, and switches for
 * control, device support, auto-release, event trigger type, multi-handle control and global
 * events.
 */
using SRInputInteractiveLib;
using SRPerformance.Core;
using System;
using UnityEngine;

namespace SRInputPerformanceLib
{
    public interface ISRPerformance
    {
        void AddIgnoreObject(GameObject target);
        void RemoveIgnoreObject(GameObject target);
        void RemoveAllIgnoreObject();
        void SetCallBack(string key, Action<SRInteractiveData> action);
        void RemoveCallBack(string key);
        void ClearCallBack();
        void SetIgnoreGameObject(string[] paths);
        void SetEnableCtrl(bool enable);
        bool GetIgnoreObject(GameObject target);
        int GetIgnoreObjectCount();
        void SetSupport(SupportDevice device);
        void SetAutoReleaseComponent(bool stauts);
        void SetEventTriggerType(int type);
        void SetMutilHandleControlSupport(bool isSupport);
        void SetIgnoreGlobalEvent(bool isIgnore);
    }
}
