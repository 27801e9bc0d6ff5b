/*
 * Turns click notifications from a base click performance, created on the same game object in
 * Init, into Click-typed interactive data. That data goes to the inherited callback dispatch,
 * keyed by the event's custom button.
 */
#region Using

using MinoLix.VLEventSystems;
using UnityEngine;
using Autofac;
using SRInputPerformanceLib;
using UnityEngine.EventSystems;

#endregion //Using

namespace SRInputInteractiveLib
{
    [RegisterAttribute(Singleton = false)]
    class SRClickComponent : SRInteractiveComponent, ISRClickComponent
    {
        private ISRBaseClickComponent clickBase;
        SRInteractiveData m_clickCallBackInfo = new SRInteractiveData();
        public override void Init()
        {
            base.Init();
            clickBase = SRPerformanceFacade.CreatePerformance<ISRBaseClickComponent>(gameobject, "", out _);
            clickBase.OnClick = OnClick;
        }

        public void OnClick(SRVLCustomEventData data)
        {
            // The one data object is reused for every click, so Reset clears values left over from
            // the previous click before the new fields are filled.
            m_clickCallBackInfo.Reset();
            m_clickCallBackInfo.m_strInteractiveType = InteractiveType.Click;
            m_clickCallBackInfo.m_v2ScreenPosition = data.position;
            m_clickCallBackInfo.m_nVrHandIndex = data.handle;
            m_clickCallBackInfo.m_v3WorldPosition = data.pointerPressRaycast.worldPosition;
            CallBackInvoke(data.customButton, m_clickCallBackInfo);
        }
    }
}
