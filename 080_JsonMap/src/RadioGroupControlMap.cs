/*
 * Fills a radio group from a JSON object. The container map's fields are applied first, then the
 * switch-off flag, then the active radio. The group's OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(RadioGroupControl.RadioGroupControl))]
	public class RadioGroupControlMap :ContainerControlMap {
		public const string AllowSwitchOff = "AllowSwitchOff";
		public const string ActiveRadio = "ActiveRadio";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var radioGroupControl = obj as RadioGroupControl.RadioGroupControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(AllowSwitchOff))radioGroupControl.AllowSwitchOff = jsonObj[AllowSwitchOff].AsBool;
			// ActiveRadio goes through the full RadioControlMap, so the radio's own OnDeserialized
			// step can run before the group's step below.
			if(jsonObj.HasKey(ActiveRadio))new RadioControlMap().PopulateObject(radioGroupControl.ActiveRadio,jsonObj[ActiveRadio]);
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
