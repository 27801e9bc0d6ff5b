/*
 * Event node that watches one blueprint data node and broadcasts the node's new value on channel
 * "Change_" plus its ID whenever the value's string form changes.
 */
using Welrazo.MessageHelper;
using System;
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPOnChangeVariable : MonoBehaviour, IResBluePrintCom, IBluePrintEvent 
{
    public string Info { get; set; } = "BPOnChangeVariable";
    public BPManager BPMgr {get; set;}
    public string variableId;
    public string nodeValue;

    [BluePrint("OnChangeVariable", "onchagevariable", true, CodeComments = "监听变量改变时触发后续节点")]
    public string OnChangeVariable(string 蓝图变量ID)
    {
        // BPMgr must be assigned before this call; an unknown ID leaves the fields unchanged and
        // attaches no handler.
        CBaseBluePrintNode node = BPMgr.GetBPNode(蓝图变量ID);
        if (node != null)
        {
            variableId = 蓝图变量ID;
            DataNode dataNode = node as DataNode;
            nodeValue = dataNode.Data.ObjectProperty.ToString();
            dataNode.Data.GetNodeIdDelegate += ChangeValue;

        }
        return "";
    }

    public void ChangeValue(object value)
    {
        // Compares string forms, so a new value of 3 after "3" broadcasts nothing.
        if (!nodeValue.Equals(value.ToString()))
        {
            nodeValue = value.ToString();
            MessageHelper.BroadcastMsg("Change_"+variableId, nodeValue);

        }
    }
}
}
