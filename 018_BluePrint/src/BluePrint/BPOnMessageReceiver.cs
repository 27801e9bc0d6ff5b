/*
 * Declares two message-listener event nodes whose method bodies are empty, so calling them
 * directly does nothing; the Pro node, marked true in its attribute, always returns an empty
 * string.
 */
using BluePrint;
using UnityEngine;
namespace BluePrint {
public class BPOnMessageReceiver : MonoBehaviour, IBluePrintCom, IBluePrintEvent
{
         public string bpMngGuid { get; set; }


        [BluePrint("OnMessageReceiver", "onmessagereceiver", CodeComments = "监听到msg路径的广播时触发")]
        public void OnMessageReceiver(string msg)
        {
            
        }
        [BluePrint("OnMessageReceiverPro", "onmessagereceiverpro", true, CodeComments = "监听到msg路径带stirng类型数据的广播时触发，并将该数据传出")]
        public string OnMessageReceiverPro(string msg)
        {
            return "";
        }
}   
}
