/*
 * Static wrappers that hand terrain textures and decoration templates to the texture manager and
 * decoration template manager by asset guid. Texture parameters are first unpacked into tiling and
 * offset vectors and a colour. The decoration calls pass the guid and callback straight through.
 * The distant-view call adapts a no-argument callback to the manager's GameObject callback.
 * Results reach the caller only through these callbacks.
 */
using LitJson;
using UnityEngine;
using VoxelTerrainCore.UI.Panels;
using VoxelTerrainCore.Util;
using System;
using VoxelTerrainCore;
using VoxelTerrainCore.UI;
using VoxelTerrainCore.AutoCreateTerrain;
using TerrainCommon;
using VoxelTerrainCore.LogicBlock;
using VoxTerrainLogic;

namespace TerrainEditPlugin
{
    public class DownloadHelper 
    {
        #region 自动生成地形

        // 添加贴图
        public static void AddTexture(TextureParams textureParams, Action<uint> callback)
        {
            var textureJsonAssetId = textureParams.TextureJsonGuid;
            var tilling = new Vector2(textureParams.tillingX, textureParams.tillingY);
            var offset = new Vector2(textureParams.offsetX, textureParams.offsetY);
            var rotation = textureParams.rotation;
            // Only the RGB components are read, so alpha takes the Color constructor default of 1.
            var color = new Color(textureParams.colorR, textureParams.colorG, textureParams.colorB);
            TextureManager.Instance.AddRepeatTextureByJsonGuidOrReleative(textureJsonAssetId,
                tilling, offset, rotation, color, callback);
        }

        // 添加GPU装饰物
        public static void AddGPUDec(string jsonGuid, Action<GameObject, string> callback)
        {
            // GPU decorations go through the same template registration call as ordinary
            // decorations.
            DecorationTemplateMgr.GetInstance().AddTemplateByJsonResourceId(jsonGuid, callback);
        }
        // 添加装饰物
        public static void AddDecoration(DecorationParams decorationParams, Action<GameObject, string> callback)
        {
            // Only the JsonGuid of the parameters is used.
            AddDecoration(decorationParams.JsonGuid, callback);
        }
        // 添加装饰物
        public static void AddDecoration(string decorationJsonGuid, Action<GameObject, string> callback)
        {
            DecorationTemplateMgr.GetInstance().AddTemplateByJsonResourceId(decorationJsonGuid, callback);
        }
        // 添加远景装饰物
        public static void AddDistantView(string distanceViewGuid, Action callback)
        {
            // The loaded GameObject is discarded, so the caller only learns that loading finished.
            DecorationTemplateMgr.GetInstance().AddTemplateByResourceIdWithoutBindJsonResourceId(distanceViewGuid, delegate(GameObject gameObject)
            {
                callback();
            });
        }
        #endregion
    }
}
