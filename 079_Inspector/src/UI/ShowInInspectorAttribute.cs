/*
 * Marker attribute for fields, properties or classes; it carries no data.
 */
using System;

namespace Inspector.UI
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class ShowInInspectorAttribute : Attribute { }
}
