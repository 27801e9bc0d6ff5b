/*
 * Declares server-side blueprint nodes, each marked with BPContextType.ServerType and a menu path
 * under "服务端节点". The method bodies here are empty, so calling them has no effect, and the two
 * nodes with return values always give null and 0.
 */
using BluePrint;
using UnityEngine;

namespace ServerBluePrintActionCommon
{
    public class ServerActionMapping_Action : IBluePrintCom
    {
        public string bpMngGuid { get; set; }

        /// <summary>
        /// This node's identifier is a GUID string, while the other nodes in this class use their
        /// method name as their identifier.
        /// </summary>
        [BluePrintAttribute("SetEntityPosition", "994fdd63-c452-4f75-b503-66989b8944af", BPContextType.ServerType, "服务端节点/示例/同步行为/SetEntityPosition", "设置实体位置")]
        public void SetEntityPosition(string content)
        {

        }

        [BluePrintAttribute("SetRolePosition_Server", "SetRolePosition_Server", BPContextType.ServerType, "服务端节点/示例/同步行为/SetRolePosition_Server", "设置主角位置")]
        public void SetRolePosition_Server(string msgContent)
        {
        }

        /// <summary>
        /// Takes the blueprint message ID along with the content, and always returns null here.
        /// </summary>
        [BluePrintAttribute("SetEntityPosByOffset", "SetEntityPosByOffset", BPContextType.ServerType, "服务端节点/示例/同步行为/SetEntityPosByOffset", "设置实体偏移")]
        public string SetEntityPosByOffset(int BPMsgID, string msgContent)
        {
            return null;
        }

        [BluePrintAttribute("RelayBroadcasetNetMessage", "RelayBroadcasetNetMessage", BPContextType.ServerType, "服务端节点/示例/同步行为/RelayBroadcasetNetMessage", "转播网络消息，广播")]
        public void RelayBroadcasetNetMessage(string msgContent)
        {
        }

        /// <summary>
        /// Unicast counterpart of RelayBroadcasetNetMessage: it adds a clientID to select the
        /// receiver, and its menu path has no "示例" level.
        /// </summary>
        [BluePrintAttribute("RelaySendNetMessage", "RelaySendNetMessage", BPContextType.ServerType, "服务端节点/同步行为/RelaySendNetMessage", "转播网络消息，单播")]
        public void RelaySendNetMessage(int clientID, string msgContent)
        {
        }

        /// <summary>
        /// Always returns 0 here, so every message ID read through this node is 0.
        /// </summary>
        [BluePrintAttribute("GetBPNetMsgID_Server", "GetBPNetMsgID_Server", BPContextType.ServerType, "服务端节点/同步行为/GetBPNetMsgID_Server", "获取消息中的蓝图消息ID")]
        public int GetBPNetMsgID_Server(string content)
        {
            return 0;
        }

        /// <summary>
        /// Sits directly under the root server menu rather than in a sub-group.
        /// </summary>
        [BluePrintAttribute("BroadcastMsg_Local", "BroadcastMsg_Local", BPContextType.ServerType, "服务端节点/BroadcastMsg_Local", "服务端内部蓝图消息广播")]
        public void BroadcastMsg_Local(string content)
        {

        }
    }
}
