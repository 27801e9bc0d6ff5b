/*
 * Maps file extensions to asset types and asset types to editor icons, using static tables that
 * are filled on first use. Every public method calls Initialize first, so it does not matter which
 * one is called first. Icons come from an asset bundle in streaming assets, which is unloaded
 * again once the textures are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NAssetsDatabase.Helper
{
    public class AssetsHelper
    {
        private static bool _initialize = false;

        private static readonly Dictionary<AssetType, List<string>> Dicts = new Dictionary<AssetType, List<string>>();
        private static readonly Dictionary<AssetType, Texture> DictIcons = new Dictionary<AssetType, Texture>();

        public static AssetType GetAssetType(string filepath)
        {
            Initialize();

            string ext = Path.GetExtension(filepath);
            // A path without an extension, such as "readme", throws ArgumentNullException.
            if (string.IsNullOrEmpty(ext))
                throw new ArgumentNullException("file");

            ext = ext.ToLower();
            // Matching is case-insensitive via ToLower: "photo.PNG" becomes ".png" and maps to
            // Texture. An extension listed under two types, such as ".mp3", yields whichever type
            // the enumeration reaches first.
            using (var ns = Dicts.GetEnumerator())
            {
                while (ns.MoveNext())
                {
                    if (ns.Current.Value.Contains(ext))
                    {
                        return ns.Current.Key;
                    }
                }
            }
            return AssetType.Unknown;
        }

        public static List<string> GetAssetExtensions(AssetType at)
        {
            Initialize();
            List<string> result;
            // Returns null for types without an extension list, such as Vedio or Material.
            Dicts.TryGetValue(at, out result);

            return result;
        }

        public static Texture GetAssetEditorIcon(AssetType type)
        {
            Initialize();
            Texture icon;
            DictIcons.TryGetValue(type, out icon);

            return icon;
        }

        public static List<string> GetAssetImportTypes()
        {
            Initialize();
            // Extensions shared by several types, such as ".mp3" and ".wma", appear once for each
            // type.
            List<string> imports = new List<string>();
            using (var ns = Dicts.GetEnumerator())
            {
                while (ns.MoveNext())
                    imports.AddRange(ns.Current.Value);
            }
            return imports;
        }

        private static void Initialize()
        {
            if (_initialize)
                return;

            // The flag is set before the tables are filled, so the tables are filled at most once.
            _initialize = true;

            Dicts.Add(AssetType.Texture, new List<string> { ".png", ".jpg" });
            Dicts.Add(AssetType.Gif, new List<string> { ".gif" });
            Dicts.Add(AssetType.Audio, new List<string> { ".mp3", ".mp4", ".ogg", ".wma", ".aiff", ".midi" });
            Dicts.Add(AssetType.BackgroundMuisc, new List<string> { ".mp3", ".wma" });
            Dicts.Add(AssetType.SubtitleText, new List<string> { ".lrc", ".srt" });
            Dicts.Add(AssetType.AssetBundle, new List<string> { ".ab", ".assetbundle" });

            string abPath = Application.streamingAssetsPath + "/GUIEditor/Editor/assetdatabase_icons.ab";
            // Unity returns null when the bundle cannot be loaded; the ?. calls then store null
            // icons instead of throwing.
            AssetBundle ab = AssetBundle.LoadFromFile(abPath);

            DictIcons.Add(AssetType.Vedio, ab?.LoadAsset<Texture>("vedio"));
            // Audio uses the same "vedio" texture as Vedio.
            DictIcons.Add(AssetType.Audio, ab?.LoadAsset<Texture>("vedio"));
            DictIcons.Add(AssetType.Material, ab?.LoadAsset<Texture>("material"));
            DictIcons.Add(AssetType.SubtitleText, ab?.LoadAsset<Texture>("subtitle"));
            // Unload(false) frees the bundle but keeps the textures already loaded into DictIcons.
            ab?.Unload(false);
        }
    }
}
