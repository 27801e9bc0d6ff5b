/*
 * Attribute tying an editor class to the control type it edits; the type is fixed at construction,
 * and a null type throws ArgumentNullException.
 */
using System;

namespace Common
{
    /// <summary>Names the control type an editor (IEditor) edits.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ControlEditorAttribute : Attribute
    {
        public Type ControlType { get; }

        public ControlEditorAttribute(Type controlType)
        {
            if (controlType == null) throw new ArgumentNullException("controlType");
            ControlType = controlType;
        }
    }
}
