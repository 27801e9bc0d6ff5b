/*
 * Fills a slider's text template from a JSON object. It sets the text offset, font name, font
 * style, font size and colour. Offset and colour are built by their own maps from a null target.
 * There is no base call and no deserialization hook.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SliderControl.SliderTextTemplateControl))]
	public class SliderTextTemplateControlMap :IMap {
		public const string TextOffset = "TextOffset";
		public const string Font = "Font";
		public const string FontStyle = "FontStyle";
		public const string FontSize = "FontSize";
		public const string TextColor = "TextColor";
		public virtual object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var sliderTextTemplateControl = obj as SliderControl.SliderTextTemplateControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			// Vector2Map builds a new value from the node; the boxed result is unboxed to Vector2,
			// so it must return a Vector2 or the cast throws.
			if(jsonObj.HasKey(TextOffset))sliderTextTemplateControl.TextOffset = (UnityEngine.Vector2)new Vector2Map().PopulateObject(null,jsonObj[TextOffset]);
			if(jsonObj.HasKey(Font))sliderTextTemplateControl.Font = jsonObj[Font].Value;
			// Enum.Parse needs an exact UnityEngine.FontStyle member name, matching case, or it
			// throws ArgumentException.
			if(jsonObj.HasKey(FontStyle))sliderTextTemplateControl.FontStyle = (UnityEngine.FontStyle)System.Enum.Parse(typeof(UnityEngine.FontStyle),jsonObj[FontStyle].Value);
			if(jsonObj.HasKey(FontSize))sliderTextTemplateControl.FontSize = jsonObj[FontSize].AsInt;
			// Like the offset, the colour comes back boxed from ColorMap and is unboxed to Color.
			if(jsonObj.HasKey(TextColor))sliderTextTemplateControl.TextColor = (UnityEngine.Color)new ColorMap().PopulateObject(null,jsonObj[TextColor]);
			return obj;
		}
	}
}
