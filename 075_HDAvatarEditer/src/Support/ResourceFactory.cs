using System;
using System.Collections.Generic;
using System.IO;
using HDAvartarModule;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>A loaded texture, or the error.</summary>
    public struct TexLoadInfo
    {
        public bool bError;
        public string errorMsg;
        public Texture2D loadObject;
    }

    /// <summary>
    /// Opens the role resources the resource manager holds locally: an asset bundle's assets (its prefabs as
    /// GameObjects, its texts as TextAssets, its images as textures) or a texture. Opened bundles are kept (by file)
    /// when the caller asks for the cache.
    /// </summary>
    public static class ResourceFactory
    {
        static readonly Dictionary<string, AssetBundle> s_Bundles = new Dictionary<string, AssetBundle>();

        /// <summary>Whether the resource is held locally; resolved names the local file's resource.</summary>
        public static bool CheckAsset(ResId id, string style, int lod, out ResId resolved)
        {
            resolved = id;
            string path = HDModuleHandle.ResMgr.GetResLocalPath(id, style, lod);
            if (path == null)
                return false;
            if (string.IsNullOrEmpty(resolved.LocalResName))
                resolved.LocalResName = Path.GetFileName(path);
            return true;
        }

        public static bool CheckTexture(ResId id, string style, int lod, out ResId resolved)
        {
            return CheckAsset(id, style, lod, out resolved);
        }

        /// <summary>Calls back with the assets of the resource's bundle, or with null when it cannot be opened.</summary>
        public static void LoadAsset(ResId id, Action<ResId, string, int, object[]> finished, bool isCache, string style, int lod)
        {
            var bundle = OpenBundle(id, style, lod, isCache);
            object[] assets = bundle == null ? null : bundle.LoadAllAssets(typeof(UnityEngine.Object));
            if (bundle != null && !isCache)
                bundle.Unload(false);
            finished(id, style, lod, assets);
        }

        /// <summary>Calls back with the texture of the resource: an image file, or the first texture of a bundle.</summary>
        public static void LoadTexture(ResId id, Action<ResId, string, int, TexLoadInfo?> finished, bool isCache, string style, int lod)
        {
            string path = HDModuleHandle.ResMgr.GetResLocalPath(id, style, lod);
            var info = new TexLoadInfo();
            if (path == null)
            {
                info.bError = true;
                info.errorMsg = "cannot find texture " + id.GetidInfoforPrint();
                finished(id, style, lod, info);
                return;
            }
            var bundle = OpenBundle(id, style, lod, isCache);
            if (bundle != null)
            {
                var textures = bundle.LoadAllAssets<Texture2D>();
                info.loadObject = textures.Length > 0 ? textures[0] : null;
            }
            else
            {
                var tex = new Texture2D(2, 2);
                if (tex.LoadImage(File.ReadAllBytes(path)))
                {
                    tex.name = Path.GetFileNameWithoutExtension(path);
                    info.loadObject = tex;
                }
            }
            if (info.loadObject == null)
            {
                info.bError = true;
                info.errorMsg = "no texture in " + path;
            }
            finished(id, style, lod, info);
        }

        static AssetBundle OpenBundle(ResId id, string style, int lod, bool isCache)
        {
            string path = HDModuleHandle.ResMgr.GetResLocalPath(id, style, lod);
            if (path == null)
                return null;
            AssetBundle bundle;
            if (s_Bundles.TryGetValue(path, out bundle) && bundle != null)
                return bundle;
            if (!IsZip(path))
                return null;
            bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null && isCache)
                s_Bundles[path] = bundle;
            return bundle;
        }

        static bool IsZip(string path)
        {
            using (var s = File.OpenRead(path))
                return s.ReadByte() == 'P' && s.ReadByte() == 'K';
        }

        /// <summary>Forgets the opened bundles (each unloaded).</summary>
        public static void ClearCache()
        {
            foreach (var bundle in s_Bundles.Values)
                if (bundle != null)
                    bundle.Unload(false);
            s_Bundles.Clear();
        }
    }
}
