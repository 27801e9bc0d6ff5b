using System;
using System.IO;
using SmashPlayer.Src.Core.Video;
using UnityEngine;

namespace SmashPlayer.Src.Core
{
    /// <summary>
    /// Helpers shared by the players: the texture format frames are converted to, paths, destroying engine objects.
    /// </summary>
    public static class SmashPlayerUtil
    {
        public static TextureFormat videoTextureFormat = TextureFormat.RGBA32;

        public static TextureFormat GetVideoTextureFormat(VideoTextureFormat format)
        {
            switch (format)
            {
                case VideoTextureFormat.RGBA32:
                    return TextureFormat.RGBA32;
                default:
                    throw new ArgumentException("VideoTextureFormat:" + format);
            }
        }

        /// <summary>
        /// A rooted path or a URL is used as it is; a relative one is taken under relativePath when that is set.
        /// </summary>
        public static string GetRealFilePath(string filePath, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath) || filePath.Contains("://") || Path.IsPathRooted(filePath))
                return filePath;
            return Path.Combine(relativePath, filePath);
        }

        public static void Destroy(UnityEngine.Object obj)
        {
            if (obj == null)
                return;
            if (Application.isPlaying)
                UnityEngine.Object.Destroy(obj);
            else
                UnityEngine.Object.DestroyImmediate(obj);
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }
    }
}
