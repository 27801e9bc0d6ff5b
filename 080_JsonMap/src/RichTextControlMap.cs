/*
 * Fills an existing rich-text control from a JSON object after the base control fields. Each
 * present key sets one display property: text and font name as strings, colour through ColorMap,
 * size as an int, and several Unity text-layout enums plus spacing and the URL flag. Absent keys
 * keep current values. The OnDeserialized hook runs once all keys are applied.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;
using RichText.Core;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(RichTextControl.RichTextControl))]
	public class RichTextControlMap :ControlMap {
		/// <summary>
		/// These key strings mix lowercase and capitalised forms to match the members they set, so
		/// the JSON must use exactly these spellings.
		/// </summary>
		public const string text = "text";
		public const string font = "font";
		public const string color = "color";
		public const string size = "size";
		public const string TpcMode = "TpcMode";
		public const string alignment = "alignment";
		public const string HorizontalOverflow = "HorizontalOverflow";
		public const string VerticalOverflow = "VerticalOverflow";
		public const string fontStyle = "fontStyle";
		public const string CharSpacing = "CharSpacing";
		public const string lineSpacing = "lineSpacing";
		public const string UrlTrigger = "UrlTrigger";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var richTextControl = obj as RichTextControl.RichTextControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(text))richTextControl.text = jsonObj[text].Value;
			if(jsonObj.HasKey(font))richTextControl.font = jsonObj[font].Value;
			// ColorMap gets no target and builds the value from the node; its result is unboxed to
			// Color, so it must return a Color or the cast throws.
			if(jsonObj.HasKey(color))richTextControl.color = (UnityEngine.Color)new ColorMap().PopulateObject(null,jsonObj[color]);
			if(jsonObj.HasKey(size))richTextControl.size = jsonObj[size].AsInt;
			if(jsonObj.HasKey(TpcMode))richTextControl.TpcMode = (RichText.Core.TpcMode)System.Enum.Parse(typeof(RichText.Core.TpcMode),jsonObj[TpcMode].Value);
			// alignment, the two overflow modes and fontStyle use Unity's own enums, so the JSON
			// value must be one of their member names, spelled with the same case.
			if(jsonObj.HasKey(alignment))richTextControl.alignment = (UnityEngine.TextAnchor)System.Enum.Parse(typeof(UnityEngine.TextAnchor),jsonObj[alignment].Value);
			if(jsonObj.HasKey(HorizontalOverflow))richTextControl.HorizontalOverflow = (UnityEngine.HorizontalWrapMode)System.Enum.Parse(typeof(UnityEngine.HorizontalWrapMode),jsonObj[HorizontalOverflow].Value);
			if(jsonObj.HasKey(VerticalOverflow))richTextControl.VerticalOverflow = (UnityEngine.VerticalWrapMode)System.Enum.Parse(typeof(UnityEngine.VerticalWrapMode),jsonObj[VerticalOverflow].Value);
			if(jsonObj.HasKey(fontStyle))richTextControl.fontStyle = (UnityEngine.FontStyle)System.Enum.Parse(typeof(UnityEngine.FontStyle),jsonObj[fontStyle].Value);
			// Both spacing values are read as floats, while size above is read as an int.
			if(jsonObj.HasKey(CharSpacing))richTextControl.CharSpacing = jsonObj[CharSpacing].AsFloat;
			if(jsonObj.HasKey(lineSpacing))richTextControl.lineSpacing = jsonObj[lineSpacing].AsFloat;
			if(jsonObj.HasKey(UrlTrigger))richTextControl.UrlTrigger = jsonObj[UrlTrigger].AsBool;
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
