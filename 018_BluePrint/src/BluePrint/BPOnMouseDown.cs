/*
 * Click event node: once OnMouseDown arms it, Update broadcasts "OnMouseDown" plus the FindGuiByGo
 * result on each frame the left button or the first touch goes down.
 */
using Welrazo.MessageHelper;
using BluePrint;
using SRF;
using SRInput;
using UnityEngine;

namespace BluePrint {
public class BPOnMouseDown : MonoBehaviour,IBluePrintCom,IBluePrintEvent
{
    public string bpMngGuid { get; set; }


     bool bSend = false;
     string message = null;
     void Update()
     {
            // A new touch also triggers, once when the finger first goes down.
            if (Input.GetMouseButtonDown(0) || (Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                // bSend stays false until OnMouseDown runs, and passing false to it silences the
                // node again.
                if(bSend)
                {
                Debug.Log("按下按钮");
                 MessageHelper.BroadcastMsg(message); 
                }

            }
            

     }

        [BluePrint("OnMouseDown", "onmousedown", CodeComments = "监听到鼠标左键按下时触发")]
        public void OnMouseDown(bool bsend = true)
        {
            message = "OnMouseDown"+BPUtils.FindGuiByGo(gameObject);
            bSend = bsend;

        }


}
}
