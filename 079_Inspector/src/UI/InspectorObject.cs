/*
 * Wraps one or more target objects for the inspector, with the first one as TargetObject. It also
 * holds the root inspector property that EditorNode assigns after building the property tree, and
 * FindProperty looks up property paths through that root.
 */
using System;

namespace Inspector.UI
{
    /// <summary>
    /// 属性对象
    /// </summary>
    internal class InspectorObject : IInspectorObject
    {
        public object TargetObject { get; }
        
        public object[] TargetObjects { get; }

        public IInspectorProperty RootProperty { get; set; }
        
        //单个属性对象
        public InspectorObject(object targetObject)
        {
            if (targetObject == null) throw new ArgumentNullException("targetObject");
            TargetObject = targetObject;
            TargetObjects = new[]{targetObject};
        }

        //多个属性对象
        public InspectorObject(object[] targetObjects)
        {
            if (targetObjects == null) throw new ArgumentNullException("targetObjects");
            // An empty array is rejected because TargetObject is taken from index 0.
            if (targetObjects.Length == 0) throw new ArgumentException("targetObjects is empty.");
            TargetObject = targetObjects[0];
            TargetObjects = targetObjects;
        }
        
        public IInspectorProperty FindProperty(string propertyPath)
        {
            // Returns null until a root property has been assigned.
            return RootProperty?.FindProperty(propertyPath);
        }
    }
}
