/*
 * Reads and writes one property on a given object through reflection, passing no index arguments;
 * a null target throws before any access.
 */
namespace Inspector.Analyze.Reflecting.TypeMember
{
	using System;
	using System.Reflection;

	class PropertyTypeInfo : MemberTypeInfo
	{
		private readonly PropertyInfo _property;

		public PropertyTypeInfo(PropertyInfo property) : base(property.PropertyType, property.Name)
		{
			_property = property;
		}

		public override object GetValue(object obj)
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			return _property?.GetValue(obj, null);
		}

		public override void SetValue(object obj, object value)
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			if (_property == null) return;
			// A property without a setter raises InvalidOperationException naming the property
			// instead of being skipped.
			if (_property.CanWrite)
				_property.SetValue(obj, value, null);
			else
				throw new InvalidOperationException($"Property '{_property.Name}' is read-only.");
		}
	}
}
