/*
 * Fills an existing AssetSpriteFourBlock from a JSON object. Each of the four sprite keys that is
 * present, the normal state included, goes to a new AssetSpriteMap, which updates the matching
 * nested sprite in place.
 */
using Common.UGUIExpand;
using SimpleJSON;
using System;
using Autofac;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;

namespace JsonMap
{
	[RegisterAttribute(typeof(IMap), typeof(AssetSpriteFourBlock))]
	public class AssetSpriteFourBlockMap : IMap
	{
		#region Property

        public const string AssetNormalSprite = "AssetNormalSprite";
		public const string AssetHighlightSprite = "AssetHighlightSprite";
		public const string AssetPressedSprite = "AssetPressedSprite";
		public const string AssetDisableSprite = "AssetDisableSprite";

		#endregion

		#region IMap

		public virtual object PopulateObject(object obj, JSONNode jsonNode)
		{
			// A node that is not a JSON object, or a null target, returns the target with nothing
			// changed.
			if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
			AssetSpriteFourBlock assetSprite = obj as AssetSpriteFourBlock;
			JSONObject jO = (JSONObject)jsonNode;
			// The nested map's result is discarded, so all four sprites must already exist; a
			// missing key keeps that sprite's current data.
			if (jO.HasKey(AssetNormalSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetNormalSprite, jO[AssetNormalSprite]);
			if (jO.HasKey(AssetHighlightSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetHighlightSprite, jO[AssetHighlightSprite]);
			if (jO.HasKey(AssetPressedSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetPressedSprite, jO[AssetPressedSprite]);
			if (jO.HasKey(AssetDisableSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetDisableSprite, jO[AssetDisableSprite]);
			return obj;
		}
		
		#endregion
	}
}
