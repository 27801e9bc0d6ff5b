/*
 * Wraps a CustomToggle in a Control: OnAwake caches the sibling toggle, the child named Image and
 * the CustomToggle, and Style and LayoutStyle read and write the CustomToggle directly.
 */
using Common._3dpControl;
using Common.LifeCycles;
using ImageControl;
using MeldeLor.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityToggle;

namespace CustomToggleControl
{
	public class CustomToggleControl : Control
	{
		// The parts 053's factory mounts and 080's map fills: the toggle (056) on this object, the "Image" child (078)
		// and the grey checkmark (143).
		public UnityToggle.UnityToggle UnityToggle;
		public ImageControl.ImageControl Image;
		public UnityImage.UnityImage ImageCheckmarkGray;
		private CustomToggle _toggle;

		/// <summary>
		/// Forwards to _toggle, so using it before OnAwake runs throws.
		/// </summary>
		public CustomToggle.Style Style
		{
			get
			{
				return _toggle.CurrentStyleType;
			}
			set
			{
				_toggle.CurrentStyleType = value;
			}
		}

		public CustomToggle.LayoutStyle LayoutStyle
		{
			get
			{
				return _toggle.CurrentLayoutStyle;
			}
			set
			{
				_toggle.CurrentLayoutStyle = value;
			}
		}

		/// <summary>
		/// Kept out of JSON; the toggle's settings are reached through Style and LayoutStyle.
		/// </summary>
		[JsonIgnore]
		public CustomToggle Toggle => _toggle;

		protected override void OnAwake()
		{
			base.OnAwake();
			UnityToggle = GetComponent<UnityToggle.UnityToggle>();
			Image = transform.Find("Image").GetComponent<ImageControl.ImageControl>();
			// ImageCheckmarkGray is not filled here.
			_toggle = transform.GetComponent<CustomToggle>();
		}
	}
}
