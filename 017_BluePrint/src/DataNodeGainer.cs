/*
 * Two read-only nodes that expose a DataNode on the graph: one takes its Data output, the other
 * wraps its NodeId as a value that can be wired.
 */
namespace BluePrint
{
    public class DataNodeGainer : BluePrint.CBaseBluePrintNode, BluePrint.IBluePrintData
    {
        public DataNode Refence;

       
        public COutputProperty Data { get; set; }

        public DataNodeGainer(DataNode dataNode, string nodeGuid,BPManager bpMng) : base(nodeGuid)
        {
            this.type = BluePrintType.Data_Gainer;
            this.Refence = dataNode;
            // Data is read once here and not refreshed later. The read may trigger the guid lookup
            // inside DataNode.Data, and Data is null when no node is given.
            this.Data = dataNode?.Data;
            this.bpManager = bpMng;
        }
    }
    public class DataNodeIDGainer : BluePrint.CBaseBluePrintNode, BluePrint.IBluePrintData
    {
        // 和BluePrintDataNodeGainer相比，此结点为 DataNode结点的NodeID属性无法直接进行连线 通过此节点间接将此属性通过连线赋值给另一个节点

        public DataNode Refence;

        public COutputProperty Data { get; set; }

        public DataNodeIDGainer(DataNode dataNode, string nodeGuid, BPManager bpMng) : base(nodeGuid)
        {
            this.type = BluePrintType.NodeID_Gainer;
            this.Refence = dataNode;

            Data = new COutputProperty();
            // NodeId is copied at construction; a null reference gives a null value.
            Data.ObjectProperty = Refence?.NodeId;
            this.bpManager = bpMng;
        }
    }
}
