/*
 * Reports double clicks on its game object as DoubleClick interactive data. A base click
 * performance created in Init calls OnDoubleClick, which fills the data and passes it to the
 * inherited dispatch keyed by the custom button. The four setters write timing and tolerance
 * values straight to that performance, so they work only after Init has assigned clickBase.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using MinoLix.VLEventSystems;
using Autofac;
using SRInputPerformanceLib;

namespace SRInputInteractiveLib
{
    [RegisterAttribute(Singleton = false)]
    class SRDoubleClickComponent : SRInteractiveComponent, ISRDoubleClickComponent
    {
        private ISRBaseClickComponent clickBase;
        SRInteractiveData m_clickCallBackInfo = new SRInteractiveData();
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

        public override void Init()
        {
            base.Init();
            clickBase = SRPerformanceFacade.CreatePerformance<ISRBaseClickComponent>(gameobject, "", out _);
            // RaiseOnFinalClick is turned on at Init, and a later RaiseOnFinalClick(false) call
            // overrides it.
            clickBase.RaiseOnFinalClick = true;
            clickBase.OnDoubleClick = OnDoubleClick;
        }

        public void OnDoubleClick(SRVLCustomEventData data)
        {
            // Reset clears the reused data object so no field from the previous double click
            // survives.
            m_clickCallBackInfo.Reset();
            m_clickCallBackInfo.m_strInteractiveType = InteractiveType.DoubleClick;
            m_clickCallBackInfo.m_v2ScreenPosition = data.position;
            m_clickCallBackInfo.m_nVrHandIndex = data.handle;
            m_clickCallBackInfo.m_v3WorldPosition = data.pointerPressRaycast.worldPosition;
            CallBackInvoke(data.customButton, m_clickCallBackInfo);
        }
    }
}
