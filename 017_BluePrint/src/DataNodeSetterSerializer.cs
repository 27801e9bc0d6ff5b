/*
 * Saves and restores a data setter: its input value, the data node it writes to, its output and
 * its next node.
 */
namespace BluePrint
{
    class DataNodeSetterSerializer : BaseBPNodeSerializer
    {
        public DataNodeSetterSerializer(BPManager manager) : base(manager)
        {
        }

        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();

            data.nodeID = node.NodeId;
            data.type = node.type;
            DataNodeSetter nodeSetter = node as DataNodeSetter;
            // Inputs are laid out with the setter's own input first and the target DataNode's ID
            // second; GetNode reads them back by these positions.
            data.inputParams = CInputProperties2Array(new CInputProperty[] { nodeSetter.InputData,new CInputProperty() { ObjectProperty = nodeSetter.Refence.NodeId } });
            data.outputParams = COutPutProperties2Array(new COutputProperty[] { nodeSetter.Data });
            // A GameObject input is not written to value. On load, an input that already holds a
            // GameObject is left as it is.
            if (!(nodeSetter.InputData.ObjectProperty is UnityEngine.GameObject))
            {
                data.value = nodeSetter.InputData.ObjectProperty;
            }
            if (nodeSetter.nextNode != null)
            {
                data.nextNodeID = nodeSetter.nextNode.NodeId;
            }
            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);
            DataNodeSetter nodeSetter = node as DataNodeSetter;
            string originalnodeID = data.inputParams[0] as string;
            string strIndex = data.inputParams[1] as string;
            nodeSetter.Refence = BPAttributeCache.Instance.GetNodeByNodeID(strIndex) as DataNode;
            nodeSetter.Data = Array2COutputProperties(data.outputParams)[0];

            if (!(nodeSetter.InputData.ObjectProperty is UnityEngine.GameObject))
            {
                nodeSetter.InputData.ObjectProperty = data.value;
            }
            if (data.nextNodeID != null)
            {
                nodeSetter.nextNode = BPAttributeCache.Instance.GetNodeByNodeID(data.nextNodeID);
            }
            // A first input whose text is a GUID is treated as a link from another node, and that
            // node becomes the input's LinkedObject.
            if (BPUtils.IsValidGuid(originalnodeID))
            {
                nodeSetter.InputData.LinkedObject = BPAttributeCache.Instance.GetNodeByNodeID(originalnodeID);
            }
            return nodeSetter;
        }
    }
}
