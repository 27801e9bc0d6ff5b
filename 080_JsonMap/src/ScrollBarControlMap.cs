/*
 * Fills an existing scroll bar from a JSON object after the base control fields. The selectable
 * behaviour, the up and down buttons and the four images are separate sub-elements; each is filled
 * in place by its own map, so those objects must already exist. The style, direction, button-image
 * flag and the slider size, steps and increment are plain values. Absent keys keep current values.
 * The OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(ScrollBarControl.ScrollBarControl))]
	public class ScrollBarControlMap :ControlMap {
		public const string ControlSelectable = "ControlSelectable";
		public const string StyleType = "StyleType";
		public const string UpButtonControl = "UpButtonControl";
		public const string DownButtonControl = "DownButtonControl";
		public const string HandleImageControl = "HandleImageControl";
		public const string BgImageControl = "BgImageControl";
		public const string LeftImageControl = "LeftImageControl";
		public const string RightImageControl = "RightImageControl";
		public const string EnableButtonImage = "EnableButtonImage";
		public const string ScrollbarDirection = "ScrollbarDirection";
		public const string SliderSize = "SliderSize";
		public const string SliderSteps = "SliderSteps";
		public const string SliderIncrement = "SliderIncrement";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var scrollBarControl = obj as ScrollBarControl.ScrollBarControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			// ControlSelectableMap changes the existing selectable sub-object; nothing is assigned
			// back.
			if(jsonObj.HasKey(ScrollBarControlMap.ControlSelectable))new ControlSelectableMap().PopulateObject(scrollBarControl.ControlSelectable,jsonObj[ScrollBarControlMap.ControlSelectable]);
			// Enum.Parse throws ArgumentException if the text is not a defined ScrollbarStyleType
			// name; it is also case-sensitive.
			if(jsonObj.HasKey(StyleType))scrollBarControl.StyleType = (MeldeLor.UI.ScrollbarStyleType)System.Enum.Parse(typeof(MeldeLor.UI.ScrollbarStyleType),jsonObj[StyleType].Value);
			// Up and down buttons each get a fresh UnityButtonMap, and each reads only its own
			// JSON sub-node.
			if(jsonObj.HasKey(UpButtonControl))new UnityButtonMap().PopulateObject(scrollBarControl.UpButtonControl,jsonObj[UpButtonControl]);
			if(jsonObj.HasKey(DownButtonControl))new UnityButtonMap().PopulateObject(scrollBarControl.DownButtonControl,jsonObj[DownButtonControl]);
			// The handle, background, left and right images all use UnityImageMap on objects
			// already held by the control.
			if(jsonObj.HasKey(HandleImageControl))new UnityImageMap().PopulateObject(scrollBarControl.HandleImageControl,jsonObj[HandleImageControl]);
			if(jsonObj.HasKey(BgImageControl))new UnityImageMap().PopulateObject(scrollBarControl.BgImageControl,jsonObj[BgImageControl]);
			if(jsonObj.HasKey(LeftImageControl))new UnityImageMap().PopulateObject(scrollBarControl.LeftImageControl,jsonObj[LeftImageControl]);
			if(jsonObj.HasKey(RightImageControl))new UnityImageMap().PopulateObject(scrollBarControl.RightImageControl,jsonObj[RightImageControl]);
			if(jsonObj.HasKey(EnableButtonImage))scrollBarControl.EnableButtonImage = jsonObj[EnableButtonImage].AsBool;
			if(jsonObj.HasKey(ScrollbarDirection))scrollBarControl.ScrollbarDirection = (MeldeLor.UI.ScrollbarDirection)System.Enum.Parse(typeof(MeldeLor.UI.ScrollbarDirection),jsonObj[ScrollbarDirection].Value);
			if(jsonObj.HasKey(SliderSize))scrollBarControl.SliderSize = jsonObj[SliderSize].AsFloat;
			// SliderSteps is read with AsInt, while SliderSize and SliderIncrement are read as
			// floats.
			if(jsonObj.HasKey(SliderSteps))scrollBarControl.SliderSteps = jsonObj[SliderSteps].AsInt;
			if(jsonObj.HasKey(SliderIncrement))scrollBarControl.SliderIncrement = jsonObj[SliderIncrement].AsFloat;
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			// The same obj is returned, so callers can chain or ignore the result.
			return obj;
		}
	}
}
