/*
 * Input slot whose value lives in a private field unless LinkedObject is set. When it is set,
 * reads and writes go to the member named Data on the linked node, fetched by
 * BPUtils.GetValueByReflect and cast to CBaseProperty; if that Data is not a CBaseProperty, the
 * cast throws. For example, linking a ResEntryNode makes this slot read and write that node's Data
 * output.
 */
using System;

namespace BluePrint
{
    public class CInputProperty : CBaseProperty
    {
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
            }
        }
        public CBaseBluePrintNode LinkedObject = null;
        /// <summary>
        /// Filled from a method parameter's default value and declared type; the serializers keep
        /// both when they restore saved inputs.
        /// </summary>
        public object OriginalObject = null;
        public Type OriginalType = null;
        string LinkedObjectName = "Data";
        private object _ObjectProperty = new object();
    }
}
