/*
 * Fills a simple button from a JSON object. Base control fields go first, then its background
 * image and selectable behaviour are filled in place by their own maps. OnDeserialized runs last
 * unless Is3dpControl is true.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SimpleButton.SimpleButton))]
	public class SimpleButtonMap :ControlMap {
		public const string Background = "Background";
		public const string ControlSelectable = "ControlSelectable";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var simpleButton = obj as SimpleButton.SimpleButton;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(Background))new UnityImageMap().PopulateObject(simpleButton.Background,jsonObj[Background]);
			// ControlSelectableMap changes the existing sub-object; nothing is assigned back.
			if(jsonObj.HasKey(ControlSelectable))new ControlSelectableMap().PopulateObject(simpleButton.ControlSelectable,jsonObj[ControlSelectable]);
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
