/*
 * Forwards each key-up event as KeyUp data to every callback in the inherited dictionary, carrying
 * the key name, game object, path and parameter string. The shared data object is reset per event,
 * so no field from an earlier event carries over.
 */
#region Using

using Autofac;
using UnityEngine.EventSystems;
using MinoLix;
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;

#endregion //Using

// ReSharper disable once CheckNamespace

namespace SRInputInteractiveLib
{
    [RegisterAttribute(Singleton = false)]
    class SRKeyUpComponent : SRInteractiveComponent, ISRKeyUpComponent
    {
        public void OnKeyUp(SRVLCustomEventData pointerEventData)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.KeyUp;
            m_cCallBackInfo.keyCode = pointerEventData.keyCode.ToString();
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;

            foreach (var info in _dicInteractiveInfo)
            {
                info.Value?.Invoke(m_cCallBackInfo);
            }
        }
    }
}
