/*
 * Entry-point nodes for a server blueprint, covering start, exit and update, each writing its own
 * name to standard output through System.Console rather than Unity's Debug log.
 */
using BluePrint;
using System;
using UnityEngine;

namespace ServerBluePrintActionCommon
{
    /// <summary>
    /// Derives from MonoBehaviour as well as IBluePrintCom, unlike the other server mapping
    /// classes, which are plain classes.
    /// </summary>
    public class ServerActionMapping_Entry : MonoBehaviour, IBluePrintCom
    {
        public string bpMngGuid { get; set; }

        [BluePrintAttribute("OnStart_Server", "OnStart_Server", BPContextType.ServerType, "服务端节点/入口类/OnStart_Server", "进入服务端蓝图")]
        public void OnStart_Server()
        {
            Console.WriteLine("OnStart_Server");
        }

        [BluePrintAttribute("OnExit_Server", "OnExit_Server", BPContextType.ServerType, "服务端节点/入口类/OnExit_Server", "退出服务端蓝图")]
        public void OnExit_Server()
        {
            Console.WriteLine("OnExit_Server");
        }

        [BluePrintAttribute("OnUpdate_Server", "OnUpdate_Server", BPContextType.ServerType, "服务端节点/入口类/OnUpdate_Server", "更新服务端蓝图")]
        public void OnUpdate_Server()
        {
            // Prints on each call, so frequent updates produce one console line per call.
            Console.WriteLine("OnUpdate_Server");
        }
      
    }
}
