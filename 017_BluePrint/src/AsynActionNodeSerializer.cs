/*
 * Converts an asynchronous action node to and from its saved BPNodeData form. GetData records the
 * node's ID, type, method ID, both parameter lists and the next node's ID. GetNode works the other
 * way: it finds an already registered node by the saved ID in BPAttributeCache and restores its
 * method, inputs, outputs and next link, so the node must exist in the cache first.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BluePrint {
	internal class AsynActionNodeSerializer : BaseBPNodeSerializer 
	{
        public AsynActionNodeSerializer(BPManager manager)
                    : base(manager) { }
        /// <summary>
        /// The `as` cast yields null for any other node class, so a node that is not an
        /// AsynActionNode throws a NullReferenceException at the method lookup; nextNodeID stays
        /// null when no next node is linked.
        /// </summary>
        public override  BPNodeData  GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();

            data.nodeID = node.NodeId;
            data.type = node.type;

            AsynActionNode asynActionNode = node as AsynActionNode;
            data.mehtodID = BPAttributeCache.Instance.GetBPAttributeByMethod(asynActionNode.Method).MethodId;
            data.inputParams = CInputProperties2Array(asynActionNode.InputParameters);
            data.outputParams = COutPutProperties2Array(asynActionNode.OutputParameters);

            if (asynActionNode.nextNode != null)
            {
                data.nextNodeID = asynActionNode.nextNode.NodeId;
            }

            return data;
        }

        public override  CBaseBluePrintNode  GetNode(BPNodeData data)
        {
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);

            AsynActionNode asynActionNode = node as AsynActionNode;
            asynActionNode.Method = BPAttributeCache.Instance.GetBPAttributeBymethodID (data.mehtodID).MethodInfoCache;
            // Saved inputs are laid over the current inputs by position, keeping each current
            // slot's OriginalObject and OriginalType; with three current and two saved inputs,
            // slots 0 and 1 are replaced, slot 2 is kept, and saved entries past the current count
            // are dropped.
            List<CInputProperty> list = Array2CInputProperties (data.inputParams);
            for (int i = 0; i < asynActionNode.InputParameters.Count; i++)
            {
                if (list.Count > i)
                {
                    CInputProperty cInput = list[i];
                    cInput.OriginalObject = asynActionNode.InputParameters[i].OriginalObject;
                    cInput.OriginalType = asynActionNode.InputParameters[i].OriginalType;
                    asynActionNode.InputParameters[i] = cInput;
                }
            }
            // Unlike the inputs, the outputs are replaced wholesale.
            asynActionNode.OutputParameters = Array2COutputProperties(data.outputParams);
            if (data.nextNodeID != null)
            {
                asynActionNode.nextNode = BPAttributeCache.Instance.GetNodeByNodeID(data.nextNodeID);
            }

            return asynActionNode;
        }

    }
}
