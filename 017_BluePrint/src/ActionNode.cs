/*
 * Runs one reflected method as a synchronous step in a node chain. Setting Method builds one input
 * slot per method parameter, seeded with the parameter's declared default or null, plus one output
 * slot. Process reads the current slot values into an argument array and checks them against the
 * method. It then invokes the method on BindObject, stores any non-null result in both
 * OutputParameters and Data, and calls the next node's Process, so chained nodes run depth-first
 * on the same call stack.
 */
using Welrazo.MessageHelper;
using System;
using System.Collections.Generic;
using System.Reflection;
using MLFrame;

namespace BluePrint
{
    public class ActionNode : CBaseBluePrintNode, INextNode, IBluePrintData
    {
        /// <summary>
        /// Successor run at the end of every Process call; null ends the chain at this node.
        /// </summary>
        public CBaseBluePrintNode nextNode { get; set; }

        /// <summary>
        /// Holds the most recent non-null result of the invoked method; it keeps the same
        /// COutputProperty object, only its value changes.
        /// </summary>
        public COutputProperty Data { get; set; }
        private MethodInfo method;
        public MethodInfo Method
        {
            get { return method; }
            // Assigning Method replaces InputParameters and OutputParameters wholesale, so values
            // already written into the old slots are lost; assign it before inputs are wired.
            // Assigning null throws, since GetParameters is called on it.
            set
            {
                method = value;
                ParameterInfo[] parameters = method.GetParameters();
                List<CInputProperty> pInfo = new List<CInputProperty>();
                List<COutputProperty> rInfo = new List<COutputProperty>();
                foreach (ParameterInfo p in parameters)
                {
                    CInputProperty iP = null;
                    // ParameterInfo.DefaultValue is DBNull.Value when the parameter has no
                    // default, so such slots start empty; e.g. for M(int a, float b = 2f) the
                    // slots start as null and 2f.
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
                    // OriginalType records the declared type, so a slot still tells what it
                    // expects while its value is null.
                    iP.OriginalType = p.ParameterType;
                    pInfo.Add(iP);
                }
                // A single output slot stands for the return value until Process replaces the list
                // with the real result.
                rInfo.Add(new COutputProperty { ObjectProperty = method.ReturnParameter.DefaultValue });
                InputParameters = pInfo;
                OutputParameters = rInfo;
            }
        }

        /// <summary>
        /// No manager is passed to the base; the slot lists stay empty until Method is assigned.
        /// </summary>
        public ActionNode(string nodeId) : base(nodeId,null)
        {
            type = BluePrintType.Action;
            InputParameters = new List<CInputProperty>();
            OutputParameters = new List<COutputProperty>();
            Data = new COutputProperty();
        }
        public override void Process()
        {
            // Arguments are read at call time, so values written into the input slots by upstream
            // nodes since the last run are used.
            object[] parameters = ProcessParameters();//加载输入参数
            object result = null;
            // A null Method or a parameter-count or type mismatch only broadcasts a warning; the next node
            // still runs.
            if (Method != null && (CheckParameters(method, parameters)))
            {
                // BindObject is the instance the method runs on; for a static method Invoke
                // ignores it.
                result = method.Invoke(BindObject, parameters);
            }
            else
            {
                string warnings = "Action node can not to process.";
                MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", new object[] { warnings });
            }

            // A null result, which includes every void method, leaves OutputParameters and Data as
            // they were after the previous run.
            if (result != null)
            {
                List<COutputProperty> rt = new List<COutputProperty>();
                rt.Add(new COutputProperty { ObjectProperty = result });
                OutputParameters = rt;
                Data.ObjectProperty = result;
              
            }

            if (nextNode != null)
            {
                // The successor runs inside this call, so a long chain nests Process calls on the
                // stack.
                nextNode.Process();
            }
        }

        /// <summary>
        /// Runs the base cleanup first, then drops the links to the successor and the method.
        /// </summary>
        public override void Destory()
        {
            base.Destory();
            nextNode = null;
            method = null;
        }

        /// <summary>
        /// Copies each slot's ObjectProperty in order; a null slot entry yields a null argument
        /// instead of an exception.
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

        /// <summary>
        /// Returns true only when the count matches and every argument passes FitsParameter; the
        /// first mismatch broadcasts one warning and returns false.
        /// </summary>
        private bool CheckParameters(MethodInfo mehtod, object[] parameters)
        {
            string warnings;
            // The count is checked, then each non-null argument must be an instance of its parameter
            // type; primitives and enums are left to Invoke, which widens them (an int feeds a float).
            if (method.GetParameters().Length == parameters.Length)
            {
                
                ParameterInfo[] parameterInfos = method.GetParameters();
                for(int i = 0; i < parameters.Length; i++)
                {

                    if (!BPUtils.FitsParameter(parameterInfos[i], parameters[i]))
                    {
                        warnings = "Improper parameter(action node).";
                        MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", new object[] { warnings });
                        return false;
                    }
                }
            }
            else
            {
                warnings = "Improper parameter(action node).";
                MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", new object[] { warnings });
                return false;
            }
            return true;
        }
    }
}
