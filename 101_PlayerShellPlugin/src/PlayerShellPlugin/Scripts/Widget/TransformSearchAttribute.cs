using System;
using UnityEngine;

namespace PlayerShellPlugin.Scripts.Widget
{
    /// <summary>
    /// 子控件查找属性标记
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TransformSearchAttribute : Attribute
    {
        /// <summary>
        /// 物体名字
        /// </summary>
        public string NamePath { get; }

        /// <summary>
        /// 包名
        /// </summary>
        public string PackageName { get; }

        /// <summary>
        /// name is the Transform.Find path below the bound root; packageName is matched against the
        /// field type's full name.
        /// </summary>
        public TransformSearchAttribute(string name, string packageName)
        {
            NamePath = name;
            PackageName = packageName;
        }

        /// <summary>The one-argument form Tips, TitleBar and WarningBarControl use: a component of any engine type.</summary>
        public TransformSearchAttribute(string name) : this(name, "UnityEngine")
        {
        }
    }

}
