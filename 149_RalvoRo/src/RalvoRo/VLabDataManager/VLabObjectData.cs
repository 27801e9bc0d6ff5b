/*
 * Acts as a lookup hub between whoever owns lab object data and code that asks for it by id: a
 * provider registers one callback per query through the AddListener methods, and each getter
 * forwards its id to that callback. No state is kept besides the callbacks themselves. When a
 * query has no provider, each getter returns a fixed fallback instead of throwing, so callers must
 * handle null from the JSON, array and most string queries.
 */
using Autofac;
using LitJson;
namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// VLabObjectData
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class VLabObjectData : IVLabObjectData
    {
        /// <summary>
        /// Each field holds at most one provider delegate and stays null until its AddListener
        /// method runs.
        /// </summary>
        OnGetElementParams onGetParamsCallBack;
        OnGetElementDatas onGetElementDatas;
        OnGetLeaps onGetLeaps;
        OnGetLinkLines onGetLinkLines;
        OnGetElementBoolPara onGetElementShowCustomItem;
        OnGetElementBoolPara onGetElementShowReadingItem;
        OnGetElementBoolPara onGetElementState;
        OnGetElementStringPara onGetElementSerialNum;
        OnGetElementStringPara onGetElementReading;
        OnGetElementStringPara onGetElementCustomContent;
        OnGetElementStringPara onGetElementBrokenReason;
        OnGetElementStringPara onGetElementObjName;
        OnGetElementBoolPara onGetElementIsLock;
        OnGetElementBoolPara onGetElementIsSupportObserveCamera;
        OnGetElementStringPara onGetObserveCameraObjectPath;
        OnGetElementFloatPara onGetObserveCameraSize;
        OnGetElementFloatPara onGetObserveCameraNear;
        OnGetElementFloatPara onGetObserveCameraFar;
        OnGetElementBoolPara onGetIsCanObserve;
        /// <summary>
        /// Registration assigns rather than combines, so a second call replaces the first provider;
        /// passing null unregisters it.
        /// </summary>
        public void AddListenerOnGetElementParams(OnGetElementParams callback)
        {
            onGetParamsCallBack = callback;
        }
        public void AddListenerOnGetAllElementsData(OnGetElementDatas callback)
        {
            onGetElementDatas = callback;
        }
        public void AddListenerOnGetLeaps(OnGetLeaps callback)
        {
            onGetLeaps = callback;
        }
        public void AddListenerOnGetLinkLines(OnGetLinkLines callback)
        {
            onGetLinkLines = callback;
        }
        public void AddListenerOnGetElementShowCustomItem(OnGetElementBoolPara callback)
        {
            onGetElementShowCustomItem = callback;
        }

        public void AddListenerOnGetElementShowReadingItem(OnGetElementBoolPara callback)
        {
            onGetElementShowReadingItem = callback;
        }

        public void AddListenerOnGetElementSerialNumber(OnGetElementStringPara callback)
        {
            onGetElementSerialNum = callback;
        }
        public void AddListenerOnGetElementReading(OnGetElementStringPara callback)
        {
            onGetElementReading = callback;
        }
        public void AddListenerOnGetElementCustomContent(OnGetElementStringPara callback)
        {
            onGetElementCustomContent = callback;
        }
        public void AddListenerOnGetElementState(OnGetElementBoolPara callback)
        {
            onGetElementState = callback;
        }
        public void AddListenerOnGetElementIsLock(OnGetElementBoolPara callback)
        {
            onGetElementIsLock = callback;
        }
        public void AddListenerOnGetElementBrokenReason(OnGetElementStringPara callback)
        {
            onGetElementBrokenReason = callback;
        }
        public void AddListenerOnGetElementObjName(OnGetElementStringPara callback)
        {
            onGetElementObjName = callback;
        }
        /// <summary>
        /// Returns the provider's JsonData for the id, or null when no provider is registered.
        /// </summary>
        public JsonData GetParams(string id)
        {
            return onGetParamsCallBack?.Invoke(id);
        }
        /// <summary>
        /// Takes no id: the provider returns data for all elements at once, or null when absent.
        /// </summary>
        public JsonData GetElementDatas()
        {
            return onGetElementDatas?.Invoke();
        }
        /// <summary>
        /// Null without a provider; otherwise whatever LineNodeData array the provider builds for
        /// the id.
        /// </summary>
        public LineNodeData[] GetLeaps(string id)
        {
            return onGetLeaps?.Invoke(id);
        }
        public string[] GetLinkLines(string id)
        {
            return onGetLinkLines?.Invoke(id);
        }
        /// <summary>
        /// Defaults to true, so the item counts as shown when nobody has registered a provider.
        /// </summary>
        public bool IsElementShowCustomItem(string id)
        {
            if (onGetElementShowCustomItem != null)
            {
                return onGetElementShowCustomItem(id);
            }
            return true;
        }

        /// <summary>
        /// Same fallback as the custom item: true without a provider.
        /// </summary>
        public bool IsElementShowReadingItem(string id)
        {
            if (onGetElementShowReadingItem != null)
            {
                return onGetElementShowReadingItem(id);
            }
            return true;
        }

        /// <summary>
        /// State also defaults to true when no provider is set.
        /// </summary>
        public bool GetElementState(string id)
        {
            if (onGetElementState != null)
            {
                return onGetElementState(id);
            }
            return true;
        }
        /// <summary>
        /// The three string queries from here use the null-conditional call and yield null without
        /// a provider.
        /// </summary>
        public string GetElementSerialNum(string id)
        {
            return onGetElementSerialNum?.Invoke(id);
        }
        public string GetElementReading(string id)
        {
            return onGetElementReading?.Invoke(id);
        }
        public string GetElementCustomContent(string id)
        {
            return onGetElementCustomContent?.Invoke(id);
        }
        /// <summary>
        /// Also null without a provider, written as an explicit check.
        /// </summary>
        public string GetBrokenReason(string objId)
        {
            if (onGetElementBrokenReason != null)
            {
                return onGetElementBrokenReason(objId);
            }
            return null;
        }
        /// <summary>
        /// Defaults to false when no provider is registered, unlike the true fallbacks above.
        /// </summary>
        public bool GetElementIsLock(string id)
        {
            if (onGetElementIsLock != null)
            {
                return onGetElementIsLock(id);
            }
            return false;
        }

        /// <summary>
        /// The observe-camera queries follow the same replace-on-register pattern as the others.
        /// </summary>
        public void AddListenerOnGetElementIsSupportObserveCamera(OnGetElementBoolPara callback)
        {
            onGetElementIsSupportObserveCamera = callback;
        }

        public void AddListenerOnGetObserveCameraObjectPath(OnGetElementStringPara callback)
        {
            onGetObserveCameraObjectPath = callback;
        }

        public void AddListenerOnGetObserveCameraSize(OnGetElementFloatPara callback)
        {
            onGetObserveCameraSize = callback;
        }

        public void AddListenerOnGetObserveCameraNear(OnGetElementFloatPara callback)
        {
            onGetObserveCameraNear = callback;
        }

        public void AddListenerOnGetObserveCameraFar(OnGetElementFloatPara callback)
        {
            onGetObserveCameraFar = callback;
        }

        /// <summary>
        /// False without a provider.
        /// </summary>
        public bool GetElementIsSupportObserveCamera(string id)
        {
            if (onGetElementIsSupportObserveCamera != null)
            {
                return onGetElementIsSupportObserveCamera(id);
            }
            return false;
        }

        /// <summary>
        /// Unlike the other string queries, this one returns string.Empty rather than null when
        /// unregistered.
        /// </summary>
        public string GetObserveCameraObjectPath(string id)
        {
            if (onGetObserveCameraObjectPath != null)
            {
                return onGetObserveCameraObjectPath(id);
            }
            return string.Empty;
        }

        /// <summary>
        /// Size, near and far each return 0 when unregistered, so callers cannot tell a missing
        /// provider from a real 0.
        /// </summary>
        public float GetObserveCameraSize(string id)
        {
            if (onGetObserveCameraSize != null)
            {
                return onGetObserveCameraSize(id);
            }
            return 0;
        }

        public float GetObserveCameraNear(string id)
        {
            if (onGetObserveCameraNear != null)
            {
                return onGetObserveCameraNear(id);
            }
            return 0;
        }

        public float GetObserveCameraFar(string id)
        {
            if (onGetObserveCameraFar != null)
            {
                return onGetObserveCameraFar(id);
            }
            return 0;
        }

        /// <summary>
        /// Registration replaces any earlier provider for this query.
        /// </summary>
        public void AddListenerOnIsCanObserve(OnGetElementBoolPara callback)
        {
            onGetIsCanObserve = callback;
        }

        /// <summary>
        /// False without a provider, like the observe-camera support check.
        /// </summary>
        public bool GetIsCanObserve(string id)
        {
            if (onGetIsCanObserve != null)
            {
                return onGetIsCanObserve(id);
            }
            return false;
        }
    }
}
