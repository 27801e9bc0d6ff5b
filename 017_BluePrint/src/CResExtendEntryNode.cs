/*
 * Entry node that binds a MonoBehaviour component (BindObject) to a GameObject and starts its
 * chain at nextNode. The chain runs when the bound method's event arrives as a MessageHelper
 * message. Setting Method rebuilds the inputs: slot 0 is the target GameObject, then one slot per
 * method parameter. Play moves the component if slot 0 changed, and then chooses by method name
 * what to invoke and which message signature to listen on. Stop and Pause switch flag-driven
 * methods off and remove the listener; Destory destroys the component.
 */
using Welrazo.MessageHelper;
using GameLogic.Game.GameGlobalName;
using System.Reflection;
using UnityEngine;
using CustomType;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace BluePrint
{
    /// <summary>
    /// 扩展类，反射另外一个
    /// </summary>
    public class CResExtendEntryNode : CEntryNode, IBluePrintData
    {
        private MethodInfo method;
        private object oldBindGameObj;
        private string bindMessage;
        public MethodInfo Method
        {
            get
            {
                return method;
            }

            set
            {
                method = value;
                // Each parameter becomes one input. A DBNull default means the parameter has no
                // default and gives null. For example, (string msg, int n = 3) yields slots
                // [target, null, 3], and each slot records its parameter type.
                ParameterInfo[] infos = method.GetParameters();
                var CInputs = new List<CInputProperty>();
                var COutputs = new List<COutputProperty>();
                foreach (var item in infos)
                {
                    var cInput = new CInputProperty();
                    if (item.DefaultValue is System.DBNull)
                    {
                        cInput = new CInputProperty { ObjectProperty = null };
                        cInput.OriginalObject = null;
                    }
                    else
                    {
                        cInput = new CInputProperty { ObjectProperty = item.DefaultValue };
                        cInput.OriginalObject = item.DefaultValue;
                    }
                    cInput.OriginalType = item.ParameterType;
                    CInputs.Add(cInput);
                }
                // Slot 0 is inserted in front, so the method's first parameter sits at index 1,
                // which is where Play reads key and message names. The outputs are reset to an
                // empty list.
                CInputs.Insert(0,new CInputProperty { ObjectProperty = bpManager?.InstanceGO});
                InputParameters = CInputs;
                OutputParameters = COutputs;
            }
        }
        public override CBaseBluePrintNode nextNode { get ; set ; }
        /// <summary>
        /// Carries the latest message payload, so inputs linked to this node can read it.
        /// </summary>
        public COutputProperty Data { get; set; } 

        public CResExtendEntryNode(string nodeId, BPManager manager = null) : base(nodeId, manager)
        {
            this.type = BluePrintType.ResExtendEntry;
            // Before Method is set, the node has only the target slot.
            InputParameters = new List<CInputProperty>() { new CInputProperty { ObjectProperty = this.bpManager?.InstanceGO } };
            OutputParameters = new List<COutputProperty>();
            oldBindGameObj = InputParameters[0];
            Data = new COutputProperty();
        }

        /// <summary>
        /// The cast requires BindObject to be a MonoBehaviour. After reporting the ID, the node
        /// drops its link to the next node.
        /// </summary>
        public override void Destory()
        {
            if (BindObject != null)
            {
               UnityEngine.Object.Destroy((MonoBehaviour)BindObject);
            }
            if (DestoryDelegate != null)
            {
                DestoryDelegate(NodeId);
            }

            nextNode = null;
        }

        /// <summary>
        /// Parameterless message handler: runs the next node, if any.
        /// </summary>
        public override void Process()
        {
            if(nextNode!=null)
            {
                nextNode.Process();
            }
        }

        /// <summary>
        /// String message handler. It does nothing without a next node. Otherwise it makes sure
        /// index 0 exists and then replaces it with a fresh property holding the payload. It writes
        /// Data as well, which fires Data's delegates, before running the next node. A payload
        /// "Hello" therefore appears in both places before the chain runs.
        /// </summary>
        public void Process(string outparam)
        {
            if (nextNode!=null)
            {
                if (OutputParameters.Count==0)
                {
                    OutputParameters.Add(new COutputProperty { ObjectProperty = outparam });
                }
                OutputParameters[0] = new COutputProperty { ObjectProperty = outparam };
                Data.ObjectProperty = outparam;
                nextNode.Process();
            }
        }

        /// <summary>
        /// Float counterpart used for GetAxis and GetAxisRaw messages; being private does not stop
        /// it from being passed as a delegate.
        /// </summary>
        void Process(float data)
        {
            if (nextNode != null)
            {
                if (OutputParameters.Count == 0)
                {
                    OutputParameters.Add(new COutputProperty { ObjectProperty = data });
                }
                OutputParameters[0] = new COutputProperty { ObjectProperty = data};
                Data.ObjectProperty = data;
                nextNode.Process();
            }
        }

        /// <summary>
        /// Only acts when Method is set. The default bindMessage is the method name followed by the
        /// ID that BPUtils.FindGuiByGo returns for the component's GameObject. BindObject must be a
        /// MonoBehaviour, or reading its gameObject throws.
        /// </summary>
        public override void Play()
        {
            if (Method!=null)
            {
                ChangeComponent();
                MonoBehaviour monoBehaviour = BindObject as MonoBehaviour;
                bindMessage = Method.Name + BPUtils.FindGuiByGo(monoBehaviour.gameObject);
                // The name checks use Contains and are not exclusive, so a name matching several
                // of them runs each matching block. OnStart is invoked at once and runs the chain
                // immediately.
                if (Method.Name.Contains("OnStart"))
                {
                    Method.Invoke(BindObject, new object[] { });
                    this.Process();
                }
                if (Method.Name.Contains("OnUpdate"))
                {
                    // OnUpdate and OnMouseDown are switched on with true here; Stop and Pause pass
                    // false.
                    Method.Invoke(BindObject, new object[] { true });
                }
                if (Method.Name.Contains("OnMouseDown"))
                {
                    Method.Invoke(BindObject, new object[] { true });
                }
                if (Method.Name.Contains("OnKeyDown"))
                {
                    // For OnKeyDown the key comes from slot 1 and is added to the message name.
                    // For example, "OnKeyDown", key "Space" and ID "u1" give "OnKeyDownSpaceu1".
                    Method.Invoke(BindObject, new object[] { InputParameters[1].ObjectProperty });
                    string key = InputParameters[1].ObjectProperty.ToString();
                    string uid = BPUtils.FindGuiByGo(monoBehaviour.gameObject);
                    bindMessage = Method.Name + key + uid;
                }
                // bindMessage is taken verbatim from slot 1, and a string listener feeds
                // Process(string).
                if (Method.Name.Contains("OnMessageReceiverPro"))//监听不带参数的
                {
                    bindMessage = InputParameters[1].ObjectProperty as string;
                    MessageHelper.AddListener<string>(bindMessage, this.Process);
                }
                else if (Method.Name.Contains("OnChangeVariable"))//监听带参数的
                {
                    (BindObject as IResBluePrintCom).BPMgr = bpManager;
                    // The component, which has just been given the manager, is invoked with the
                    // variable name from slot 1. The node then listens for string messages named
                    // "Change_" plus that name; "hp" gives "Change_hp".
                    Method.Invoke(BindObject, new object[] { InputParameters[1].ObjectProperty });
                    bindMessage = "Change_" + InputParameters[1].ObjectProperty;
                    MessageHelper.AddListener<string>(bindMessage,this.Process);
                }
                else
                {
                    // Every other name, including OnStart, OnUpdate and OnKeyDown, lands in this
                    // branch. Input-query names invoke with slot 1 and rebuild bindMessage as
                    // name, key and ID.
                    if (Method.Name.Equals("GetKey") || Method.Name.Equals("GetKeyUp") || Method.Name.Equals("GetKeyDown")||
                        Method.Name.Equals("GetAxisPress")|| Method.Name.Equals("GetAxisUp") || Method.Name.Equals("GetAxisDown")
                        || Method.Name.Equals("GetMasterControllerDown") || Method.Name.Equals("GetMasterControllerUp")
                        || Method.Name.Equals("GetMasterControllerPress"))
                    {
                        Method.Invoke(BindObject, new object[] { InputParameters[1].ObjectProperty });
                        string key = InputParameters[1].ObjectProperty.ToString();
                        string uid = BPUtils.FindGuiByGo(monoBehaviour.gameObject);
                        bindMessage = Method.Name + key + uid;
                    }
                    // GetAxis and GetAxisRaw register a float listener. Every other name in this
                    // branch registers a parameterless listener on bindMessage that calls
                    // Process().
                    if (Method.Name.Equals("GetAxis") || Method.Name.Equals("GetAxisRaw"))
                    {
                        Method.Invoke(BindObject, new object[] { InputParameters[1].ObjectProperty });
                        string key = InputParameters[1].ObjectProperty.ToString();
                        string uid = BPUtils.FindGuiByGo(monoBehaviour.gameObject);
                        bindMessage = Method.Name + key + uid;
                        MessageHelper.AddListener<float>(bindMessage, this.Process);
                    }
                    else
                        MessageHelper.AddListener(bindMessage, this.Process);
                }
            }
        }

        /// <summary>
        /// Like Play, Stop skips the method calls when Method is not set.
        /// </summary>
        public override void Stop()
        {
            if (Method == null) return;
            // OnUpdate and OnMouseDown are switched off with false, mirroring Play.
            if (Method.Name.Contains("OnUpdate"))
            {
                Method.Invoke(BindObject, new object[] { false });
            }
            if (Method.Name.Contains("OnMouseDown"))
            {
                Method.Invoke(BindObject, new object[] { false });
            }
            // OnExit nodes run their chain on stop; every node then removes its listener.
            if(Method.Name.Contains("OnExit"))
            {
                Method.Invoke(BindObject, new object[] {});
                this.Process();
            }
            // All three signatures are removed because each Play registers under exactly one of
            // them, chosen by the method name.
            MessageHelper.RemoveListener(bindMessage,this.Process);
            MessageHelper.RemoveListener<string>(bindMessage,this.Process);
            MessageHelper.RemoveListener<float>(bindMessage,this.Process);
        }

        /// <summary>
        /// Does the same as Stop, except that an OnExit method is neither invoked nor allowed to
        /// run the chain.
        /// </summary>
        public override void Pause()
        {
            base.Pause();
            if (Method == null) return;

            if (Method.Name.Contains("OnUpdate"))
            {
                Method.Invoke(BindObject, new object[] { false });
            }
            if (Method.Name.Contains("OnMouseDown"))
            {
                Method.Invoke(BindObject, new object[] { false });
            }
            MessageHelper.RemoveListener(bindMessage, this.Process);
            MessageHelper.RemoveListener<string>(bindMessage, this.Process);
            MessageHelper.RemoveListener<float>(bindMessage, this.Process);
        }

        /// <summary>
        /// When slot 0 holds a different object from the last one bound, the node adds a new
        /// component of BindObject's type to that GameObject, destroys the old one and rebinds. The
        /// new component is a fresh instance, so state on the old one is not carried over. A
        /// non-GameObject in slot 0 or a null BindObject makes this throw.
        /// </summary>
        private void ChangeComponent()
        {
            if (oldBindGameObj!=InputParameters[0].ObjectProperty)
            {
                GameObject gameOjb = InputParameters[0].ObjectProperty as GameObject;
                var component = gameOjb.AddComponent(BindObject.GetType());
                UnityEngine.Object.Destroy((MonoBehaviour)BindObject);
                BindObject = component;
                oldBindGameObj = InputParameters[0].ObjectProperty;
            }
        }

    }
}
