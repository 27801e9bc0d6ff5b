/*
 * Writes a JPEG preview of a texture, sized w by h, to dest. The source is either an encoded image
 * file or an asset bundle, and for a bundle its first Texture2D is used. A bundle with no textures
 * throws.
 */
using System;
using System.IO;
using UnityEngine;

namespace AnimalEditor.Common
{
    public class PreviewMaker : IPreviewMaker
    {
        public void Make(TextureType textureType, string source, int w, int h, string dest)
        {
            if (textureType != TextureType.Assetbundle)
            {
                // LoadImage replaces the 1x1 placeholder size with the decoded image's own
                // dimensions before the resize.
                var t = new Texture2D(1, 1);
                ImageConversion.LoadImage(t, File.ReadAllBytes(source));
                var resized = t.ResizeBilinear(w, h);
                File.WriteAllBytes(dest, resized.EncodeToJPG());
                UnityEngine.Object.DestroyImmediate(resized);
                UnityEngine.Object.DestroyImmediate(t);
                return;
            }

            var bundle = AssetBundle.LoadFromFile(source);
            var texs = bundle.LoadAllAssets<Texture2D>();
            if (texs.Length > 0)
            {
                // The bundle texture is scaled by blitting it into a temporary w by h render
                // target and reading the pixels back into a new texture.
                var rt = RenderTexture.GetTemporary(w, h);
                Graphics.Blit(texs[0], rt);
                RenderTexture.active = rt;
                var newT = new Texture2D(w, h);
                newT.ReadPixels(new Rect(0, 0, w, h), 0, 0);
                newT.Apply();
                // The active target is cleared before the temporary is released, so no released
                // texture stays bound for later ReadPixels calls.
                RenderTexture.active = null;
                RenderTexture.ReleaseTemporary(rt);
                File.WriteAllBytes(dest, newT.EncodeToJPG());
                UnityEngine.Object.DestroyImmediate(newT);
                // Unload(true) also destroys the assets loaded from the bundle, including the
                // source texture.
                bundle.Unload(true);
            }
            else
            {
                throw new Exception("加载AssetBundle贴图失败, 无法生成预览图! ");
            }
        }
    }
}
