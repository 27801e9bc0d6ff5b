/*
 * Creates a UBool widget bound to an inspector property through the shared FieldBase factory; the
 * overload with options applies them to the widget's layout afterwards.
 */
namespace Inspector.UI
{
	using Layout;

	class BoolField : FieldBase
	{
		public BoolField(IInspectorContext context) : base(context)
		{
		}

		public void Create(IInspectorProperty property, params LayoutOption[] options)
		{
			var uibool = CreateBool(property);
			LayoutUtility.ApplyOptions(uibool.Layout, options);
		}

		public void Create(IInspectorProperty property)
		{
			CreateBool(property);
		}

		private UBool CreateBool(IInspectorProperty property)
		{
			return CreateField<UBool>(property);
		}
	}
}
