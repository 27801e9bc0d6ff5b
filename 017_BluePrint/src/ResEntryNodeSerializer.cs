/*
 * Saves and restores a resource entry node whose inputs and outputs are flattened into fixed
 * positions. Inputs hold startPath and endPath, followed by the node's other inputs. Outputs hold
 * startNode, updateNode, endNode and Data; each output's ObjectProperty carries a node ID that the
 * load side resolves into LinkedObject.
 */
using System.Collections.Generic;
namespace BluePrint
{
    class ResEntryNodeSerializer : BaseBPNodeSerializer
    {
        public ResEntryNodeSerializer(BPManager manager) : base(manager)
        {

        }
        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            // A null node yields null data.
            if (node == null)
                return null;
            BPNodeData data = new BPNodeData();

            data.nodeID = node.NodeId;
            data.type = node.type;
            ResEntryNode entryNode = node as ResEntryNode;
            data.mehtodID = BPAttributeCache.Instance.GetBPAttributeByMethod(entryNode.Method).MethodId;
            // Inputs are written in a fixed order, startPath then endPath then the ordinary
            // inputs, and GetNode reads them back by those positions.
            List<CInputProperty> inputs = new List<CInputProperty>();
            inputs.Add(entryNode.startPath);
            inputs.Add(entryNode.endPath);
            inputs.AddRange(node.InputParameters);
            data.inputParams = CInputProperties2Array(inputs);

            List<COutputProperty> outputs = new List<COutputProperty>();
            outputs.Add(entryNode.startNode);
            outputs.Add(entryNode.updateNode);
            outputs.Add(entryNode.endNode);
            outputs.Add(entryNode.Data);
            data.outputParams = COutPutProperties2Array(outputs);

            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            if (data == null)
                return null;
            ResEntryNode entryNode = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID) as ResEntryNode;

            // Without saved inputs, the cached node is returned untouched, outputs included.
            if (data.inputParams == null)
                return entryNode;

            List<CInputProperty> inputs = Array2CInputProperties(data.inputParams);

            entryNode.startPath = inputs[0];
            entryNode.endPath = inputs[1];
            // Removing the first slot twice drops both paths and leaves only the ordinary inputs.
            inputs.RemoveAt(0);
            inputs.RemoveAt(0);

            entryNode.InputParameters = inputs;

            List<COutputProperty> outputs = Array2COutputProperties(data.outputParams);

            if (outputs.Count != 4)
                return entryNode;//这个表示,这个节点被关闭了,输出端口也被关闭了

            for (int i = 0; i < outputs.Count; i++)
            {
                // Each saved output value is a node ID, resolved through the cache into the
                // output's LinkedObject.
                outputs[i].LinkedObject = BPAttributeCache.Instance.GetNodeByNodeID(outputs[i].ObjectProperty.ToString());
            }

            entryNode.startNode = outputs[0];
            entryNode.updateNode = outputs[1];
            entryNode.endNode = outputs[2];
            entryNode.Data = outputs[3];

            return entryNode;
        }
    }
}
