/*
 * Per-frame event node: after OnUpdate(true), Update broadcasts "OnUpdate" plus the FindGuiByGo
 * result on every rendered frame, so the rate follows the frame rate; OnUpdate(false) stops it.
 */
using Welrazo.MessageHelper;
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPOnUpdate : MonoBehaviour,IResBluePrintCom
{
    public string Info { get; set; } = "BPOnUpdate";
    public BPManager BPMgr {get; set;}
    bool bSend = false;
     string message = null;
     void Update()
     {
            if (bSend)
            {
                MessageHelper.BroadcastMsg(message); 

            }

     }

     [BluePrint("OnUpdate", "onupdate", CodeComments = "隔固定时间触发")]
     public void OnUpdate(bool bsend = true)
     {
            message = "OnUpdate"+BPUtils.FindGuiByGo(gameObject);
            bSend = bsend;

     }


}
}
