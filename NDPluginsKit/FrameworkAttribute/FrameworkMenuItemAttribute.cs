using System;

namespace NDPluginsKit.FrameworkAttribute
{
    /// <summary>
    /// Puts a static method in the framework menu under Path ("Group/Item"); entries sort by Order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class FrameworkMenuItemAttribute : Attribute
    {
        public FrameworkMenuItemAttribute(string path, int order = 0)
        {
            Path = path;
            Order = order;
        }

        public string Path { get; private set; }

        public int Order { get; private set; }
    }
}
