/*
 * Declares asynchronous server-side blueprint nodes: a timer, a client-message receiver, an
 * updater, an entity mover and a local-message receiver. The class carries FinishedDelegate
 * through IBluePrintAsyn, but no method here invokes it. Every method body is empty, and
 * ReceiveBPClientMessage returns null.
 */
using BluePrint;
using UnityEngine;

namespace ServerBluePrintActionCommon
{
    public class ServerActionMapping_Asyn : IBluePrintAsyn
    {
        public CustomFinished FinishedDelegate { get; set; }
        public string bpMngGuid { get; set; }

        /// <summary>
        /// dueTime arrives as a string, like the timing inputs of BPDelay and
        /// BPAsynCreateGameObject.
        /// </summary>
        [BluePrintAttribute("Timer_CSharp", "Timer_CSharp", BPContextType.ServerType, "服务端节点/异步行为/Timer_CSharp", "定时器")]
        public void Timer_CSharp(string dueTime)
        {

        }
        [BluePrintAttribute("ReceiveBPClientMessage", "ReceiveBPClientMessage", BPContextType.ServerType, "服务端节点/异步行为/ReceiveBPClientMessage", "收到客户端发来的蓝图消息")]
        public string ReceiveBPClientMessage()
        {
            return null;
        }
 
        /// <summary>
        /// The refresh interval defaults to 0.1.
        /// </summary>
        [BluePrintAttribute("Updater_Server", "Updater_Server", BPContextType.ServerType, "服务端节点/异步行为/Updater_Server", "开启一个线程刷新器")]
        public void Updater_Server(float 刷新时间=0.1f)
        {

        }


        /// <summary>
        /// Takes start and end positions and a duration, plus the entity's guid, type and blueprint
        /// message ID.
        /// </summary>
        [BluePrintAttribute("MoveEntity_long", "MoveEntity_long", BPContextType.ServerType, "服务端节点/示例/异步行为/MoveEntity_long", "移动实体")]
        public void MoveEntity_long(string guid, int entityType, int BPMsgID, Vector3 begin, Vector3 end, float time)
        {

        }

        [BluePrintAttribute("ReceiveMsg_local", "ReceiveMsg_local", BPContextType.ServerType, "服务端节点/异步行为/ReceiveMsg_local", "收到服务端蓝图局部消息")]
        public void ReceiveMsg_local(string msg)
        {
        }
    }
}
