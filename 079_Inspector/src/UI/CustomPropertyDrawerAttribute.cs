/*
 * Marks a class as the drawer for properties of the given type, passing that type to
 * AssociatedAttribute; it may be applied to classes only.
 */
using System;

namespace Inspector.UI
{
    /// <summary>
    /// 编辑器控制属性显示的特性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomPropertyDrawerAttribute : Common.AssociatedAttribute
    {
        public CustomPropertyDrawerAttribute(Type connectType)
            : base(connectType)
        {
        }
    }
}
