/*
 * Routes UI events to handlers registered elsewhere: callers fire a method such as FixElement or
 * DoubleClickLabObj with an entity id, and the class forwards it to whatever delegate was
 * registered for that event. Some events keep one handler, each registration replacing the
 * previous; others combine handlers with += so every subscriber runs. Firing an event with no
 * handler does nothing, and the single query, IsBestAgnleState, returns false in that case.
 */
using LitJson;
using System;
using Autofac;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// UIAction
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class VLabUIAction : IVLabUIAction
    {
        /// <summary>
        /// Fields registered with = hold one handler: setParaCallBack, fixElement, the three break
        /// fields, highlightLine, resetCameraView and labObjPosUpdated; the rest that have
        /// AddListener methods accumulate handlers with +=.
        /// </summary>
        Action<JsonData> setParaCallBack;
        Action<string> fixElement;
        Action<string> breakLineLink;
        Action<string, string> breakLineNodeLink;
        Action<string, string> breakLeapLinkLine;
        Action<string, bool> highlightLine;
        Action resetCameraView;
        Action<string> doubleClickLabObj;
        Action<string> lockButtonClick;
        Action<string, float[]> labObjPosUpdated;
        Action clickUI;
        Action<string> switchBestViewTarget;
        OnGetBool isBestAgnleState;
        Action<string> ReadingItemPosUpdate;
        Action<string> observeTarget;
        Action<bool, string[]> showOrHideLabObjects;
        /// <summary>
        /// Only this event and the lock button click have a matching Remove method, which takes out
        /// a handler added with the same delegate.
        /// </summary>
        public void AddListenerDoubleClickLabObj(Action<string> callback)
        {
            doubleClickLabObj += callback;
        }

        public void RemoveListenerDoubleClickLabObj(Action<string> callback)
        {
            doubleClickLabObj -= callback;
        }

        /// <summary>
        /// Assigning replaces any earlier handler, so only the most recent subscriber is called.
        /// </summary>
        public void AddListenerOnFixElement(Action<string> callback)
        {
            fixElement = callback;
        }
        /// <summary>
        /// This handler receives the JsonData passed to SetParam.
        /// </summary>
        public void AddListenerOnOperateElement(Action<JsonData> callback)
        {
            setParaCallBack = callback;
        }
        public void AddListenerOnBreakLineLink(Action<string> callback)
        {
            breakLineLink = callback;
        }
        public void AddListenerOnBreakLineNodeLink(Action<string, string> callback)
        {
            breakLineNodeLink = callback;
        }
        public void AddListenerOnHighlightLine(Action<string, bool> callback)
        {
            highlightLine = callback;
        }
        public void AddListenerOnBreakLeapLinkLineNode(Action<string, string> callback)
        {
            breakLeapLinkLine = callback;
        }
        public void AddListenerOnResetCameraView(Action callBack)
        {
            resetCameraView = callBack;
        }
        public void AddListenerOnLabObjPosUpdated(Action<string, float[]> callBack)
        {
            labObjPosUpdated = callBack;
        }
        /// <summary>
        /// Handlers accumulate; each one runs in registration order when OnClickUI fires.
        /// </summary>
        public void AddListenerOnClickUI(Action callBack)
        {
            clickUI += callBack;
        }
        public void AddListenerShowOrHideLabObjects(Action<bool, string[]> callBack)
        {
            showOrHideLabObjects += callBack;
        }
        /// <summary>
        /// Forwards to the handler from AddListenerOnOperateElement, or does nothing if none is
        /// set.
        /// </summary>
        public void SetParam(JsonData data)
        {
            setParaCallBack?.Invoke(data);
        }
        public void FixElement(string id)
        {
            fixElement?.Invoke(id);
        }
        public void BreakLineLink(string id)
        {
            breakLineLink?.Invoke(id);
        }
        public void BreakLineNodeLink(string id, string nodeId)
        {
            breakLineNodeLink?.Invoke(id, nodeId);
        }
        public void HighlightLine(string id, bool isHighlight)
        {
            highlightLine?.Invoke(id, isHighlight);
        }
        public void BreakLeapLinkLine(string leapId, string lineId)
        {
            breakLeapLinkLine?.Invoke(leapId, lineId);
        }
        public void ResetCameraView()
        {
            resetCameraView?.Invoke();
        }
        /// <summary>
        /// Passes the float array on as given; its length and layout are whatever the caller
        /// supplies.
        /// </summary>
        public void LabObjPosUpdated(string entityId, float[] pos)
        {
            labObjPosUpdated?.Invoke(entityId, pos);
        }
        /// <summary>
        /// Every handler added with AddListenerDoubleClickLabObj runs in turn with the same id; an
        /// exception in one stops the ones after it.
        /// </summary>
        public void DoubleClickLabObj(string entityId)
        {
            if (doubleClickLabObj != null)
            {
                doubleClickLabObj(entityId);
            }
        }
        public void AddListenerOnLockButtonClick(Action<string> callback)
        {
            lockButtonClick += callback;
        }

        public void RemoveListenerOnLockButtonClick(Action<string> callback)
        {
            lockButtonClick -= callback;
        }

        public void LockButtonClick(string id)
        {
            if (lockButtonClick != null)
            {
                lockButtonClick(id);
            }
        }

        public void OnClickUI()
        {
            if (clickUI != null)
            {
                clickUI();
            }
        }

        /// <summary>
        /// Combining query handlers with += means the call returns only the last handler's result;
        /// earlier handlers still run.
        /// </summary>
        public void AddListenerOnIsBestAgnleState(OnGetBool callback)
        {
            isBestAgnleState += callback;
        }

        /// <summary>
        /// False when no handler is registered.
        /// </summary>
        public bool IsBestAgnleState(string id)
        {
            if (isBestAgnleState != null)
            {
                return isBestAgnleState(id);
            }
            return false;
        }
        public void AddListenerOnSwitchBestViewTarget(Action<string> callback)
        {
            switchBestViewTarget += callback;
        }
        public void SwitchBestViewTarget(string entityID)
        {
            if (switchBestViewTarget != null)
            {
                switchBestViewTarget(entityID);
            }
        }

        public void AddListenerOnObserveTarget(Action<string> callback)
        {
            observeTarget += callback;
        }

        public void ObserveTarget(string entityID)
        {
            observeTarget?.Invoke(entityID);
        }

        /// <summary>
        /// Handlers receive both the show flag and the id array unchanged.
        /// </summary>
        public void ShowOrHideLabObjects(bool isShow, string[] entityIds)
        {
            showOrHideLabObjects?.Invoke(isShow, entityIds);
        }
    }
}
