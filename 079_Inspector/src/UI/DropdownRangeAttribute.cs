/*
 * Marks a field or property with a list of float choices, stored exactly as passed.
 */
namespace Inspector.UI
{
	using System;

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class DropdownRangeAttribute : Attribute
	{
		public float[] Items { get; }

		public DropdownRangeAttribute(params float[] items)
		{
			Items = items;
		}
	}
}
