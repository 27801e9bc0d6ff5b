/*
 * Builds and caches, per requested type, a list of TypeInfo entries that walks from that type up
 * through its base classes; each entry holds the public members that level adds over its base.
 */
namespace Inspector.Analyze.Reflecting.TypeAnalysis
{
	using System;
	using System.Collections.Generic;

	class TypeAnalysis : ITypeAnalysis
	{
		private readonly Dictionary<Type, List<TypeInfo>> _dictTypeInfos = new Dictionary<Type, List<TypeInfo>>();

		public List<TypeInfo> GetInheritanceChainTypeInfo(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));

			return GetTypeInfos(type);
		}

		private List<TypeInfo> GetTypeInfos(Type type)
		{
			if (_dictTypeInfos.TryGetValue(type, out var typeInfos))
				return typeInfos;

			typeInfos = new List<TypeInfo>(2);
			// The list goes into the cache before it is filled, so every later call for the same
			// type gets this same list object.
			_dictTypeInfos.Add(type, typeInfos);

			for (Type i = type; i != null;)
			{
				var typeInfo = new TypeInfo(i);
				typeInfo.Init();
				typeInfos.Add(typeInfo);
				i = ReflectionUtils.GetBaseType(i);

				// Walking stops before any base type that reports itself as a value type.
				if (i != null && i.IsValueType)
				{
					break;
				}
			}

			return typeInfos;
		}
	}
}
