/*
 * Fills a spin control from a JSON object. Base control fields go first, then the image and text
 * sub-elements are filled in place and the spin style is parsed. OnDeserialized runs last unless
 * Is3dpControl is true.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;
using MeldeLor.UI.Spin;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SpinControl.SpinControl))]
	public class SpinControlMap :ControlMap {
		public const string Image = "Image";
		public const string Text = "Text";
		public const string SpinStyle = "SpinStyle";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var spinControl = obj as SpinControl.SpinControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			// The image uses ImageControlMap, a control-level map, while the text uses
			// UnityTextMap; both change the existing sub-objects.
			if(jsonObj.HasKey(Image))new ImageControlMap().PopulateObject(spinControl.Image,jsonObj[Image]);
			if(jsonObj.HasKey(Text))new UnityTextMap().PopulateObject(spinControl.Text,jsonObj[Text]);
			// Enum.Parse throws ArgumentException if the text is not a defined SpinStyle name.
			if(jsonObj.HasKey(SpinStyle))spinControl.SpinStyle = (MeldeLor.UI.Spin.SpinStyle)System.Enum.Parse(typeof(MeldeLor.UI.Spin.SpinStyle),jsonObj[SpinStyle].Value);
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
