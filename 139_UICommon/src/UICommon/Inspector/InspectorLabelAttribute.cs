using System;

namespace UICommon.Inspector
{
    /// <summary>The label of a control's member in the inspector: the inspector's own label attribute, under this name.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorLabelAttribute : global::Inspector.UI.InspectorLabelAttribute
    {
        public InspectorLabelAttribute(string label) : base(label)
        {
        }
    }
}
