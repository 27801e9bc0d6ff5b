namespace Inspector.Common
{
	using System;

	/// <summary>Types the inspector does not look into.</summary>
	public interface ITypeFilter
	{
		bool Filter(Type type);
	}
}
