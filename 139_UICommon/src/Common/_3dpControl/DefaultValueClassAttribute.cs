using System;

namespace Common._3dpControl
{
    /// <summary>Marks a class whose properties carry [UIDefaultValue] (111's rich text control, 140's sketchpad).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultValueClassAttribute : Attribute
    {
    }
}
