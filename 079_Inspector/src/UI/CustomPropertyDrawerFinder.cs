/*
 * Looks up the IProperty drawer type linked through CustomPropertyDrawerAttribute to a value type;
 * the internal constructor hands a given assembly set to the lookup base.
 */
namespace Inspector.UI
{
	using Common;
	using System;
	using System.Reflection;

	class CustomPropertyDrawerFinder : AssociationTypeLookup<IProperty, CustomPropertyDrawerAttribute>, IPropertyDrawerFinder
	{
		public CustomPropertyDrawerFinder()
		{

		}

		internal CustomPropertyDrawerFinder(Assembly[] assemblies) : base(assemblies)
		{
		}

		public Type GetPropertyType(Type type)
		{
			return Get(type);
		}
	}
}
