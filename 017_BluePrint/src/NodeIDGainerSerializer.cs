/*
 * Saves and restores a node ID gainer. It writes the referenced data node's ID as the only input
 * and its Data as the only output, and on load resolves both back through the attribute cache.
 */
namespace BluePrint
{
    class NodeIDGainerSerializer : BaseBPNodeSerializer
    {
        public NodeIDGainerSerializer(BPManager manager) : base(manager)
        {
        }

        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();

            data.nodeID = node.NodeId;
            data.type = node.type;
            DataNodeIDGainer nodeGainer = node as DataNodeIDGainer;

            data.inputParams = new object[] { nodeGainer.Refence?.NodeId };
            // Unlike the data gainer, Data is written as it is, with no fallback for null.
            data.outputParams = COutPutProperties2Array(new COutputProperty[] { nodeGainer.Data });

            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);
            DataNodeIDGainer nodeGainer = node as DataNodeIDGainer;
            string originalnodeID = data.inputParams[0] as string;
            nodeGainer.Refence = BPAttributeCache.Instance.GetNodeByNodeID(originalnodeID) as DataNode;
            nodeGainer.Data = Array2COutputProperties(data.outputParams)[0];
            return nodeGainer;
        }
    }
}
