/*
 * Reads and writes one field on a given object through reflection, reporting the field's type and
 * name through the base member info; a null target throws before any access.
 */
namespace Inspector.Analyze.Reflecting.TypeMember
{
	using System;
	using System.Reflection;

	class FieldTypeInfo : MemberTypeInfo
	{
		private readonly FieldInfo _field;

		public FieldTypeInfo(FieldInfo field) : base(field.FieldType, field.Name)
		{
			_field = field;
		}

		public override object GetValue(object obj)
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			return _field?.GetValue(obj);
		}

		public override void SetValue(object obj, object value)
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			_field?.SetValue(obj, value);
		}
	}
}
