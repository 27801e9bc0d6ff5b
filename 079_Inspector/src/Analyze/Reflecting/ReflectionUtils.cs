namespace Inspector.Analyze.Reflecting
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Reflection helpers that list public instance fields, properties and members and order them
	/// for the inspector.
	/// </summary>
	static class ReflectionUtils
	{

		/// <summary>
		/// Includes baseType itself and interface implementers, since IsAssignableFrom is true for
		/// both; GetTypes throws if an assembly cannot load all of its types.
		/// </summary>
		public static List<Type> FindTypesWithBase(Type baseType, Assembly[] assemblies)
		{
			var classTypes = new List<Type>();
			for (var i = 0; i < assemblies.Length; i++)
			{
				var assembly = assemblies[i];
				classTypes.AddRange(assembly.GetTypes().Where(baseType.IsAssignableFrom));
			}

			return classTypes;
		}

		public static List<Type> FindTypesWithBase(Type baseType)
		{
			return FindTypesWithBase(baseType, AppDomain.CurrentDomain.GetAssemblies());
		}

		public static FieldInfo GetPublicField(Type type, string name)
		{
			return type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
		}

		public static List<FieldInfo> GetPublicFieldsExplicit(Type type)
		{
			var fields = GetTypePublicFieldsExplict(type);
			// MetadataToken order follows declaration order within one type, so the inspector
			// shows members in source order.
			fields.Sort((x, y) => x.MetadataToken.CompareTo(y.MetadataToken));
			return fields;
		}

		public static List<FieldInfo> GetPublicFields(Type type)
		{
			var fields = GetTypePublicFields(type);
			var inheritanceChain = GetInheritanceChain(type);
			// List.Sort is unstable, so members declared on the same type may come out in any
			// relative order; only base-before-derived grouping is kept.
			fields.Sort((x, y) =>
			{
				// Index 0 is the root of the chain (object), so base-class members sort before
				// derived ones.
				var inheritance_x = inheritanceChain.FindIndex(f => f == x.DeclaringType);
				var inheritance_y = inheritanceChain.FindIndex(f => f == y.DeclaringType);
				return inheritance_x.CompareTo(inheritance_y);
			});
			return fields;
		}

		public static PropertyInfo GetPublicProperty(Type type, string name)
		{
			// GetProperty throws AmbiguousMatchException when a name matches several properties,
			// such as indexers or a property redeclared with new; that case yields null.
			try
			{
				return type.GetProperty(name);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static List<PropertyInfo> GetPublicPropertiesExplicit(Type type)
		{
			var properties = GetTypePublicPropertiesExplict(type);
			properties.Sort((x, y) => x.MetadataToken.CompareTo(y.MetadataToken));
			return properties;
		}

		public static List<PropertyInfo> GetPublicProperties(Type type)
		{
			var properties = GetTypePublicProperties(type);
			var inheritanceChain = GetInheritanceChain(type);
			properties.Sort((x, y) =>
			{
				var inheritance_x = inheritanceChain.FindIndex(f => f == x.DeclaringType);
				var inheritance_y = inheritanceChain.FindIndex(f => f == y.DeclaringType);
				return inheritance_x.CompareTo(inheritance_y);
			});
			return properties;
		}

		public static List<MemberInfo> GetPublicMembersExplicit(Type type)
		{
			var members = GetTypePublicMembersExplict(type);
			members.Sort((x, y) => x.MetadataToken.CompareTo(y.MetadataToken));
			return members;
		}

		public static List<MemberInfo> GetPublicMembers(Type type)
		{
			var members = GetTypePublicMembers(type);
			var inheritanceChain = GetInheritanceChain(type);
			members.Sort((x, y) =>
			{
				var inheritance_x = inheritanceChain.FindIndex(f => f == x.DeclaringType);
				var inheritance_y = inheritanceChain.FindIndex(f => f == y.DeclaringType);
				return inheritance_x.CompareTo(inheritance_y);
			});

			return members;
		}

		/// <summary>
		/// Fields win over properties of the same name; returns null when neither is public.
		/// </summary>
		public static TypeMember.IMemberTypeInfo GetPublicMember(Type type, string name)
		{
			var field = GetPublicField(type, name);
			if (field != null)
				return TypeMember.MemberTypeInfo.CreateField(field);

			var property = GetPublicProperty(type, name);
			if (property != null)
				return TypeMember.MemberTypeInfo.CreateProperty(property);
			return null;
		}

		private static List<Type> GetInheritanceChain(Type type)
		{
			var chain = new List<Type>();
			// Walks up to object; the list is reversed so the root comes first.
			for (Type i = type; i != null; i = GetBaseType(i)) { chain.Add(i); }

			chain.Reverse();
			return chain;
		}

		public static Type GetBaseType(Type type)
		{
			return type.BaseType;
		}

		/// <summary>
		/// Fields that were declared in <paramref name="type"/>, but not in base classes
		/// </summary>
		private static List<FieldInfo> GetTypePublicFieldsExplict(Type type)
		{
			var fields = GetTypePublicFields(type);
			var baseFields = GetTypeBasePublicFields(type);
			// Matches by name only, so a member redeclared with new in this type is dropped
			// because the base still has that name.
			var fieldsDeclared = fields
				.Where(f => !baseFields.Any(b => f.Name.Equals(b.Name)));
			return fieldsDeclared.ToList();
		}

		/// <summary>
		/// Properties that were declared in <paramref name="type"/>, but not in base classes
		/// </summary>
		private static List<PropertyInfo> GetTypePublicPropertiesExplict(Type type)
		{
			var properties = GetTypePublicProperties(type);
			var baseProperties = GetTypeBasePublicProperties(type);
			var propertiesDeclared = properties.Where(f => !baseProperties.Any(b => f.Name.Equals(b.Name)));
			return propertiesDeclared.ToList();
		}

		/// <summary>
		/// Members that were declared in <paramref name="type"/>, but not in base classes
		/// </summary>
		private static List<MemberInfo> GetTypePublicMembersExplict(Type type)
		{
			var members = GetTypePublicMembers(type);
			var baseMembers = GetTypeBasePublicMembers(type);
			var membersDeclared = members.Where(f => !baseMembers.Any(b => f.Name.Equals(b.Name)));
			return membersDeclared.ToList();
		}

		/// <summary>
		/// returns field info of type and all base type
		/// new field hides the base member of the same name (from base type)
		/// </summary>
		private static List<FieldInfo> GetTypePublicFields(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
			return new List<FieldInfo>(fields);
		}

		/// <summary>
		/// returns property info of type and all base type
		/// new field hides the base member of the same name (from base type)
		/// </summary>
		private static List<PropertyInfo> GetTypePublicProperties(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			return new List<PropertyInfo>(properties);
		}

		/// <summary>
		/// returns member info of type and all base type
		/// new field hides the base member of the same name (from base type)
		/// </summary>
		private static List<MemberInfo> GetTypePublicMembers(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			var members = type.GetMembers(
				BindingFlags.Public
				| BindingFlags.Instance);

			var list = new List<MemberInfo>(members);

			// Iterates backwards so RemoveAt does not shift entries that are still to be visited.
			for (int i = list.Count - 1; i >= 0; --i)
			{
				var member = list[i];
				switch (member)
				{
					case PropertyInfo info when info.CanRead && info.CanWrite:
					// Read-only properties are kept only when the type name starts with this
					// prefix; every other get-only property is removed.
					case PropertyInfo assetInfo when assetInfo.CanRead && !assetInfo.CanWrite && assetInfo.PropertyType.ToString().StartsWith("NAssetsDatabase.Asset"):
						break; // either get; set; or get; and type is Asset<T>, both are serialized by unity
					case FieldInfo field:
						break;
					// Methods, events, constructors, nested types and write-only properties end up
					// here and are removed.
					default:
						list.RemoveAt(i);
						break;
				}
			}
			return list;
		}

		/// <summary>
		/// returns field info of base type
		/// new field hides the base member of the same name (from base type)
		/// </summary>
		private static List<FieldInfo> GetTypeBasePublicFields(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			var baseType = GetBaseType(type);
			return baseType != null ? GetTypePublicFields(baseType) : new List<FieldInfo>();
		}

		/// <summary>
		/// returns property info of base type
		/// new field hides the base member of the same name (from base type)
		/// </summary>
		private static List<PropertyInfo> GetTypeBasePublicProperties(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			var baseType = GetBaseType(type);
			return baseType != null ? GetTypePublicProperties(baseType) : new List<PropertyInfo>();
		}

		/// <summary>
		/// returns member info of base type
		/// new field hides the base member of the same name (from base type)
		/// </summary>
		private static List<MemberInfo> GetTypeBasePublicMembers(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			var baseType = GetBaseType(type);
			return baseType != null ? GetTypePublicMembers(baseType) : new List<MemberInfo>();
		}
	}
}
