/*
 * Pairs a type with its public instance fields and qualifying properties not named in its base
 * type, in metadata-token order; the list stays empty until Init runs.
 */
namespace Inspector.Analyze.Reflecting.TypeAnalysis
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	class TypeInfo : ITypeInfo
	{
		public Type Type { get; }

		public List<MemberInfo> MemberInfos { get; set; } = new List<MemberInfo>();

		public TypeInfo(Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			Type = type;
		}

		public void Init()
		{
			MemberInfos = ReflectionUtils.GetPublicMembersExplicit(Type);
		}
	}
}
