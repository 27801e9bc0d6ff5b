/*
 * Fills a slider's node icon set from a JSON object. It passes each of the four circle and
 * rectangle sprites, normal and disabled, to AssetSpriteMap to be filled in place. There is no
 * base call and no deserialization hook.
 */
using UnityEngine;
using Autofac;
using MeldeLor.UI;

namespace JsonMap
{
	[Register(typeof(IMap),typeof(SliderControl.SliderNodeIconAsset))]
	public class SliderNodeIconAssetMap :IMap {
		public const string CircleNormal = "CircleNormal";
		public const string CircleDisable = "CircleDisable";
		public const string RectangleNormal = "RectangleNormal";
		public const string RectangleDisable = "RectangleDisable";
		public virtual object PopulateObject (object obj, SimpleJSON.JSONNode jsonNode)
		{
			// Without a base call, a non-object node or null target returns immediately with
			// nothing changed.
			if(jsonNode.Tag!=SimpleJSON.JSONNodeType.Object||obj==null)
				return obj;
			var sliderNodeIconAsset = obj as SliderControl.SliderNodeIconAsset;
			var jsonObj = jsonNode as SimpleJSON.JSONObject;
			// Each sprite entry is filled only if its key is present, so a node can update one
			// shape or state alone.
			if(jsonObj.HasKey(CircleNormal))new AssetSpriteMap().PopulateObject(sliderNodeIconAsset.CircleNormal,jsonObj[CircleNormal]);
			if(jsonObj.HasKey(CircleDisable))new AssetSpriteMap().PopulateObject(sliderNodeIconAsset.CircleDisable,jsonObj[CircleDisable]);
			if(jsonObj.HasKey(RectangleNormal))new AssetSpriteMap().PopulateObject(sliderNodeIconAsset.RectangleNormal,jsonObj[RectangleNormal]);
			if(jsonObj.HasKey(RectangleDisable))new AssetSpriteMap().PopulateObject(sliderNodeIconAsset.RectangleDisable,jsonObj[RectangleDisable]);
			return obj;
		}
	}
}
