/*
 * Marks a field or property with float bounds; the constructor takes the minimum first, then the
 * maximum.
 */
namespace Inspector.UI
{
	using System;

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float max;
		public readonly float min;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
