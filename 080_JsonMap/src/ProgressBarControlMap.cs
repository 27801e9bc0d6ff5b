/*
 * Fills an existing progress bar from a JSON object. Base control fields go first. Then the slider
 * and text sub-elements are filled in place by their own maps, and the style, direction and range
 * values are set. Absent keys leave current values untouched. The OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(ProgressBarControl.ProgressBarControl))]
	public class ProgressBarControlMap : ControlMap {
		public const string UnitySlider = "UnitySlider";
		public const string Text = "Text";
		public const string StyleMode = "StyleMode";
		public const string Direction = "Direction";
		public const string MaxValue = "MaxValue";
		public const string MinValue = "MinValue";
		public const string Value = "Value";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var progressBarControl = obj as ProgressBarControl.ProgressBarControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(ProgressBarControlMap.UnitySlider))new UnitySliderMap().PopulateObject(progressBarControl.UnitySlider,jsonObj[ProgressBarControlMap.UnitySlider]);
			if(jsonObj.HasKey(Text))new UnityTextMap().PopulateObject(progressBarControl.Text,jsonObj[Text]);
			// Both enum keys go through Enum.Parse, so they must hold a defined member name with
			// matching case, or parsing throws.
			if(jsonObj.HasKey(StyleMode))progressBarControl.StyleMode = (MeldeLor.UI.StyleMode)System.Enum.Parse(typeof(MeldeLor.UI.StyleMode),jsonObj[StyleMode].Value);
			if(jsonObj.HasKey(Direction))progressBarControl.Direction = (MeldeLor.UI.Direction)System.Enum.Parse(typeof(MeldeLor.UI.Direction),jsonObj[Direction].Value);
			// MaxValue and MinValue are written before Value, so by the time Value is assigned,
			// both bounds from this node are already in place; keep that order when adding keys.
			if(jsonObj.HasKey(MaxValue))progressBarControl.MaxValue = jsonObj[MaxValue].AsFloat;
			if(jsonObj.HasKey(MinValue))progressBarControl.MinValue = jsonObj[MinValue].AsFloat;
			if(jsonObj.HasKey(Value))progressBarControl.Value = jsonObj[Value].AsFloat;
			var p = obj as Common._3dpControl.Control;
			// Skipped when Is3dpControl is true.
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
