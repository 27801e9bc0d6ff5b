/*
 * Output slot with the same Data redirection as CInputProperty, plus change notification. Every
 * assignment through ObjectProperty calls GetNodeIdDelegate and then GetNodeIdDelegateInternal,
 * each only when set.
 */
using UnityEngine;

namespace BluePrint
{
    // second copy of BPDefine.cs's GetValueChangeEventHandler (built there)
    // public delegate void GetValueChangeEventHandler(object nodeId);

    public class COutputProperty : CBaseProperty
    {
        /// <summary>
        /// 供蓝图使用
        /// </summary>
        public GetValueChangeEventHandler GetNodeIdDelegate;

        /// <summary>
        /// 供蓝图管理器使用，这个时候不能序列化
        /// </summary>
        internal GetValueChangeEventHandler GetNodeIdDelegateInternal;

        public override object ObjectProperty
        {
            get
            {
                if (LinkedObject != null)
                {
                    object obj = BPUtils.GetValueByReflect(LinkedObjectName, LinkedObject);
                    CBaseProperty cbaseProperty = (CBaseProperty)obj;
                    return cbaseProperty.ObjectProperty;
                }
                else
                {
                    return _ObjectProperty;
                }
            }
            set
            {
                if (LinkedObject != null)
                {
                    object obj = BPUtils.GetValueByReflect(LinkedObjectName, LinkedObject);
                    CBaseProperty cbaseProperty = (CBaseProperty)obj;
                    cbaseProperty.ObjectProperty = value;
                }
                else
                {
                    _ObjectProperty = value;
                }

                // The public delegate always fires before the internal one.
                if (GetNodeIdDelegate != null)
                {
                    GetNodeIdDelegate(_ObjectProperty);
                }

                if (GetNodeIdDelegateInternal != null)
                {
                    GetNodeIdDelegateInternal(_ObjectProperty);
                }

            }
        }

        /// <summary>
        /// Writes the backing field directly, skipping both the Data redirection and both
        /// delegates, so no listener is notified.
        /// </summary>
        internal void Set_ObjectProperty(object value)
        {
            _ObjectProperty = value;
        }

        public CBaseBluePrintNode LinkedObject = null;
        string LinkedObjectName = "Data";
        private object _ObjectProperty = new object();
    }
}
