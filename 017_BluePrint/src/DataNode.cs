/*
 * Graph variable node holding one output value, optionally tied to a scene object through goGuid.
 * Reading Data re-resolves that object by guid whenever the value is null or prints as "null".
 * Value-change notifications from the output property are forwarded to ValueChangedDelgate
 * subscribers together with this node's NodeId.
 */
using System;
using Welrazo.MessageHelper;
using UnityEngine;

namespace BluePrint
{
    public class DataNode : BluePrint.CBaseBluePrintNode, BluePrint.IBluePrintData
    {
        /// <summary>
        /// 每个指向同一GameObject的数据节点应该具有相同的GameObjectGuid，用于事后对数据节点指向的物体进行结点与物体之间的回调
        /// </summary>
        public string goGuid; // 用于恢复
        public string DataName = "NewVariable";

        public DataContainerType ContainerType;
        public DataVariableType VarialbeType; // 预留接口 用于扩充性
        public DataNode(string nodeGuid, BPManager bPMng) : base(nodeGuid)
        {
            this.data = new COutputProperty();
            this.type = BluePrintType.DATA;
            // The handler is attached only to the property built here; a property assigned later
            // through the Data setter is not hooked.
            this.data.GetNodeIdDelegateInternal += OnValueChange;
            this.bpManager = bPMng;
        }

        private COutputProperty data;
        public COutputProperty Data
        {
            get
            {
                // The lookup happens lazily on each read while the value is missing, so a node
                // restored with only goGuid gets its object on first use.
                if ((data.ObjectProperty == null || data.ObjectProperty.ToString().Equals("null")) && goGuid != null)
                {
                    data.ObjectProperty = BPUtils.FindGoByGuid(goGuid);
                }
                return data;
            }
            set { data = value; }
        }

        public override void Destory()
        {
            base.Destory();
            data = null;
        }
        public void RegisteAttributeSynchronization()
        {
        }

        /// <summary>
        /// 监测到值的改变触发此方法，并通知ValueChangedDelgate的订阅者
        /// </summary>
        private void OnValueChange(object value)
        {
            // Without subscribers, the change notification is dropped.
            if (ValueChangedDelgate != null)
            {
                ValueChangedDelgate.Invoke(NodeId, value);
            }
        }

        /// <summary>
        /// 一旦数据节点的值发生改变则触发一次
        /// </summary>
        public event DataNodeValueChanageHandler ValueChangedDelgate;
    }
}
