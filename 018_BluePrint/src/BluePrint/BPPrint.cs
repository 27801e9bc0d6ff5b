/*
 * Debug print node: logs the string to the Unity console, then optionally broadcasts it on the
 * screen and console message channels.
 */
using Welrazo.MessageHelper;
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPPrint : IBluePrintCom 
{
    public string bpMngGuid { get; set; }

    [BluePrint("Print", "print", CodeComments = "调试功能，打印字符串")]
    public void Print(string str = "",bool 输出到屏幕 = true,bool 输出到控制台 = true)
    {
        // Only null is refused; it sends a warning and skips the log, while an empty string prints
        // normally.
        if(str == null){
            string msg = "nothing to print";
             MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", msg);
            return;
        }
        Debug.Log(str);
        if (输出到屏幕)
        {
            MessageHelper.BroadcastMsg("Debug_Print2Screen", str);

        }
        if (输出到控制台)
        {
            MessageHelper.BroadcastMsg("Debug_Print2Console",str);
        }
        
    }

}
}
