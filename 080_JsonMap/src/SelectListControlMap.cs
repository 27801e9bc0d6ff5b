/*
 * Fills an existing select list from a JSON object after the base control fields. It fills the
 * background and item template in place, sets the interactable flag, style, spacing and count, and
 * replaces the label list from a JSON array. Absent keys keep current values. The OnDeserialized
 * hook runs last.
 */
using System.Collections.Generic;
using UnityEngine;
using Autofac;
using MeldeLor.UI;
using static MeldeLor.UI.SelectList;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SelectListControl.SelectListControl))]
	public class SelectListControlMap :ControlMap {
		public const string Background = "Background";
		public const string TemplateControl = "TemplateControl";
		public const string Interactable = "Interactable";
		public const string CurrentStyle = "CurrentStyle";
		public const string Spacing = "Spacing";
		public const string Count = "Count";
		public const string Labels = "Labels";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var selectListControl = obj as SelectListControl.SelectListControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(Background))new UnityImageMap().PopulateObject(selectListControl.Background,jsonObj[Background]);
			// The template goes through SelectListItemTemplateControlMap, which fills its toggle
			// and icon assets.
			if(jsonObj.HasKey(TemplateControl))new SelectListItemTemplateControlMap().PopulateObject(selectListControl.TemplateControl,jsonObj[TemplateControl]);
			if(jsonObj.HasKey(Interactable))selectListControl.Interactable = jsonObj[Interactable].AsBool;
			if(jsonObj.HasKey(CurrentStyle))selectListControl.CurrentStyle = (MeldeLor.UI.SelectList.SelectListStyle)System.Enum.Parse(typeof(MeldeLor.UI.SelectList.SelectListStyle),jsonObj[CurrentStyle].Value);
			if(jsonObj.HasKey(Spacing))selectListControl.Spacing = jsonObj[Spacing].AsFloat;
			// Count is set by itself; nothing here matches it to the number of labels read below.
			if(jsonObj.HasKey(Count))selectListControl.Count = jsonObj[Count].AsInt;
			if(jsonObj.HasKey(Labels)) {
				// The explicit cast throws InvalidCastException if the Labels value is not a JSON
				// array.
				var items = (SimpleJSON.JSONArray)jsonObj[Labels];
				var labels=new string[items.Count];
				for(var i=0;i<items.Count;i++)
				{
					// Each element's string form is taken, so ["A","B"] becomes labels "A" and
					// "B"; an empty array gives an empty list.
					labels[i] = items[i].Value;
				}
				// The whole list is replaced rather than merged with earlier labels.
				selectListControl.Labels = new List<string>(labels);
			}
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
