/*
 * Base description of a field or property: its value type and name, plus an optional MemberInfo
 * used for attribute lookup. The factory methods build the field or property subclass and set
 * Member, which GetCustomAttribute needs. The base GetValue returns null and SetValue does
 * nothing.
 */
namespace Inspector.Analyze.Reflecting.TypeMember
{
	using System;
	using System.Reflection;

	class MemberTypeInfo : IMemberTypeInfo
	{
		public Type Type { get; }

		public MemberInfo Member { get; set; }

		public string Name { get; }

		public MemberTypeInfo(Type type, string name)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (name == null) throw new ArgumentNullException(nameof(name));

			Type = type;
			Name = name;
		}

		public virtual object GetValue(object obj) => null;

		public virtual void SetValue(object obj, object value) { }

		public Attribute GetCustomAttribute(Type attributeType)
		{
			return Member == null ? null : Attribute.GetCustomAttribute(Member, attributeType);
		}

		public static IMemberTypeInfo CreateField(FieldInfo field)
		{
			return new FieldTypeInfo(field) { Member = field };
		}

		public static IMemberTypeInfo CreateProperty(PropertyInfo property)
		{
			return new PropertyTypeInfo(property) { Member = property };
		}

		public static IMemberTypeInfo CreateMember(MemberInfo member)
		{
			switch (member)
			{
				case FieldInfo field:
					return CreateField(field);
				case PropertyInfo prop:
					return CreateProperty(prop);
				default:
					// Any member that is neither a field nor a property, such as a method, is
					// rejected here.
					throw new ArgumentException(nameof(member));
			}
		}
	}
}
