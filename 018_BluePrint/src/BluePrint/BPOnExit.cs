/*
 * Blueprint exit node that only writes "OnExit" to the Unity log when invoked.
 */
using BluePrint;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BluePrint {
public class BPOnExit : MonoBehaviour, IBluePrintCom 
{
    public string bpMngGuid { get; set; }

    [BluePrint("OnExit", "onexit", CodeComments = "当退出蓝图时触发")]
    public void OnExit()
    {
      Debug.Log("OnExit");
    }

}
}
