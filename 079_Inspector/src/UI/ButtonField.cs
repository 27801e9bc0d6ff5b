/*
 * Creates a Button widget from text, sprite and a click handler; the overload with layout options
 * applies them to the button's layout after it is built.
 */
namespace Inspector.UI
{
	using System;
	using Layout;
	using UnityEngine;

	class ButtonField : FieldBase
	{
		public ButtonField(IInspectorContext context) : base(context)
		{
		}

		public void Create(string text, Sprite texture, Action onClick, params LayoutOption[] options)
		{
			var button = CreateButton(text, texture, onClick);
			LayoutUtility.ApplyOptions(button.Layout, options);
		}

		public void Create(string text, Sprite texture, Action onClick)
		{
			CreateButton(text, texture, onClick);
		}

		private Button CreateButton(string text, Sprite texture, Action onClick)
		{
			// The button is bound to no inspector property; its content comes only from the three
			// arguments.
			var uiButton = CreateField<Button>(null);
			uiButton.Text = text;
			uiButton.Sprite = texture;
			uiButton.OnClick = onClick;
			return uiButton;
		}
	}
}
