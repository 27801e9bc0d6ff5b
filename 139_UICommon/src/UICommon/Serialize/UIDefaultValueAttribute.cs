using System;

namespace UICommon.Serialize
{
    /// <summary>
    /// The value a control's property starts with in the designer (111: the rich text's font, colour, size and line
    /// spacing): a value, or a type built from the arguments (a Color from its r, g, b, a).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class UIDefaultValueAttribute : Attribute
    {
        public UIDefaultValueAttribute(object value)
        {
            Value = value;
        }

        public UIDefaultValueAttribute(Type type, params object[] args)
        {
            Value = Activator.CreateInstance(type, args);
        }

        public object Value { get; private set; }
    }
}
