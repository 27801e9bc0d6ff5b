/*
 * Blueprint logging node that writes each received parameter to the Unity log, numbered by a call
 * count kept on the instance.
 */
using UnityEngine;
using BluePrint;

namespace BluePrintActionCommon
{
  public class LogFuc : IBluePrintCom,IPermanentCom
    {
        int index = 0;

        [BluePrint("ShowLog", "showlog", "示例/输出日志", "当蓝图变量发生改变，3dtext会同步改变")]
        public void ShowLog(string param)
        {
            // The count starts at 1, so the first call logs "reciver msg Param: 1:" followed by
            // param.
            index++;
			Debug.Log(string.Format("reciver msg Param: {0}:{1}",index,param));
        }
        #region 异化类示例方法
        public IPermanentProperty data
        {
            get;set;
        }
        #endregion
    }
}
