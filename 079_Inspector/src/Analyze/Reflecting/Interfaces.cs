/*
 * Defines reflection contracts. IMemberTypeInfo lets a field and a property be read, written and
 * queried for attributes the same way. ITypeInfo pairs a type with its members, and ITypeAnalysis
 * lists the TypeInfo of a type's inheritance chain.
 */
namespace Inspector.Analyze.Reflecting.TypeMember
{
	using System;
	using System.Reflection;

	/// <summary>A field or property the inspector reads and writes.</summary>
	public interface IMemberTypeInfo
	{
		Type Type { get; }
		MemberInfo Member { get; set; }
		string Name { get; }
		object GetValue(object obj);
		void SetValue(object obj, object value);
		Attribute GetCustomAttribute(Type attributeType);
	}
}

namespace Inspector.Analyze.Reflecting.TypeAnalysis
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	public interface ITypeInfo
	{
		Type Type { get; }
		List<MemberInfo> MemberInfos { get; set; }
	}

	interface ITypeAnalysis
	{
		List<TypeInfo> GetInheritanceChainTypeInfo(Type type);
	}
}
