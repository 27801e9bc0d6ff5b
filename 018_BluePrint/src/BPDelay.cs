/*
 * Asynchronous delay node: Delay parses the seconds, starts a coroutine on the pool's
 * BPCoroutineManager and marks itself busy. When the wait ends, the callback invokes
 * FinishedDelegate with an empty list and then clears the busy flag.
 */
using UnityEngine;
using System.Collections;
using BluePrint;
using System;
using System.Collections.Generic;

public class BPDelay : IBluePrintAsyn,IBluePrintCom
{
    public CustomFinished FinishedDelegate { get; set; }
    public string bpMngGuid { get; set; }

    bool isProgressing = false;
    [BluePrintAttribute("Delay", "delay",CodeComments = "异步，延时delayTime秒")]
    public void Delay(string delayTime = "2.0")
    {
        float delay = float.Parse(delayTime);
        if (isProgressing)
        {
            return;
        }

        BluePrintManagerPool.Instance.gameObject.GetComponent<BPCoroutineManager>().StartCoroutine(Progress(delay, (String s) =>
        {
            if (FinishedDelegate != null)
            {
                FinishedDelegate(new List<object>() );
                // The flag is cleared only after the delegate returns and only when a delegate is
                // set, so a Delay started from inside the delegate is ignored, and without a
                // delegate every later call is ignored.
                isProgressing = false;
            }
        }));

        isProgressing = true;
    }

    IEnumerator Progress(float time, Action<String> log)
    {
        yield return new WaitForSeconds(time);
        log("Delay Finished!!");
    }
}
