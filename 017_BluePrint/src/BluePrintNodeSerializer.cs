/*
 * Per-type converters between a live blueprint node and its flat BPNodeData record. GetData writes
 * a node's ID, type, method ID and parameter values, turning links into the linked node's ID and
 * GameObjects into the string from BPUtils.FindGuiByGo. GetNode works in reverse on a node that
 * already exists: it fetches the node from BPAttributeCache by ID, restores its method and
 * parameters, and turns saved IDs back into node links. Every node must therefore be created
 * before any GetNode call. The base class holds the shared conversion helpers, and its own GetData
 * and GetNode just return empty objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text.RegularExpressions;
using UnityEngine;

namespace BluePrint
{
    /// <summary>
    /// 转Data给所有子类返回Data
    /// </summary>
    class ActionNodeSerializer : BaseBPNodeSerializer
    {
        public ActionNodeSerializer(BPManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Expects an ActionNode whose Method is registered in the attribute cache.
        /// </summary>
        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();
            data.nodeID = node.NodeId;
            data.type = node.type;

            ActionNode actionNode = node as ActionNode;
            // The method is saved as its cache ID.
            data.mehtodID = BPAttributeCache.Instance.GetBPAttributeByMethod(actionNode.Method).MethodId;
            // Parameter values are saved in order, so position i maps back to parameter i on load.
            data.inputParams = CInputProperties2Array(actionNode.InputParameters);
            data.outputParams = COutPutProperties2Array(actionNode.OutputParameters);

            // With no next node, nextNodeID stays unset.
            if (actionNode.nextNode != null)
            {
                data.nextNodeID = actionNode.nextNode.NodeId;
            }
            return data;
        }

        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            // Works on the node Data2Node already created; nothing new is built here.
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);

            ActionNode actionNode = node as ActionNode;
            // The method comes back from the cache by the saved ID.
            actionNode.Method = BPAttributeCache.Instance.GetBPAttributeBymethodID(data.mehtodID).MethodInfoCache;
            List<CInputProperty> inputs = Array2CInputProperties(data.inputParams);

            // Only slots the node already has are overwritten. With 3 parameters and 2 saved
            // values, the first 2 are replaced and the third keeps its value; extra saved values
            // are ignored.
            for (int i = 0; i < actionNode.InputParameters.Count; i++)
            {
                if (inputs.Count > i)
                {
                    CInputProperty property = inputs[i];
                    // Original object and type are not saved, so they are taken from the parameter
                    // being replaced.
                    property.OriginalObject = actionNode.InputParameters[i].OriginalObject;
                    property.OriginalType = actionNode.InputParameters[i].OriginalType;

                    actionNode.InputParameters[i] = property;
                }
            }

            // Outputs are replaced as a whole and hold the saved raw values.
            actionNode.OutputParameters = Array2COutputProperties(data.outputParams);

            if (data.nextNodeID != null)
            {
                // The next link is looked up by its saved ID.
                actionNode.nextNode = BPAttributeCache.Instance.GetNodeByNodeID(data.nextNodeID);
            }
            return actionNode;
        }
    }

    class BaseBPNodeSerializer : IBPNodeSerializer
    {
        public BaseBPNodeSerializer(BPManager manager = null)
        {
            bpManager = manager;
        }

        /// <summary>
        /// May be null; Array2CInputProperties reads its InstanceGO.
        /// </summary>
        protected BPManager bpManager;


        /// <summary>
        /// One entry per input, in order. A linked node becomes its node ID, null or DBNull becomes
        /// null (and the input itself is reset to null), a GameObject becomes the string from
        /// FindGuiByGo, and anything else is stored as it is.
        /// </summary>
        protected virtual object[] CInputProperties2Array(List<CInputProperty> list)
        {
            List<object> ObjList = new List<object>();
            for (int i = 0; i < list.Count; i++)
            {
                // A link takes priority over any value the input also holds.
                if (list[i].LinkedObject != null)
                {
                    CBaseBluePrintNode node = list[i].LinkedObject;
                    ObjList.Add(node.NodeId);
                }
                else if (list[i].ObjectProperty == null || list[i].ObjectProperty is DBNull)
                {
                    list[i].ObjectProperty = null;
                    ObjList.Add(list[i].ObjectProperty);
                }
                else if (list[i].ObjectProperty.GetType() == typeof(GameObject))
                {
                    GameObject go = list[i].ObjectProperty as GameObject;
                    ObjList.Add(BPUtils.FindGuiByGo(go));
                }
                else
                {
                    ObjList.Add(list[i].ObjectProperty);
                }
            }

            return ObjList.ToArray();
        }

        /// <summary>
        /// Same mapping for outputs, without the DBNull case.
        /// </summary>
        protected virtual object[] COutPutProperties2Array(List<COutputProperty> list)
        {
            List<object> ObjList = new List<object>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].LinkedObject != null)
                {
                    CBaseBluePrintNode node = list[i].LinkedObject;
                    ObjList.Add(node.NodeId);
                }
                else if (list[i].ObjectProperty == null)
                {
                    ObjList.Add(list[i].ObjectProperty);
                }
                else if (list[i].ObjectProperty.GetType() == typeof(GameObject))
                {
                    GameObject go = list[i].ObjectProperty as GameObject;
                    //转换Go成guid写Gui格式
                    ObjList.Add(BPUtils.FindGuiByGo(go));
                }
                else
                {
                    ObjList.Add(list[i].ObjectProperty);
                }
            }

            return ObjList.ToArray();
        }

        /// <summary>
        /// Array form of the input mapping, used here for single inputs such as a condition or a
        /// loop count.
        /// </summary>
        protected virtual object[] CInputProperties2Array(params CInputProperty[] list)
        {
            List<object> ObjList = new List<object>();
            foreach (var property in list)
            {
                if (property.LinkedObject != null)
                {
                    CBaseBluePrintNode node = property.LinkedObject;
                    ObjList.Add(node.NodeId);
                }
                else if (property.ObjectProperty == null || property.ObjectProperty is DBNull)
                {
                    property.ObjectProperty = null;
                    ObjList.Add(property.ObjectProperty);
                }
                else if (property.ObjectProperty.GetType() == typeof(GameObject))
                {
                    GameObject go = property.ObjectProperty as GameObject;
                    ObjList.Add(BPUtils.FindGuiByGo(go));
                }
                else
                {
                    ObjList.Add(property.ObjectProperty);
                }
            }

            return ObjList.ToArray();
        }

        /// <summary>
        /// Array form for outputs. Unlike the list form, an ArrayList whose first element is a
        /// GameObject is expanded into one entry per element, so the result can be longer than the
        /// input: one output holding 3 GameObjects gives 3 entries.
        /// </summary>
        protected virtual object[] COutPutProperties2Array(params COutputProperty[] list)
        {
            List<object> ObjList = new List<object>();
            foreach (var property in list)
            {
                ArrayList objArrayList = new ArrayList();
                // Holds the value when it is an ArrayList and an empty list otherwise, so the
                // Count check below can always run.
                if (property.ObjectProperty is ArrayList) objArrayList = property.ObjectProperty as ArrayList;
                if (property.LinkedObject != null)
                {
                    CBaseBluePrintNode node = property.LinkedObject;
                    ObjList.Add(node.NodeId);
                }
                else if (property.ObjectProperty == null)
                {
                    ObjList.Add(property.ObjectProperty);
                }
                else if (property.ObjectProperty is GameObject)
                {
                    GameObject go = property.ObjectProperty as GameObject;
                    //转换Go成guid写Gui格式
                    ObjList.Add(BPUtils.FindGuiByGo(go));
                }
                else if (property.ObjectProperty is ArrayList && objArrayList.Count > 0 && objArrayList[0] is GameObject)
                {
                    objArrayList = property.ObjectProperty as ArrayList;
                    foreach (var obj in objArrayList)
                    {
                        GameObject go = obj as GameObject;
                        //转换Go成guid写Gui格式
                        ObjList.Add(BPUtils.FindGuiByGo(go));
                    }
                }
                else
                {
                    ObjList.Add(property.ObjectProperty);
                }
            }

            return ObjList.ToArray();
        }

        /// <summary>
        /// Restores inputs in saved order. A value whose string is a known node ID becomes a link,
        /// and a value equal to the manager object's name plus BPUtils.GameObjectTag becomes that
        /// object. Anything else, such as a GameObject's saved string, is kept as the raw value.
        /// </summary>
        protected virtual List<CInputProperty> Array2CInputProperties(object[] array)
        {

            List<CInputProperty> inputs = new List<CInputProperty>();
            foreach (object obj in array)
            {
                if (obj != null && BPAttributeCache.Instance.GetNodeByNodeID(obj.ToString()) != null)
                {
                    inputs.Add(new CInputProperty() { LinkedObject = BPAttributeCache.Instance.GetNodeByNodeID(obj.ToString()) });
                    continue;
                }

                // Any non-null value that reaches this comparison reads bpManager.InstanceGO, so a
                // manager is required here.
                if (obj != null && obj.ToString() == (bpManager.InstanceGO.name + BPUtils.GameObjectTag))
                {
                    inputs.Add(new CInputProperty() { ObjectProperty = bpManager.InstanceGO });
                }
                else
                {
                    inputs.Add(new CInputProperty() { ObjectProperty = obj });
                }
            }
            return inputs;
        }

        /// <summary>
        /// A null array gives an empty list; otherwise each saved value becomes one output holding
        /// that raw value and no link.
        /// </summary>
        protected virtual List<COutputProperty> Array2COutputProperties(object[] array)
        {
            List<COutputProperty> outputs = new List<COutputProperty>();
            if (array == null)
                return outputs;

            foreach (object obj in array)
            {
                outputs.Add(new COutputProperty() { ObjectProperty = obj });
            }
            return outputs;
        }

        /// <summary>
        /// True only for the 8-4-4-4-12 form of hex digits, in either letter case, with nothing
        /// before or after it; null or empty input gives false.
        /// </summary>
        protected virtual bool IsValidGuid(string resID)
        {
            if (string.IsNullOrEmpty(resID))
            {
                return false;
            }

            Match match = new Regex(@"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$",
                                    RegexOptions.IgnoreCase).Match(resID);
            return match.Success;
        }


        /// <summary>
        /// Default record and node are empty; the subclasses override both.
        /// </summary>
        public virtual BPNodeData GetData(CBaseBluePrintNode node)
        {
            return new BPNodeData();
        }

        public virtual CBaseBluePrintNode GetNode(BPNodeData data)
        {
            return new CBaseBluePrintNode();
        }

    }

    class ControlNodeSerializer : BaseBPNodeSerializer
    {
        public ControlNodeSerializer(BPManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Returns null for a null node. Control types save no method ID, which is why Data2Node
        /// does not require one for them.
        /// </summary>
        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            if (node == null)
                return null;
            BPNodeData data = new BPNodeData();
            data.nodeID = node.NodeId;
            data.type = node.type;

            switch (node.type)
            {
                case BluePrintType.Control_IF:
                    {
                        IfNode ifNode = node as IfNode;
                        data.inputParams = CInputProperties2Array(new CInputProperty[] { ifNode.Condition });
                        // Both branches always take a slot, null when unlinked, so GetNode can
                        // read positions 0 and 1.
                        data.outputParams = new object[] { ifNode.TrueNode?.NodeId, ifNode.FalseNode?.NodeId };
                    }
                    break;
                case BluePrintType.Control_WhileLoop:
                    {
                        WhileLoopNode whileLoopNode = node as WhileLoopNode;
                        data.inputParams = CInputProperties2Array(new CInputProperty[] { whileLoopNode.Condition });
                        data.outputParams = new object[] { whileLoopNode.LoopBodyNode?.NodeId, whileLoopNode.CompletedNode?.NodeId };
                    }
                    break;
                case BluePrintType.Control_ForLoop:
                    {
                        ForLoopNode forLoopNode = node as ForLoopNode;
                        // For loops, the loop count is saved in the input slot.
                        data.inputParams = CInputProperties2Array(new CInputProperty[] { forLoopNode.Count });
                        data.outputParams = new object[] { forLoopNode.LoopBodyNode?.NodeId, forLoopNode.CompletedNode?.NodeId };
                    }
                    break;
                #region MyRegion
                case BluePrintType.Control_Switch:
                    {
                        SwitchNode switchNode = node as SwitchNode;
                        // Condition first, then each case value in order; GetNode splits them the
                        // same way.
                        List<CInputProperty> propertyList = new List<CInputProperty>();
                        propertyList.Add(switchNode.Condition);
                        foreach (var inputProperty in switchNode.CaseList)
                        {
                            propertyList.Add(inputProperty);
                        }
                        data.inputParams = CInputProperties2Array(propertyList);
                        // With no outputs the field stays unset, and GetNode then gets no outputs
                        // back.
                        if (switchNode.OutputNodeList.Count > 0)
                        {
                            data.outputParams = COutPutProperties2Array(switchNode.OutputNodeList);
                        }

                    }
                    break;
                #endregion
                case BluePrintType.Control_Sequence:
                    {
                        SequenceNode sequenceNode = node as SequenceNode;
                        // Sequence nodes save only their output links.
                        if (sequenceNode.OutputNodeList.Count > 0)
                        {
                            data.outputParams = COutPutProperties2Array(sequenceNode.OutputNodeList);
                        }
                    }
                    break;
                // DATA records keep only their ID and type here.
                case BluePrintType.DATA:
                    {

                    }
                    break;
            }

            return data;
        }
        public override CBaseBluePrintNode GetNode(BPNodeData nodeData)
        {
            if (nodeData == null)
                return null;

            // The node must already exist from Data2Node's first pass.
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(nodeData.nodeID);
            switch (nodeData.type)
            {
                case BluePrintType.Control_IF:
                    {
                        IfNode ifNode = node as IfNode;

                        // The condition is the first rebuilt input, and an output slot holding
                        // null leaves that branch unset.
                        ifNode.Condition = Array2CInputProperties(nodeData.inputParams)[0];
                        if (nodeData.outputParams[0] != null)
                        {
                            string trueNodeId = nodeData.outputParams[0] as string;
                            ifNode.TrueNode = BPAttributeCache.Instance.GetNodeByNodeID(trueNodeId);
                        }

                        if (nodeData.outputParams[1] != null)
                        {
                            string falseNodeId = nodeData.outputParams[1] as string;
                            ifNode.FalseNode = BPAttributeCache.Instance.GetNodeByNodeID(falseNodeId);
                        }
                    }

                    break;
                case BluePrintType.Control_WhileLoop:
                    {
                        WhileLoopNode whileLoopNode = node as WhileLoopNode;
                        // The while loop restores the same way as the if node, with loop body and
                        // completed links in place of the true and false branches.
                        whileLoopNode.Condition = Array2CInputProperties(nodeData.inputParams)[0];

                        if (nodeData.outputParams[0] != null)
                        {
                            string loopBodyNodeId = nodeData.outputParams[0] as string;
                            whileLoopNode.LoopBodyNode = BPAttributeCache.Instance.GetNodeByNodeID(loopBodyNodeId);
                        }

                        if (nodeData.outputParams[1] != null)
                        {
                            string completedNodeId = nodeData.outputParams[1] as string;
                            whileLoopNode.CompletedNode = BPAttributeCache.Instance.GetNodeByNodeID(completedNodeId);
                        }

                        break;
                    }
                case BluePrintType.Control_ForLoop:
                    {
                        ForLoopNode forLoopNode = node as ForLoopNode;
                        // For a for loop, the first input is the count.
                        forLoopNode.Count = Array2CInputProperties(nodeData.inputParams)[0];

                        if (nodeData.outputParams[0] != null)
                        {
                            string loopBodyNodeId = nodeData.outputParams[0] as string;
                            forLoopNode.LoopBodyNode = BPAttributeCache.Instance.GetNodeByNodeID(loopBodyNodeId);
                        }

                        if (nodeData.outputParams[1] != null)
                        {
                            string completedNodeId = nodeData.outputParams[1] as string;
                            forLoopNode.CompletedNode = BPAttributeCache.Instance.GetNodeByNodeID(completedNodeId);
                        }

                        break;
                    }
                case BluePrintType.Control_Switch:
                    {

                        SwitchNode switchNode = node as SwitchNode;
                        // With no saved inputs, nothing is restored for this switch, not even its
                        // outputs.
                        if (nodeData.inputParams == null)
                            break;

                        List<CInputProperty> inputs = Array2CInputProperties(nodeData.inputParams);
                        switchNode.Condition = inputs[0];
                        // Entries after the first are appended to CaseList, added to whatever
                        // cases the node already holds.
                        for (int i = 1; i < inputs.Count; i++)
                        {
                            switchNode.CaseList.Add(inputs[i]);
                        }

                        // A null output array gives no outputs.
                        List<COutputProperty> outputs = Array2COutputProperties(nodeData.outputParams);
                        for (int i = 0; i < outputs.Count; i++)
                        {
                            // Each saved output holds a node ID string. It is turned back into a
                            // link, and the raw value stays in ObjectProperty.
                            outputs[i].LinkedObject = BPAttributeCache.Instance.GetNodeByNodeID(outputs[i].ObjectProperty?.ToString());
                            switchNode.OutputNodeList.Add(outputs[i]);
                        }


                    }
                    break;
                case BluePrintType.Control_Sequence:
                    {
                        SequenceNode sequenceNode = node as SequenceNode;
                        // Same link restoring as for switch outputs, appended to the node's
                        // existing list.
                        List<COutputProperty> outputs = Array2COutputProperties(nodeData.outputParams);
                        for (int i = 0; i < outputs.Count; i++)
                        {
                            outputs[i].LinkedObject = BPAttributeCache.Instance.GetNodeByNodeID(outputs[i].ObjectProperty?.ToString());
                            sequenceNode.OutputNodeList.Add(outputs[i]);
                        }
                    }
                    break;

                case BluePrintType.DATA:
                    break;
            }

            return node;
        }


    }

    class DataControlSerializer : BaseBPNodeSerializer
    {
        public DataControlSerializer(BPManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Data_Control, Math and Convert nodes share this form: method ID, inputs, and the single
        /// Data output.
        /// </summary>
        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();
            data.nodeID = node.NodeId;
            data.type = node.type;

            DataControlNode dataNode = node as DataControlNode;
            data.mehtodID = BPAttributeCache.Instance.GetBPAttributeByMethod(dataNode.Method).MethodId;
            data.inputParams = CInputProperties2Array(dataNode.InputParameters);
            // The params overload is used here, so an ArrayList of GameObjects in Data expands
            // into several entries.
            data.outputParams = COutPutProperties2Array(dataNode.Data);

            return data;
        }

        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);

            DataControlNode dataNode = node as DataControlNode;
            // The method is looked up by the saved ID.
            dataNode.Method =BPAttributeCache.Instance.GetBPAttributeBymethodID(data.mehtodID).MethodInfoCache;
            List<CInputProperty> inputs = Array2CInputProperties(data.inputParams);
            // Same slot-by-slot input restore as for action nodes, keeping each slot's original
            // object and type.
            for (int i = 0; i < dataNode.InputParameters.Count; i++)
            {
                if (inputs.Count > i)
                {
                    CInputProperty property = inputs[i];
                    property.OriginalObject = dataNode.InputParameters[i].OriginalObject;
                    property.OriginalType = dataNode.InputParameters[i].OriginalType;
                    dataNode.InputParameters[i] = property;
                }
            }
            // Several saved outputs are gathered back into one ArrayList, otherwise the single
            // saved output is used. An empty or null array throws.
            List<COutputProperty> outputs = Array2COutputProperties(data.outputParams);
            // The ArrayList wraps the saved values themselves, so GameObjects saved as strings
            // come back as strings.
            dataNode.Data = outputs.Count > 1 ? new COutputProperty() { ObjectProperty = new ArrayList(data.outputParams) } : outputs[0];
            return dataNode;
        }
    }
}
