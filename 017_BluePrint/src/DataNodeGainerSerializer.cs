/*
 * Saves a data gainer as the referenced data node's ID plus one output, and on load resolves that
 * ID back to the cached DataNode.
 */
namespace BluePrint
{
    class DataNodeGainerSerializer : BaseBPNodeSerializer
    {
        public DataNodeGainerSerializer(BPManager manager) : base(manager)
        {
        }

        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();

            data.nodeID = node.NodeId;
            data.type = node.type;
            DataNodeGainer nodeGainer = node as DataNodeGainer;

            // The input array holds only the referenced node's ID, or null when there is no
            // reference.
            data.inputParams = new object[] { nodeGainer.Refence?.NodeId };
            // A missing Data is written as an empty output, so the array always has an entry at
            // index 0 for the load side.
            data.outputParams = COutPutProperties2Array(new COutputProperty[] { nodeGainer.Data ?? new COutputProperty() { ObjectProperty = null } });

            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);
            DataNodeGainer nodeGainer = node as DataNodeGainer;
            string originalnodeID=data.inputParams[0] as string;
            nodeGainer.Refence = BPAttributeCache.Instance.GetNodeByNodeID(originalnodeID) as DataNode;
            nodeGainer.Data = Array2COutputProperties(data.outputParams)[0];
            return nodeGainer;
        }
    }
}
