/*
 * Answers a move-over pointer event by filling the shared callback record with the event's delta
 * and screen position plus this component's object, path and parameter, then invoking every
 * non-null action stored in the interaction dictionary.
 */
using UnityEngine.EventSystems;
using Autofac;
using MinoLix.VLEventSystems;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    internal class SRMoveOverComponent : SRInteractiveComponent, ISRMoveOverComponent
    {
        #region onMoveOver
        
        /// <summary>
        /// 事件接收函数
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnMoveOver(SRVLCustomEventData pointerEventData)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.MoveOver;
            m_cCallBackInfo.mouseDelta = pointerEventData.delta;
            m_cCallBackInfo.m_v2ScreenPosition = pointerEventData.position;
            m_cCallBackInfo.m_goInteractiveObj = this.gameobject;
            m_cCallBackInfo.m_strPath = this.objPath;
            m_cCallBackInfo.m_strParam = strParam;
            // Dictionary keys are not consulted here; each entry is called with the record just
            // filled.
            foreach (var item in this._dicInteractiveInfo)
            {
                item.Value?.Invoke(m_cCallBackInfo);
            }

        }

        #endregion


    }


}
