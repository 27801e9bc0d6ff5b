/*
 * Blueprint start node that only writes "OnStart" to the Unity log when invoked.
 */
using BluePrint;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BluePrint {
public class BPOnStart : MonoBehaviour,IBluePrintCom
{
     public string bpMngGuid { get; set; }

     [BluePrint("OnStart", "onstart", CodeComments = "当启动蓝图时触发")]
     public void OnStart()
     {
      Debug.Log("OnStart");
     }

}
}
