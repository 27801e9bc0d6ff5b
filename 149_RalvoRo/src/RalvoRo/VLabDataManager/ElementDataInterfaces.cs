/*
 * Declares delegate types and an interface through which another component registers callbacks
 * that supply element data on request. Each AddListener method hands over one callback. Most
 * callbacks take a string id and return one value, such as a JSON parameter set, a LineNodeData
 * array for leaps, a string array for link lines, or a bool, string or float property.
 * OnGetElementDatas takes no id and returns JSON for all elements at once.
 */
using LitJson;
using RalvoRo.AgentEntry;
using RalvoRo.Core;
using UnityEngine.Events;

namespace RalvoRo.VLabDataManager
{
    #region 回调声明
    public delegate JsonData OnGetElementParams(string id);
    public delegate JsonData OnGetElementDatas();
    public delegate LineNodeData[] OnGetLeaps(string id);
    public delegate string[] OnGetLinkLines(string id);
    public delegate bool OnGetElementBoolPara(string id);
    public delegate string OnGetElementStringPara(string id);
    public delegate float OnGetElementFloatPara(string id);
    #endregion
    /// <summary>
    /// Only registration methods are declared here, so this interface gives no way to unregister a
    /// callback.
    /// </summary>
    public interface IVLabObjectData
    {
        void AddListenerOnGetElementParams(OnGetElementParams callback);
        void AddListenerOnGetAllElementsData(OnGetElementDatas callback);

        void AddListenerOnGetLeaps(OnGetLeaps callback);
        void AddListenerOnGetLinkLines(OnGetLinkLines callback);


        void AddListenerOnGetElementShowCustomItem(OnGetElementBoolPara callback);
        void AddListenerOnGetElementShowReadingItem(OnGetElementBoolPara callback);
        void AddListenerOnGetElementSerialNumber(OnGetElementStringPara callback);
        void AddListenerOnGetElementReading(OnGetElementStringPara callback);
        void AddListenerOnGetElementCustomContent(OnGetElementStringPara callback);
        void AddListenerOnGetElementState(OnGetElementBoolPara callback);
        void AddListenerOnGetElementBrokenReason(OnGetElementStringPara callback);
        void AddListenerOnGetElementIsLock(OnGetElementBoolPara callback);
        void AddListenerOnGetElementIsSupportObserveCamera(OnGetElementBoolPara callback);
        void AddListenerOnGetObserveCameraObjectPath(OnGetElementStringPara callback);
        /// <summary>
        /// Size, near and far for the observe camera each come back as a float per id.
        /// </summary>
        void AddListenerOnGetObserveCameraSize(OnGetElementFloatPara callback);
        void AddListenerOnGetObserveCameraNear(OnGetElementFloatPara callback);
        void AddListenerOnGetObserveCameraFar(OnGetElementFloatPara callback);
        void AddListenerOnIsCanObserve(OnGetElementBoolPara callback);
    }
}
