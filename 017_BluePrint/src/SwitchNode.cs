/*
 * Routes control to one of several linked nodes by matching an integer condition against case
 * values. Output slot 0 is the default branch and output slot i+1 belongs to case i. The first
 * case equal to Condition picks its branch, and no match falls back to slot 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BluePrint
{
    public class SwitchNode : CBaseBluePrintNode
    {
        public CInputProperty Condition;
        public List<CInputProperty> CaseList;
        public List<COutputProperty> OutputNodeList;
        public SwitchNode(string nodeGuid) : base(nodeGuid, null)
        {
            type = BluePrintType.Control_Switch;
            CaseList = new List<CInputProperty>();
            OutputNodeList = new List<COutputProperty>();
            // Condition starts at 0, so an unwired switch picks a case whose value is 0 if there
            // is one.
            Condition = new CInputProperty() { ObjectProperty = 0 };
            Condition.ObjectProperty = 0;
           
        }
        public override void Process()
        {
            if (Condition.ObjectProperty != null)
            {
                List<int> caseCondition = new List<int>();
                for (int i = 0; i < CaseList.Count; i++)
                {
                    // Case values and the condition are unboxed as int; any other boxed type, such
                    // as a long, throws InvalidCastException.
                    caseCondition.Add((int)CaseList[i].ObjectProperty);
                }
                if (caseCondition.Contains((int)Condition.ObjectProperty))//重复匹配开关默认最先匹配项
                {//符合条件则处理对应IO节点
                    // IndexOf returns the first match, e.g. cases [5, 7, 5] with condition 5 give
                    // index 0 and run output slot 1.
                    int index = caseCondition.IndexOf((int)Condition.ObjectProperty);
                    if (OutputNodeList[index + 1].LinkedObject != null)
                        OutputNodeList[index + 1].LinkedObject.Process();
                }
                else
                {//否则处理第一个输出节点
                    // A missing default slot or link is caught and logged as a warning instead of
                    // ending the chain with an exception.
                    try
                    {
                        OutputNodeList[0].LinkedObject.Process();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("Switch节点无默认输出," + e);
                    }

                }
            }
        }
        public override void Destory()
        {
            base.Destory();
            Condition = null;
        }
    }
}
