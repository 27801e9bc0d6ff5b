/*
 * Graph node that wraps a reflected method. Assigning Method creates one input slot per parameter,
 * seeded with its default value, and resets the output. Process gathers the slot values in order
 * and checks them with BPUtils.FitsParameter. It then invokes the method on BindObject. Failures
 * broadcast a console warning instead of throwing. Reading Data runs Process only while
 * bpManager.GetState() is true; otherwise it returns the last stored result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welrazo.MessageHelper;
using UnityEngine;

namespace BluePrint
{
    public class DataControlNode : CBaseBluePrintNode, IBluePrintData
    {
        private MethodInfo method;

        private COutputProperty data;
        /// <summary>
        /// When GetState() is false, the cached output is returned without invoking the method.
        /// </summary>
        public COutputProperty Data { get { if (bpManager.GetState()) Process(); return data; } set { data = value; } }

        public MethodInfo Method
        {
            get { return method; }
            set
            {
                method = value;

                // Slots are rebuilt from scratch, so values set on the previous InputParameters
                // are dropped whenever Method is reassigned.
                var paramInfo = method.GetParameters();
                var paramsList = new List<CInputProperty>();
                COutputProperty outputProperty = new COutputProperty();
                foreach (var param in paramInfo)
                {
                    CInputProperty inputInfo = null;
                    if(param.DefaultValue is System.DBNull) // 没有默认值的参数其DefaultValue为System.DBNull
                    {
                        inputInfo = new CInputProperty() { ObjectProperty = null };
                        inputInfo.OriginalObject = null;
                    }
                    else
                    {
                        inputInfo = new CInputProperty() { ObjectProperty = param.DefaultValue };
                        inputInfo.OriginalObject = param.DefaultValue;
                    } 
                    // OriginalType keeps the declared parameter type for each slot, even when the
                    // slot's value is null.
                    inputInfo.OriginalType = param.ParameterType;
                    paramsList.Add(inputInfo);
                }

                // The output is replaced too, so an earlier result does not survive a change of
                // Method.
                outputProperty = new COutputProperty()
                {
                    ObjectProperty = method.ReturnParameter.DefaultValue
                };

                this.InputParameters = paramsList;
                this.data = outputProperty;
            }
        }
        
        public DataControlNode(string nodeID, BPManager manager = null) : base (nodeID, manager)
        {
            this.type = BluePrintType.Data_Control;
            this.InputParameters = new List<CInputProperty>();
            this.data = new COutputProperty();
        }


        public override void Process()
        {
            // Arguments are read in slot order, which matches parameter order because the Method
            // setter built the slots that way.
            var parameterObjects = ProcessParameters();
            object value = null;
            if (method != null && CheckParameters(method, parameterObjects))
            {
                // BindObject is the invocation target; for a static method, Invoke ignores it.
                value = method.Invoke(BindObject, parameterObjects);
            }
            else
            {
                string warn = "DataControl node can not to process.";
                MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", warn);
            }
            // A null result, including any void method's, leaves the previous output in place
            // instead of clearing it.
            if (value != null)
            {
                data.ObjectProperty = value;
            }
        }

        public override void Destory()
        {
            base.Destory();
            // With method cleared, any later Process call takes the warning path instead of
            // invoking.
            this.method = null;
        }

        private object[] ProcessParameters()
        {
            var count = InputParameters.Count;
            var parameters = new object[count];
            for (int i = 0; i < InputParameters.Count; i++)
            {
                // A null slot simply becomes a null argument here; whether that fits is left to
                // CheckParameters.
                parameters[i] = InputParameters[i]?.ObjectProperty;
            }
            return parameters;
        }

        /// <summary>
        /// Warns and returns false when the argument count differs from the method's parameter
        /// count, or a non-null argument is not of its parameter type (primitives and enums are
        /// left to Invoke, which widens them).
        /// </summary>
        private bool CheckParameters(MethodInfo mehtod, object[] parameters)
        {
            var methodInfo = method.GetParameters();
            if (methodInfo.Length == parameters.Length)
            {
                var paramInfos = method.GetParameters();
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Checking stops at the first misfit. For two parameters where the second
                    // fails, one warning is broadcast and Invoke is skipped.
                    if (!BPUtils.FitsParameter(paramInfos[i], parameters[i]))
                    {
                        string warnv = "Improper parameter(action node).";
                        MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", warnv);
                        return false;
                    }
                }
            }
            else
            {
                string warn = "Improper parameter(action node).";
                MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", warn);

                return false;
            }
            return true;
        }
    }
}
