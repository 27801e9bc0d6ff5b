namespace Inspector.UI
{
	/// <summary>
	/// Drawer for bool values, shown as a bool field labelled with DefaultLabel.
	/// </summary>
	[PropertyDrawer(typeof(bool))]
	class BoolProperty : Property
	{
		protected override void OnInspectorGUI()
		{
			base.OnInspectorGUI();
			InspectorLayout.BoolField(InspectorProperty, DefaultLabel);
		}
	}
}
