/*
 * Creates a WColor widget bound to an inspector property and stores the given callback as its
 * OnColorSelect handler; the overload with layout options applies them to the widget's layout once
 * the widget and callback are set.
 */
namespace Inspector.UI
{
	using System;
	using Layout;

	class ColorField : FieldBase
	{
		public ColorField(IInspectorContext context) : base(context)
		{
		}

		public void Create(IInspectorProperty property, Action<IInspectorProperty> onColorSelect, params LayoutOption[] options)
		{
			var widget = CreateColor(property, onColorSelect);
			LayoutUtility.ApplyOptions(widget.Layout, options);
		}

		public void Create(IInspectorProperty property, Action<IInspectorProperty> onColorSelect)
		{
			CreateColor(property, onColorSelect);
		}

		private WColor CreateColor(IInspectorProperty property, Action<IInspectorProperty> onColorSelect)
		{
			var uicolor = CreateField<WColor>(property);
			uicolor.OnColorSelect = onColorSelect;
			return uicolor;
		}
	}
}
