/*
 * Reports a scroll on this object: OnScroll refills the shared m_cCallBackInfo with the vertical
 * wheel delta, the object, its path and its parameter, then passes it to every callback in
 * _dicInteractiveInfo.
 */
using Autofac;
using MinoLix.VLEventSystems;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 滚动交互组件
    /// </summary>
    [Register(Singleton = false)]
    class SRScrollComponent : SRInteractiveComponent,ISRScrollComponent
    {
        /// <summary>
        /// 滑动交互回调
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnScroll(SRVLCustomEventData pointerEventData)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Scroll;
            m_cCallBackInfo.ScrollDelta = pointerEventData.scrollDelta.y;
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;
            // Every entry gets the same info object whatever its key, and null callbacks are
            // skipped.
            foreach (var dd in _dicInteractiveInfo)
            {
                dd.Value?.Invoke(m_cCallBackInfo);
            }
        }
    }
}
