/*
 * Bool widget whose drawer is UIBool; it starts with a fresh layout entry.
 */
namespace Inspector.UI
{
	using Layout;

	[WidgetDrawer(typeof(UIBool))]
	class UBool : Widget
	{
		public UBool()
		{
			Layout = new LayoutEntry();
		}
	}
}
