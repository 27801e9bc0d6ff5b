/*
 * Debug print node for any value: converts it with ToString, logs it, and optionally broadcasts it
 * on the screen and console channels.
 */
using Welrazo.MessageHelper;
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPPrintAnyting : IBluePrintCom 
{
    public string bpMngGuid { get; set; }

    [BluePrint("PrintAnything", "printanything", CodeComments = "调试功能，打印任何东西，都转为字符串")]
    public void PrintAnything(object str,bool 输出到屏幕 = true,bool 输出到控制台 = true)
    {
        // A null value is not rejected; it is logged and broadcast as null.
        Debug.Log(str?.ToString());
        if (输出到屏幕)
        {
            MessageHelper.BroadcastMsg("Debug_Print2Screen", str?.ToString());

        }
        if (输出到控制台)
        {
            MessageHelper.BroadcastMsg("Debug_Print2Console", str?.ToString());
        }
    }

}
}
