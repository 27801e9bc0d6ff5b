/*
 * Fills an existing AssetSpriteBlock from a JSON object, passing each sprite key that is present
 * to a new AssetSpriteMap, which updates the matching nested sprite in place.
 */
using Common.UGUIExpand;
using SimpleJSON;
using System;
using Autofac;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;

namespace JsonMap
{
	[RegisterAttribute(typeof(IMap), typeof(AssetSpriteBlock))]
	public class AssetSpriteBlockMap : IMap
	{
		#region Property

		public const string AssetHighlightSprite = "AssetHighlightSprite";
		public const string AssetPressedSprite = "AssetPressedSprite";
		public const string AssetDisableSprite = "AssetDisableSprite";

		#endregion

		#region IMap

		public virtual object PopulateObject(object obj, JSONNode jsonNode)
		{
			// A node that is not a JSON object, or a null target, returns the target unchanged.
			if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
			AssetSpriteBlock assetSprite = obj as AssetSpriteBlock;
			JSONObject jO = (JSONObject)jsonNode;
			// The nested map's return value is dropped, so each sprite must already exist on the
			// block; a key that is absent leaves its sprite as it was.
			if (jO.HasKey(AssetHighlightSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetHighlightSprite, jO[AssetHighlightSprite]);
			if (jO.HasKey(AssetPressedSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetPressedSprite, jO[AssetPressedSprite]);
			if (jO.HasKey(AssetDisableSprite)) new AssetSpriteMap().PopulateObject(assetSprite.AssetDisableSprite, jO[AssetDisableSprite]);
			return obj;
		}

		#endregion
	}
}
