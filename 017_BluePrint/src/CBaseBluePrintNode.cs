/*
 * Base blueprint node holding an ID, type, UI rectangle, parameter lists, bound object and run
 * context. Its lifecycle methods do nothing here, except Destory, which reports the node's ID
 * through DestoryDelegate when one is set.
 */
using CustomType;
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BluePrint
{
    public class CBaseBluePrintNode
    {
        public string NodeId;
        public BluePrintType type;
        public SelfDestoryDelegate DestoryDelegate;
        public RectTransform UiNodeRectTransform;
        public List<CInputProperty> InputParameters;
        public List<COutputProperty> OutputParameters;
        public object BindObject;
        public BPContextType context = BPContextType.Client;
        protected BPManager bpManager;

        public CBaseBluePrintNode()
        {

        }
        /// <summary>
        /// A null nodeId gets a new GUID string. The parameterless constructor instead leaves
        /// NodeId and bpManager null.
        /// </summary>
        public CBaseBluePrintNode(string nodeId = null, BPManager manager = null)
        {
            if (nodeId == null)
            {
                NodeId = System.Guid.NewGuid().ToString();
            }
            else
                NodeId = nodeId;
            bpManager = manager;
        }

        public virtual void Process()
        {

        }

        public virtual void Play()
        {

        }

        public virtual void Stop()
        {

        }

        public virtual void Pause()
        {

        }

        public virtual void Destory()
        {
            if (DestoryDelegate != null)
            {
                DestoryDelegate(NodeId);
            }
        }
    }
}
