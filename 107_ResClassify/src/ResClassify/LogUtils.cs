/*
 * Writes the fields of a network error to the Unity console, one Debug.Log line per field, each
 * prefixed with the caller's method name.
 */
using UnityEngine;

using ResClassify;

namespace ResClassify
{
    public class LogUtils : ISingleton<LogUtils>
    {
        /// <summary>
        /// 打印网络日志
        /// </summary>
        /// <param name="error"></param>
        /// <param name="methodName"></param>
        public void PrintMessageInfo(ErrorMsgInfo error, string methodName)
        {
            // A null error prints nothing, and the nested response error is printed only when it
            // is present.
            if(error != null)
            {
                Debug.Log(methodName + " errormessage ======" + error.message);
                Debug.Log(methodName + " code ======" + error.code);
                Debug.Log(methodName + " url ======" + error.url);
                if(error.responseErrorMsgInfo != null)
                {
                    Debug.Log(methodName + " responseErrorMsgInfo code ========= " + error.responseErrorMsgInfo.code);
                    Debug.Log(methodName + " responseErrorMsgInfo message =========" + error.responseErrorMsgInfo.message);
                }
            }
        }
    }
}
