/*
 * Asynchronous node template: AsynCreateGameObject starts a coroutine on the pool's
 * BPCoroutineManager, because this plain class cannot run coroutines itself. The coroutine waits
 * the parsed delay, prints a fixed text to screen, clears the busy flag and reports completion
 * through FinishedDelegate.
 */
using System;
using System.Collections.Generic;
using BluePrint;
using System.Collections;
using UnityEngine;
using Welrazo.MessageHelper;

public class BPAsynCreateGameObject : IBluePrintAsyn, IBluePrintCom
{
    public CustomFinished FinishedDelegate { get; set; }
    public string bpMngGuid { get; set; }
    bool isProgressing = false;
    GameObject obj;

    [BluePrintAttribute("AsynCreateGameObject", "asyncreategameobject",CodeComments ="异步创建游戏物体，这是一个异步模板范例")]
    public string AsynCreateGameObject(string GoName = "test", string DelayTime = "2.0")
    {
        // float.Parse runs before the busy check, so text that is not a number throws even while a
        // run is pending.
        float delayTime = float.Parse(DelayTime);
        // While a run is pending, a second call starts nothing and returns null just as a
        // successful start does.
        if (isProgressing) return null ;
        BluePrintManagerPool.Instance.gameObject.GetComponent<BPCoroutineManager>().StartCoroutine(Progress(GoName, delayTime));
        isProgressing = true;
        return null;
    }

    IEnumerator Progress(string name, float time)
    {
        yield return new WaitForSeconds(time);
        MessageHelper.BroadcastMsg("Debug_Print2Screen", "这是一个异步模板范例");

        isProgressing = false;
        FinishedDelegate(new List<object>() { "这是一个异步模板范例" });
    }
}
