/*
 * Unity toggle view for a bool widget: the user's toggle changes are written into Value, and value
 * changes from the model are pushed back onto the toggle.
 */
namespace Inspector.UI
{
	using UnityEngine.Events;
	using UnityEngine.UI;

	class UIBool : UIWidget
	{
		private Toggle _toggle;

		protected override void OnStart()
		{
			base.OnStart();

			var toggle = Factory.CreateToggle();
			toggle.transform.SetParent(transform, false);
			_toggle = toggle.GetComponent<Toggle>();

			Register();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			DeRegister();
		}

		private void Register()
		{
			_toggle.onValueChanged.AddListener(OnToggle);
		}

		private void DeRegister()
		{
			_toggle.onValueChanged.RemoveListener(OnToggle);
		}

		private void OnToggle(bool b)
		{
			Value = b;
		}

		protected override void OnValueChanged(object value)
		{
			if ((bool) Value == _toggle.isOn) return;

			// The listener is removed while isOn is set so the toggle's change event does not call
			// OnToggle and write Value back.
			DeRegister();
			_toggle.isOn = (bool) value;
			Register();
		}
	}
}
