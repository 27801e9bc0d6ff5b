/*
 * Fills a select-list icon asset holder from a JSON object. It passes the radio and checkbox
 * entries to AssetSpriteMap, which fills the existing sprite assets in place. It uses no base map
 * and runs no deserialization hook.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;
using static MeldeLor.UI.SelectList;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SelectListControl.SelectListIconAsset))]
	public class SelectListIconAssetMap :IMap {
		public const string AssetRadio = "AssetRadio";
		public const string AssetCheckbox = "AssetCheckbox";
		public virtual object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			// Unlike the control maps, there is no base call here, so a non-object node or a null
			// target does nothing at all.
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var selectListIconAsset = obj as SelectListControl.SelectListIconAsset;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			if(jsonObj.HasKey(AssetRadio))new AssetSpriteMap().PopulateObject(selectListIconAsset.AssetRadio,jsonObj[AssetRadio]);
			if(jsonObj.HasKey(AssetCheckbox))new AssetSpriteMap().PopulateObject(selectListIconAsset.AssetCheckbox,jsonObj[AssetCheckbox]);
			return obj;
		}
	}
}
