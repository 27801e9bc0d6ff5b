using System;

namespace NDPluginsKit.UISystem
{
    /// <summary>Names the Resources path of a dialog's prefab, whole or as folder and name.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class UIResourceAttribute : Attribute
    {
        public UIResourceAttribute(string path)
        {
            Path = path;
        }

        public UIResourceAttribute(string folder, string name)
        {
            Path = folder + "/" + name;
        }

        public string Path { get; private set; }
    }
}
