/*
 * Saves and restores an extended resource entry node the way the plain entry serializer does, and
 * also writes its output parameters. GetNode restores the method by ID, the next node and the
 * inputs. It takes parameter 0 from the node with the same ID in the manager's serializer node
 * list, and keeps each other parameter's OriginalObject and OriginalType.
 */
using System.Collections.Generic;

namespace BluePrint
{
    class ResExtendEntryNodeSerializer : BaseBPNodeSerializer
    {
        public ResExtendEntryNodeSerializer(BPManager manager) : base(manager)
        {
        }

        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();
            data.nodeID = node.NodeId;
            data.type = node.type;
            var entryNode = node as CResExtendEntryNode;
            data.mehtodID = BPAttributeCache.Instance.GetBPAttributeByMethod(entryNode.Method).MethodId;
            // An empty input or output list leaves the matching array null.
            if (entryNode.InputParameters.Count > 0)
            {
                data.inputParams = CInputProperties2Array(entryNode.InputParameters);
            }
            if (entryNode.OutputParameters.Count > 0)
            {
                data.outputParams = COutPutProperties2Array(entryNode.OutputParameters);
            }
            if (entryNode.nextNode != null)
            {
                data.nextNodeID = entryNode.nextNode.NodeId;
            }
            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            var node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);
            var entryNode = node as CResExtendEntryNode;

            // The saved MethodId is mapped back to the cached MethodInfo.
            entryNode.Method = BPAttributeCache.Instance.GetBPAttributeBymethodID(data.mehtodID).MethodInfoCache;
            if (data.nextNodeID != null)
            {
                var nextNode = BPAttributeCache.Instance.GetNodeByNodeID(data.nextNodeID);
                entryNode.nextNode = nextNode;
            }
            List<CInputProperty> inputs = Array2CInputProperties(data.inputParams);

            // Only the cached node's existing parameters are refreshed; extra saved entries are
            // ignored.
            for (int i = 0; i < entryNode.InputParameters.Count; i++)
            {
                if (inputs.Count > i)
                {
                    var newInput = inputs[i];
                    if (i == 0)
                    {
                        // Parameter 0 is copied from the serializer's node with the same ID, when
                        // one exists, instead of from the saved data.
                        CBaseBluePrintNode brCriticdBPNode = this.bpManager.Serializer.BPnodes.Find(x => x.NodeId == entryNode.NodeId);
                        if (brCriticdBPNode != null)
                            entryNode.InputParameters[0] = brCriticdBPNode.InputParameters[0];
                    }
                    else
                    {
                        // The saved value replaces the parameter, while its OriginalObject and
                        // OriginalType come from the cached parameter.
                        newInput.OriginalObject = entryNode.InputParameters[i].OriginalObject;
                        newInput.OriginalType = entryNode.InputParameters[i].OriginalType;
                        entryNode.InputParameters[i] = newInput;
                    }
                }
            }
            return entryNode;
        }
    }
}
