/*
 * Key-press event node: OnKeyDown stores a key name and a message, and Update then broadcasts that
 * message on the frame the key goes down.
 */
using Welrazo.MessageHelper;
using System;
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPOnKeyDown : MonoBehaviour, IBluePrintCom, IBluePrintEvent 
{
    public string bpMngGuid { get; set; }
    string keyName = "";
    string message = null;
    KeyCode key;

    void Update()
    {
        if (!string.IsNullOrEmpty(keyName))
        {
            char[] arr = keyName.ToCharArray();
            // Names that do not start with a letter never fire; letters are parsed
            // case-insensitively, so "a" maps to KeyCode.A, and a name with no matching KeyCode
            // makes Enum.Parse throw.
            if(Char.IsLetter (arr[0]))
            {
                //转大写
                keyName = keyName.ToUpper ();
                //将字符串转换成枚举类型
                key =(KeyCode) Enum.Parse(typeof(KeyCode), keyName, true);
                if (Input.GetKeyDown(key))
                {
                    MessageHelper.BroadcastMsg(message);
                }
            }
          
        }
     }



    [BluePrint("OnKeyDown", "onkeydown", CodeComments = "当按下keyName按钮时触发")]
    public void OnKeyDown(string keyName = "")
    {
        // Built from the name as passed, before Update uppercases the field, so "a" gives
        // "OnKeyDowna" followed by the FindGuiByGo result.
        message = "OnKeyDown"+keyName + BPUtils.FindGuiByGo(gameObject);
        Debug.Log(gameObject+":OnKeyDown");
        this.keyName = keyName;
    }
}
}
