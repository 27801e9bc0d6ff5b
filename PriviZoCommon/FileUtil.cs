using System.IO;
using UnityEngine;

namespace PriviZo.Common
{
    /// <summary>Keeps a video frame in a file and reads it back (the player's frame grab).</summary>
    public static class FileUtil
    {
        /// <summary>
        /// Writes the texture as PNG (flipped upside down when asked) to folder/guid/fileName; the file's path, or null
        /// when the texture is not a Texture2D.
        /// </summary>
        public static string SaveTextureToFolder(Texture tex, string folder, string guid, string fileName, bool flipVertical)
        {
            var tex2D = tex as Texture2D;
            if (tex2D == null)
            {
                return null;
            }
            if (flipVertical)
            {
                tex2D = Flip(tex2D);
            }
            var dir = Path.Combine(folder, guid);
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, fileName);
            File.WriteAllBytes(path, tex2D.EncodeToPNG());
            return path;
        }

        /// <summary>A texture of the given size from the file SaveTextureToFolder wrote (flipped back when asked); null without it.</summary>
        public static Texture LoadTexFromFolder(string path, int width, int height, bool flipVertical)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            var tex = new Texture2D(width, height);
            tex.LoadImage(File.ReadAllBytes(path));
            return flipVertical ? Flip(tex) : tex;
        }

        private static Texture2D Flip(Texture2D tex)
        {
            var pixels = tex.GetPixels32();
            var flipped = new Color32[pixels.Length];
            for (var y = 0; y < tex.height; y++)
                for (var x = 0; x < tex.width; x++)
                    flipped[(tex.height - 1 - y) * tex.width + x] = pixels[y * tex.width + x];
            var result = new Texture2D(tex.width, tex.height);
            result.SetPixels32(flipped);
            result.Apply();
            return result;
        }
    }
}
