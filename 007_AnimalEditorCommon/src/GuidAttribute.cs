/*
 * Marks a field or property as holding a Guid string. It carries no data.
 */
using System;

namespace AnimalEditor.Common
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class GuidAttribute : Attribute
    {

    }
}
