/*
 * Wires a Unity UI Button so that each click broadcasts a message whose name comes from a
 * blueprint input, held in the messsage field that BroadcastMsg reads at click time.
 */
using BluePrint;
using UnityEngine;
using UnityEngine.UI;
using Welrazo.MessageHelper;

public class BPAddButtonClickListener : IBluePrintCom
{

    public string bpMngGuid { get; set; }

    string messsage = null;
    [BluePrintAttribute("AddButtonClickListener", "addbuttonclicklistener",CodeComments = "给按钮添加点击回调广播")]
    public void AddButtonClickListener(GameObject button, string sendEvent)
    {
        Button btn;
        btn = button.GetComponent<Button>();
        if (btn == null)
        {
            Debug.LogWarning("AddButtonClickListener:no button component");
            return;
        }
        // The field is overwritten on every call, so all buttons wired through the same instance
        // broadcast the name given last.
        messsage = sendEvent;
        btn.gameObject.GetComponent<Button>().onClick.AddListener(BroadcastMsg);
    }

    void BroadcastMsg()
    {
        MessageHelper.BroadcastMsg(messsage);
    }
}
