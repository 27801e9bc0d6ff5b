/*
 * Declares an interface for registering callbacks on UI-side lab actions, plus two delegate types
 * used as queries. Most methods take an Action whose parameters carry what the event concerns,
 * such as JsonData for an operated element or strings. Only the double-click and lock-button
 * callbacks also have Remove methods.
 */
using LitJson;
using RalvoRo.AgentEntry;
using RalvoRo.VLabUIFramework;
using System;
using UnityEngine.Events;

namespace RalvoRo.VLabDataManager
{
    #region 回调声明
    public delegate bool OnGetBool(string id);
    public delegate string[] OnGetAllElements();
    #endregion

    public interface IVLabUIAction
    {
        void AddListenerOnOperateElement(Action<JsonData> callback);
        void AddListenerOnFixElement(Action<string> callback);
        void AddListenerOnBreakLineLink(Action<string> callback);
        void AddListenerOnBreakLineNodeLink(Action<string,string> callback);
        void AddListenerOnBreakLeapLinkLineNode(Action<string,string> callback);
        void AddListenerOnHighlightLine(Action<string, bool> callback);
        void AddListenerOnResetCameraView(Action callBack);
        void AddListenerOnLabObjPosUpdated(Action<string, float[]> callBack);
        void AddListenerDoubleClickLabObj(Action<string> callback);
        void RemoveListenerDoubleClickLabObj(Action<string> callback);
        void AddListenerOnLockButtonClick(Action<string> callback);
        void RemoveListenerOnLockButtonClick(Action<string> callback);
        void AddListenerOnClickUI(Action callBack);
        /// <summary>
        /// Unlike the other methods, this one takes an OnGetBool, a query that returns a bool for a
        /// string id, instead of an event action.
        /// </summary>
        void AddListenerOnIsBestAgnleState(OnGetBool callback);
        void AddListenerOnSwitchBestViewTarget(Action<string> callBack);
        void AddListenerOnObserveTarget(Action<string> callback);
        /// <summary>
        /// The bool and the string array arrive together in one callback invocation.
        /// </summary>
        void AddListenerShowOrHideLabObjects(Action<bool,string[]> callBack);
    }
}
