/*
 * Runs a reflected method whose completion is reported later through a callback on the bound
 * object. Setting Method builds input slots from the method's parameters and leaves the outputs
 * empty. Play hooks progressNextNode into the bound object's finished delegate, and Pause and Stop
 * unhook it, so completions only advance the chain while the node is playing. Process starts the
 * method without waiting; when the callback fires, its list becomes the output slots and Data, and
 * the next node runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MLFrame;
using UnityEngine;

namespace BluePrint
{
    public class AsynActionNode : CBaseBluePrintNode, INextNode,IBluePrintData
    {

        /// <summary>
        /// Run only from progressNextNode after the bound object reports completion, never directly
        /// from Process.
        /// </summary>
        public CBaseBluePrintNode nextNode { get; set; }
       
        /// <summary>
        /// The bound template object, whose finished delegate Play, Pause and Stop set.
        /// </summary>
        private IBluePrintAsyn async { get { return BindObject as IBluePrintAsyn; } }

        private MethodInfo method;
        public MethodInfo Method
        {
            get { return method; }
            set
            {
                // Builds input slots as ActionNode does, but creates no output slot; outputs are
                // filled only by progressNextNode.
                method = value;
                ParameterInfo[] parameters = method.GetParameters();

                List<CInputProperty> pInfo = new List<CInputProperty>();
                List<COutputProperty> rInfo = new List<COutputProperty>();
                foreach (ParameterInfo p in parameters)
                {
                    CInputProperty iP = null;
                    if (p.DefaultValue is System.DBNull)
                    {
                        iP = new CInputProperty { ObjectProperty = null };
                        iP.OriginalObject = null;
                    }
                    else
                    {
                        iP = new CInputProperty { ObjectProperty = p.DefaultValue };
                        iP.OriginalObject = p.DefaultValue;
                    }
                    iP.OriginalType = p.ParameterType;
                    pInfo.Add(iP);
                }
                InputParameters = pInfo;
                OutputParameters = rInfo;
             
            }
        }
        public COutputProperty Data { get; set; }
        public AsynActionNode(string nodeId) : base(nodeId,null)
        {
            type = BluePrintType.AsynAction;
            InputParameters = new List<CInputProperty>();
            OutputParameters = new List<COutputProperty>();
            Data = new COutputProperty();
        }
        public override void Process()
        {
            // The base Process runs first; the method's return value is discarded, since results
            // arrive through the finished callback.
            base.Process(); if (Method != null)
            {
                Method.Invoke(BindObject, ProcessParameters());
            }
        }

        public override void Play()
        {
            base.Play();
            // BindObject must implement IBluePrintAsyn or this line throws. The delegate is
            // assigned, not added, so repeated Play calls leave a single handler.
            async.FinishedDelegate = new CustomFinished(progressNextNode);
           
        }
        public override void Pause()
        {
            base.Pause();
            // Clearing the delegate detaches this node, so a completion reported while paused does
            // not reach progressNextNode.
            async.FinishedDelegate = null;
        }
        public override void Stop()
        {
            base.Stop();
            async.FinishedDelegate = null;
        }
        public override void Destory()
        {
            base.Destory();
            // DestoryDelegate is told this node's id before the links and the bound object are
            // cleared.
            if (DestoryDelegate != null)
            {
                DestoryDelegate(NodeId);
            }
            nextNode = null;
            BindObject = null;
         
        }
        /// <summary>
        /// Each callback value becomes one output slot, and Data is replaced per item so it ends up
        /// holding the last, e.g. [3, "a"] gives two slots and Data holding "a". An empty list
        /// clears the outputs and leaves Data unchanged.
        /// </summary>
        private void progressNextNode(List<object> callbackResult)
        {
            List<COutputProperty> rt = new List<COutputProperty>();
            foreach (object obj in callbackResult)
            {
                rt.Add(new COutputProperty { ObjectProperty = obj});
                Data = new COutputProperty { ObjectProperty = obj};
            }
            OutputParameters = rt;
            if (nextNode != null)
            {
                nextNode.Process();
            }
        }
        /// <summary>
        /// Slot values in order, with null for a missing slot entry.
        /// </summary>
        private object[] ProcessParameters()
        {
            int count = InputParameters.Count;
            object[] parameters = new object[count];
            for (int i = 0; i < InputParameters.Count; i++)
            {
                parameters[i] = InputParameters[i]?.ObjectProperty;
            }
            return parameters;
        }
    }
}
