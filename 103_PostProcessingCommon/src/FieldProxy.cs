using System;
using System.Reflection;

namespace PostProcessing.Common
{
    /// <summary>
    /// One public field of a filter component, read and written through the component (what
    /// PostProcessingComponent.GetProperties hands to an editor).
    /// </summary>
    public class FieldProxy
    {
        readonly object _target;
        readonly FieldInfo _fieldInfo;

        public FieldProxy(object target, FieldInfo fieldInfo)
        {
            _target = target;
            _fieldInfo = fieldInfo;
        }

        public string Name { get { return _fieldInfo.Name; } }
        public Type FieldType { get { return _fieldInfo.FieldType; } }

        public object Value
        {
            get { return _fieldInfo.GetValue(_target); }
            set { _fieldInfo.SetValue(_target, value); }
        }
    }
}
