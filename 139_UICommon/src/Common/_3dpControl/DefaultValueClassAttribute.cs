using System;

namespace Common._3dpControl
{
    /// <summary>
    /// Marks a control class whose members carry System.ComponentModel [DefaultValue]s (140's Sketchpad, 111's
    /// RichTextControl): values equal to them are left out when the control is saved (the saving serializer ignores
    /// default values), so a loaded control keeps its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DefaultValueClassAttribute : Attribute
    {
    }
}
