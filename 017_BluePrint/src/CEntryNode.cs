/*
 * Turns a template method on a MonoBehaviour into an event source that starts a node chain.
 * Setting Method builds input slots from the method's parameters, with the manager's instance
 * GameObject prepended as slot 0. Play moves the component to whatever GameObject slot 0 now
 * holds, arms the method by name, and subscribes Process to a message key built from the method
 * name and the object's id. OnStart runs at once, while OnUpdate and OnMouseDown are switched on.
 * Pause and Stop switch those off and unsubscribe; Stop also runs OnExit and its chain.
 */
using Welrazo.MessageHelper;
using System;
using System.Collections.Generic;
using System.Reflection;
using MLFrame;
using UnityEngine;


namespace BluePrint
{
    public class CEntryNode : CBaseBluePrintNode, INextNode
    {

        private MethodInfo method;//方法代理


        public MethodInfo Method
        {
            get { return method; }
            set
            {
                // Slot 0 always holds the target GameObject, so the method's own parameters start
                // at slot 1; OnKeyDown's key, for one, is read from InputParameters[1].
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
                // With no manager the ?. leaves slot 0 null.
                pInfo.Insert(0, new CInputProperty { ObjectProperty = bpManager?.InstanceGO });
                InputParameters = pInfo;
                OutputParameters = rInfo;
               
            }
        }

        public virtual CBaseBluePrintNode nextNode { get; set; }
        public CEntryNode(string nodeId, BPManager manager=null) : base(nodeId,manager)
        {
            type = BluePrintType.Entry;
           
            InputParameters = new List<CInputProperty>() {new CInputProperty { ObjectProperty= bpManager?.InstanceGO} };
            OutputParameters = new List<COutputProperty>();
            oldBindGameObj = InputParameters[0];
        }
        /// <summary>
        /// Destroys the bound component through Unity and notifies DestoryDelegate; the base
        /// Destory is not called here.
        /// </summary>
        public override void Destory()
        {
          if (BindObject!=null)
            UnityEngine.Object.Destroy((UnityEngine.MonoBehaviour)BindObject);
            if (DestoryDelegate != null)
            {
                DestoryDelegate(NodeId);
            }
            nextNode = null;
          
        }

        /// <summary>
        /// An entry node does no work of its own; firing it just runs the chain, which lets Process
        /// serve directly as the message handler.
        /// </summary>
        public override void Process()
        {
            if (nextNode != null) nextNode.Process();

        }
        private object oldBindGameObj;
        string bindMessage;
        public override void Play()
        {
            base.Play();
         
            if (Method!=null)
            {
                // Runs before bindMessage is built, so the id comes from the component's current
                // GameObject.
                ChangeComponent();

                MonoBehaviour monoCom = BindObject as MonoBehaviour;
                // The default key is the method name plus the GameObject's id; the OnKeyDown and
                // OnMessageReceiver branches below override it.
                bindMessage = method.Name + BPUtils.FindGuiByGo(monoCom.gameObject);
                // Name checks use Contains and are not exclusive, so every matching branch runs;
                // OnStart is invoked with no arguments and then runs the chain at once.
                if(method.Name.Contains("OnStart"))
                {
                    method.Invoke(BindObject, new object[]{});
                    Process();
                }
                if (method.Name.Contains("OnUpdate"))
                {
                    // OnUpdate and OnMouseDown take a bool: Play passes true, and Pause and Stop
                    // pass false.
                    method.Invoke(BindObject, new object[] {true});
                }
                if (method.Name.Contains("OnMouseDown"))
                {
                    method.Invoke(BindObject, new object[] { true });

                }
                if (method.Name.Contains("OnKeyDown"))
                {
                    method.Invoke(BindObject, new object[] { InputParameters[1].ObjectProperty });
                    // The key value joins the message key, e.g. a slot 1 value whose ToString is
                    // "Space" on an object with id g gives "OnKeyDownSpaceg".
                    string keyCode = InputParameters[1].ObjectProperty.ToString();
                  
                   string guid=BPUtils.FindGuiByGo(monoCom.gameObject);
                    bindMessage = method.Name + keyCode+guid;
                }
                if(method.Name.Contains("OnMessageReceiver"))
                {
                    // The raw string in slot 1 becomes the key, so a broadcast of that string
                    // triggers the chain; a non-string value gives null.
                    bindMessage= InputParameters[1].ObjectProperty as string;
                }
                // Subscribed after any OnStart run, so OnStart's chain runs once directly and
                // later broadcasts of the key run it again.
                MessageHelper.AddListener(bindMessage, new MessageHandler(this.Process));
            }
            
            
        }
        public override void Stop()
        {
            base.Stop();

            // Like Play, Stop skips the method calls when Method is not set.
            if (method == null) return;
            if (method.Name.Contains("OnUpdate"))
            {
                method.Invoke(BindObject, new object[] { false });
            }

            if (method.Name.Contains("OnMouseDown"))
            {
                method.Invoke(BindObject, new object[] {false});
                 
            }
            // OnExit runs its chain on Stop; its listener is then removed like the others.
            if (method.Name.Contains("OnExit"))
            {
                method.Invoke(BindObject, new object[] { });
                Process();
            }
            MessageHelper.RemoveListener(bindMessage,new MessageHandler(this.Process));
        }
        public override void Pause()
        {
            base.Pause();
            // Like Stop, nothing is invoked without a method, but Pause never runs OnExit.
            if (method == null) return;

            if (method.Name.Contains("OnUpdate"))
            {
                method.Invoke(BindObject, new object[] { false });
            }

            if (method.Name.Contains("OnMouseDown"))
            {
                method.Invoke(BindObject, new object[] { false });

            }
       
            MessageHelper.RemoveListener(bindMessage, new MessageHandler(this.Process));
        }
        void ChangeComponent()
        {
            // Compares by reference; when slot 0 holds a different object, a fresh component of
            // the same type is added there and the old one destroyed, so state held in the old
            // component is not carried over.
            if (oldBindGameObj != InputParameters[0].ObjectProperty)
            {
                GameObject newObj = InputParameters[0].ObjectProperty as GameObject;
                Component newCom = newObj.AddComponent(BindObject.GetType());
                UnityEngine.Object.Destroy((UnityEngine.MonoBehaviour)BindObject);
                BindObject = newCom;
                oldBindGameObj = InputParameters[0].ObjectProperty;
            }
            
        }
    }
}
