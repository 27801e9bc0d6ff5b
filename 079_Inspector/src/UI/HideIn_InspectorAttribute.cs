/*
 * Marker attribute for fields, properties or classes; it carries no data.
 */
namespace Inspector.UI
{
	using System;

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
	public sealed class HideIn_InspectorAttribute : Attribute { }
}
