/*
 * Fills a select-list item template from a JSON object. Base control fields go first, then the
 * toggle and icon assets are filled in place by their own maps. The OnDeserialized hook runs last.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;
using static MeldeLor.UI.SelectList;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SelectListControl.SelectListItemTemplateControl))]
	public class SelectListItemTemplateControlMap :ControlMap {
		public const string Toggle = "Toggle";
		public const string ItemIconAsset = "ItemIconAsset";
		public override object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			base.PopulateObject (obj, jsonNode);
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var selectListItemTemplateControl = obj as SelectListControl.SelectListItemTemplateControl;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(Toggle))new UnityToggleMap().PopulateObject(selectListItemTemplateControl.Toggle,jsonObj[Toggle]);
			// SelectListIconAssetMap fills the radio and checkbox sprites of the existing icon
			// asset.
			if(jsonObj.HasKey(ItemIconAsset))new SelectListIconAssetMap().PopulateObject(selectListItemTemplateControl.ItemIconAsset,jsonObj[ItemIconAsset]);
			var p = obj as Common._3dpControl.Control;
			if(p!=null&&!p.Is3dpControl)p.OnDeserialized();
			return obj;
		}
	}
}
