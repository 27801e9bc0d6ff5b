/*
 * Class attribute naming the drawer type for a widget class, as UBool names UIBool.
 */
namespace Inspector.UI
{
	using System;

	[AttributeUsage(AttributeTargets.Class)]
	class WidgetDrawerAttribute : Attribute
	{
		public Type DrawerType { get; set; }

		public WidgetDrawerAttribute(Type drawerType)
		{
			DrawerType = drawerType;
		}
	}
}
