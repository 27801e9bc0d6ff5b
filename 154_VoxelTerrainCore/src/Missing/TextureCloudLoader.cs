using LitJson;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// MaterialMgr's add-texture step (m_funcAddTexture), which TextureManager.Init sets: a texture named by a json
    /// resource id is that json's texture resource ({"TerraTexture":{"data":{"name":...,"uid":TEXTURE_ID}}}, the form
    /// of a decoration's TerraDecoration), fetched from the cloud; the callback gets the texture id, or an error and
    /// the invalid id when the json or its texture does not load. A local relative path is taken as it is.
    /// </summary>
    internal static class TextureCloudLoader
    {
        internal static void AddTexture(uint textureId, string name, string jsonGuid, Vector2 tilling, Vector2 offset, float rotation, MaterialMgr.AddTextureCallback callback)
        {
            if (!StringUtils.IsGuid(jsonGuid))
            {
                callback?.Invoke(null, textureId);
                return;
            }
            var downLoad = AssetBundleLoader.Instance.GetDownLoadResource();
            downLoad.LoadJsonDataByJsonGuid(jsonGuid, json =>
            {
                string resourceId = json != null && json.ContainsKey("TerraTexture") && json["TerraTexture"].ContainsKey("data")
                    && json["TerraTexture"]["data"].ContainsKey("uid") ? json["TerraTexture"]["data"]["uid"].AsString : null;
                if (string.IsNullOrEmpty(resourceId))
                {
                    callback?.Invoke("no texture json " + jsonGuid, 0);
                    return;
                }
                downLoad.LoadTextureFromNDR(resourceId, texture =>
                    callback?.Invoke(texture == null ? "texture " + resourceId + " of " + jsonGuid + " not loaded" : null, texture == null ? 0 : textureId));
            });
        }
    }
}
