using System;
using System.IO;
using GarreLor;
using MultiLoader.Data;
using UnityEngine;

namespace MultiLoader.Data
{
    /// <summary>What a texture load hands back: the texture at its level, or the error.</summary>
    public class TextureLoaderData
    {
        public string resourceId;
        public LODValue lod;
        public Texture2D loadObject;
        public bool bError;
        public string errorMsg;
    }

    /// <summary>A model load's end: the loader's data (its object, or errorMsg).</summary>
    public delegate void LoadComplete(ResLoaderData resLoaderData);

    /// <summary>A model's textures brought to a level: bError and errorMsg when that failed.</summary>
    public class TextureUpdateResult
    {
        public string resourceId;
        public LODValue lod;
        public bool bError;
        public string errorMsg;
    }

    public delegate void TextureUpdateComplete(TextureUpdateResult result);
}

namespace MultisimLoad
{
    /// <summary>
    /// Loads a resource at a level of detail through 151's ResFactory (the file of that level, else
    /// the resource's source file) and turns it into the asset asked for.
    /// </summary>
    public static class MultisimLoader
    {
        /// <summary>
        /// Fetches the image resource at lod and calls done with the texture read from it (or
        /// bError and errorMsg), on the frame loop.
        /// </summary>
        public static void MultiTextureLoad(string resourceId, LODValue lod, Action<float> progress, Action<TextureLoaderData> done)
        {
            ResFactory.Instance.GetAssetFileWithLod(resourceId, lod, data =>
            {
                var result = new TextureLoaderData { resourceId = resourceId, lod = lod };
                if (data == null || !string.IsNullOrEmpty(data.Error) || !File.Exists(data.LocalPath))
                {
                    result.bError = true;
                    result.errorMsg = data == null ? "no answer for " + resourceId : (data.Error ?? "no file for " + resourceId);
                }
                else
                {
                    var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(data.LocalPath) };
                    if (texture.LoadImage(File.ReadAllBytes(data.LocalPath))) result.loadObject = texture;
                    else { result.bError = true; result.errorMsg = "not an image: " + data.LocalPath; }
                }
                done?.Invoke(result);
            }, p => progress?.Invoke((float)p.Invoke()));
        }

        /// <summary>
        /// Loads the model resource (a GameObject) at lod through 151's ResFactory and hands loaded its loader
        /// data; the model's textures come with it, so textureUpdated reports that level done.
        /// </summary>
        public static void MultiModelLoad(string resourceId, LODValue lod, Action<float> progress, LoadComplete loaded, TextureUpdateComplete textureUpdated)
        {
            ResFactory.Instance.LoadRes(LoaderResType.GameObject, resourceId, data =>
            {
                loaded?.Invoke(data);
                textureUpdated?.Invoke(new TextureUpdateResult { resourceId = resourceId, lod = lod, bError = !string.IsNullOrEmpty(data.errorMsg), errorMsg = data.errorMsg });
            }, p => progress?.Invoke((float)p.Invoke()));
        }
    }
}
