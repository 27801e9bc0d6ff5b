/*
 * Saves and restores an entry node: its method by method ID from the attribute cache, its next
 * node by ID, and its input parameters. On load the first input is taken from the matching node in
 * the manager's serializer node list. Later inputs take the saved values but keep the cached
 * node's OriginalObject and OriginalType.
 */
using System.Collections.Generic;

namespace BluePrint
{
    class EntryNodeSerializer : BaseBPNodeSerializer
    {
        /// <summary>
        /// Kept so GetNode can reach the manager's serializer node list.
        /// </summary>
        private BPManager manager;
        public EntryNodeSerializer(BPManager manager) : base(manager)
        {
            this.manager = manager;
        }
        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();

            data.nodeID = node.NodeId;
            data.type = node.type;
            CEntryNode entryNode = node as CEntryNode;

            // The method is stored as its attribute's MethodId and mapped back through
            // GetBPAttributeBymethodID on load.
            data.mehtodID = BPAttributeCache.Instance.GetBPAttributeByMethod(entryNode.Method).MethodId;
            // With no inputs, inputParams stays null.
            if (entryNode.InputParameters.Count > 0)
            {
                data.inputParams = CInputProperties2Array(entryNode.InputParameters);
            }
            if (entryNode.nextNode != null)
            {
                data.nextNodeID = entryNode.nextNode.NodeId;
            }
            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);
            CEntryNode entryNode = node as CEntryNode;

            entryNode.Method = BPAttributeCache.Instance.GetBPAttributeBymethodID(data.mehtodID).MethodInfoCache;
            if (data.nextNodeID != null)
            {
                CBaseBluePrintNode nextNode = BPAttributeCache.Instance.GetNodeByNodeID(data.nextNodeID);
                entryNode.nextNode = nextNode;
            }
            List<CInputProperty> inputs = Array2CInputProperties(data.inputParams);

            // Walks the cached node's own parameters. Saved entries beyond that count are ignored,
            // and parameters with no saved entry keep their current values.
            for (int i = 0; i < entryNode.InputParameters.Count; i++)
            {
                if (inputs.Count > i)
                {
                    CInputProperty newInput = inputs[i];
                    // Parameter 0 ignores the saved value; it is copied from the node with the
                    // same ID in the serializer's node list, when one exists.
                    if (i == 0)
                    {
                        CBaseBluePrintNode brCriticdBPNode = this.manager.Serializer.BPnodes.Find(x => x.NodeId == entryNode.NodeId);
                        if (brCriticdBPNode != null)
                            entryNode.InputParameters[0] = brCriticdBPNode.InputParameters[0];
                    }
                    else
                    {
                        // The saved value replaces the parameter, while the original object and
                        // type come from the cached parameter.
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
