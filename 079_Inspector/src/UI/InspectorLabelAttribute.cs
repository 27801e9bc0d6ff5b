/*
 * Header attribute that also keeps its text as Label, so the header text and the label are the
 * same string.
 */
namespace Inspector.UI
{
	using System;
	using UnityEngine;

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class InspectorLabelAttribute : HeaderAttribute
	{
		public string Label { get; }

		public InspectorLabelAttribute(string label) : base(label)
		{
			Label = label;
		}
	}
}
