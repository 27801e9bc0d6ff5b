/*
 * Class attribute that links the class it marks to the type passed to its constructor.
 */
namespace Inspector.UI
{
	using System;
	using Common;

	[AttributeUsage(AttributeTargets.Class)]
	public class CustomEditorAttribute : AssociatedAttribute
	{
		public CustomEditorAttribute(Type connectType) : base(connectType)
		{
		}
	}
}
