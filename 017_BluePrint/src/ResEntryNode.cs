/*
 * Entry node driven by message paths. A string message on startPath opens the node and runs
 * startNode's chain. While the node is open, the bound method's parameterless message runs
 * updateNode's chain. A string message on endPath closes the node and runs endNode's chain. A
 * startPath message with "_End" appended reopens it without running anything. It binds a component
 * to a GameObject the same way as CResExtendEntryNode. pathListening ensures the path listeners
 * are removed once per Play.
 */
using Welrazo.MessageHelper;
using GameLogic.Game.GameGlobalName;
using System.Reflection;
using UnityEngine;
using CustomType;
using System.Collections.Generic;

namespace BluePrint
{
    public class ResEntryNode : CBaseBluePrintNode, IBluePrintData
    {
        /// <summary>
        /// The ToString of these values gives the message names, so each must hold a non-null value
        /// before Play.
        /// </summary>
        public CInputProperty startPath;
        public CInputProperty endPath;
        /// <summary>
        /// Each output's LinkedObject is the node whose chain runs on start, update or end; a null
        /// link is skipped.
        /// </summary>
        public COutputProperty endNode;
        public COutputProperty startNode;
        public COutputProperty updateNode;
        /// <summary>
        /// Gates Process and EndProcess: updates and the end chain run only between a start and an
        /// end.
        /// </summary>
        private bool isOpen = false;
        private MethodInfo _method;
        private object oldBindGameObj;
        private string bindMessage;
        /// <summary>
        /// Set by Play and cleared by RemovePathListeners, so Stop, Pause and Destory remove the
        /// path listeners at most once per Play.
        /// </summary>
        private bool pathListening = false;
        public MethodInfo Method
        {
            get
            {
                return _method;
            }

            set
            {
                // Builds the inputs exactly as CResExtendEntryNode does: target GameObject in slot
                // 0, then one slot per parameter holding its default or null.
                _method = value;
                ParameterInfo[] infos = _method.GetParameters();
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
                CInputs.Insert(0, new CInputProperty { ObjectProperty = bpManager?.InstanceGO });
                InputParameters = CInputs;
                OutputParameters = COutputs;
            }
        }

        /// <summary>
        /// Holds the string from the latest start or end message for linked inputs to read.
        /// </summary>
        public COutputProperty Data { get; set; }

        public ResEntryNode(string nodeID, BPManager bPManager = null) : base(nodeID, bPManager)
        {
            type = BluePrintType.ResEntry;
            startPath = new CInputProperty();
            endPath = new CInputProperty();
            startNode = new COutputProperty();
            updateNode = new COutputProperty();
            endNode = new COutputProperty();
            Data = new COutputProperty();
            // Without a manager the target slot starts empty.
            InputParameters = new List<CInputProperty>() { new CInputProperty { ObjectProperty = bPManager?.InstanceGO } };
            OutputParameters = new List<COutputProperty>();
            oldBindGameObj = InputParameters[0];
        }

        /// <summary>
        /// base.Play does nothing here. With a Method set, the component is moved if needed,
        /// invoked with true, and a parameterless listener on method name plus GUI ID calls
        /// Process. The path listeners are added even without a Method.
        /// </summary>
        public override void Play()
        {
            base.Play();
            if (Method != null)
            {
                ChangeComponent();
                MonoBehaviour monoBehaviour = BindObject as MonoBehaviour;
                 bindMessage = Method.Name + BPUtils.FindGuiByGo(monoBehaviour.gameObject);
                Method.Invoke(BindObject, new object[] { true});
                MessageHelper.AddListener(bindMessage, this.Process);
            }

            // With startPath "Door", the node listens for "Door" with a string and for "Door_End"
            // with no arguments.
            MessageHelper.AddListener<string>(startPath.ObjectProperty.ToString(), this.StartProcess);
            MessageHelper.AddListener(startPath.ObjectProperty.ToString() + "_End",this.ChangeIsOpenToTrue);
            MessageHelper.AddListener<string>(endPath.ObjectProperty.ToString(), this.EndProcess);       
            pathListening = true;
        }

        /// <summary>
        /// The names are rebuilt from the current path values, so changing startPath or endPath
        /// while listening would remove under different names.
        /// </summary>
        private void RemovePathListeners()
        {
            if (!pathListening)
                return;
            MessageHelper.RemoveListener<string>(startPath.ObjectProperty.ToString(), this.StartProcess);
            MessageHelper.RemoveListener(startPath.ObjectProperty.ToString() + "_End", this.ChangeIsOpenToTrue);
            MessageHelper.RemoveListener<string>(endPath.ObjectProperty.ToString(), this.EndProcess);
            pathListening = false;
        }

        /// <summary>
        /// bindMessage is checked because Play sets it only when a Method exists. The output links
        /// are cleared after the ID is reported.
        /// </summary>
        public override void Destory()
        {
            if (BindObject!=null)
            {
                UnityEngine.Object.Destroy((MonoBehaviour)BindObject);
            }
            RemovePathListeners();
            if (bindMessage != null)
            {
                MessageHelper.RemoveListener(bindMessage, this.Process);
            }
            if (DestoryDelegate != null)
            {
                DestoryDelegate(NodeId);
            }
            startNode.LinkedObject = null;
            updateNode.LinkedObject = null;
            endNode.LinkedObject = null;
          
        }

        /// <summary>
        /// Data is set before the node opens, so the start chain already sees the payload.
        /// </summary>
        public void StartProcess(string str)
        {
            Data.ObjectProperty = str;
            isOpen = true;
            if(startNode.LinkedObject!=null)
            {
                startNode.LinkedObject.Process();
            }

        }

        /// <summary>
        /// Messages that arrive before a start or after an end are ignored.
        /// </summary>
        public override void Process()
        {
            if (isOpen && updateNode.LinkedObject != null)
            {
                updateNode.LinkedObject.Process();
            }

        }

        /// <summary>
        /// A second end message in a row finds the node closed, so the end chain runs once per
        /// opening.
        /// </summary>
        public void EndProcess(string str)
        {
            if (!isOpen)
                return;
            Data.ObjectProperty = str;
            isOpen = false;
            if (endNode.LinkedObject != null)
            {
                endNode.LinkedObject.Process();
            }
        }

        /// <summary>
        /// Opens the node without running the start chain or changing Data.
        /// </summary>
        public void ChangeIsOpenToTrue()
        {
            isOpen = true;
        }

        public override void Stop()
        {
            base.Stop();

            // Stop and Pause call the bound method only when one is set.
            RemovePathListeners();
            if (Method != null)
            {
                // Switches the bound method off with false and drops its update listener.
                Method.Invoke(BindObject, new object[] { false });
                MessageHelper.RemoveListener(bindMessage, this.Process);
            }
        }

        /// <summary>
        /// base.Pause does nothing here, so Pause has the same effect as Stop.
        /// </summary>
        public override void Pause()
        {
            base.Pause();
            RemovePathListeners();
            if (Method != null)
            {
                Method.Invoke(BindObject, new object[] { false });
                MessageHelper.RemoveListener(bindMessage, this.Process);
            }
        }

        /// <summary>
        /// Moves the component the same way as in CResExtendEntryNode. Slot 0 must hold a
        /// GameObject and BindObject must be set, or this throws.
        /// </summary>
        private void ChangeComponent()
        {
            if (oldBindGameObj !=InputParameters[0].ObjectProperty)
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
