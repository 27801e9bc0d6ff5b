/*
 * Control node that runs each linked output's node in list order, skipping entries whose
 * LinkedObject is null; an empty list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BluePrint
{
	public class SequenceNode : CBaseBluePrintNode
	{
       public List<COutputProperty> OutputNodeList;
        public SequenceNode(string nodeGuid)
            : base(nodeGuid)
        {
            type = BluePrintType.Control_Sequence;
            OutputNodeList = new List<COutputProperty>();
        }

        public override void Process()
        {
            for (int i = 0; i < OutputNodeList.Count; i++)
            {
                OutputNodeList[i].LinkedObject?.Process();
            }
        }
        
    }
}
