// Part of the Unity engine stand-in: AssetBundle. A stand-in bundle file is a zip archive of asset files; its images load
// as Texture2D or Sprite (named by file name without extension, or by the entry's path), as Resources loads them, and
// its .prefab files (the stand-in's prefab text) as GameObjects. A bundle of .unity files is a scene bundle (see
// AssetBundleScenes.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return allAssets.FirstOrDefault(); } }
        public Object[] allAssets { get; internal set; }
    }

    public partial class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        /// <summary>The bundle in the file, or null (with an error logged) when it is missing or not a bundle.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                // Each call opens a new, separate bundle here, even for a file already open. Unity
                // refuses such a second load, giving null and an error, while a bundle with the
                // same contents is still loaded.
                return Open(File.OpenRead(path), Path.GetFileName(path));
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
                return null;
            }
        }

        /// <summary>The bundle in the bytes (a zip), or null (with an error logged).</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                return Open(new MemoryStream(binary ?? new byte[0]), "");
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to read asset bundle from memory (" + e.Message + ")");
                return null;
            }
        }

        static AssetBundle Open(Stream stream, string name)
        {
            var bundle = new AssetBundle { name = name };
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read))
                foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0))
                    using (var s = entry.Open())
                    {
                        var ms = new MemoryStream();
                        s.CopyTo(ms);
                        bundle.m_Entries[entry.FullName.Replace('\\', '/')] = ms.ToArray();
                    }
            bundle.RegisterScenes();
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The bundle is read in full before the request is returned, while Unity loads it in
            // the background and finishes the request on a later frame.
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Complete();
            return request;
        }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
            request.Complete();
            return request;
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            string key = m_Entries.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase))
                ?? m_Entries.Keys.FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase));
            return key == null ? null : Load(key, type);
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return LoadAllAssets(typeof(T)).OfType<T>().ToArray();
        }
        public Object[] LoadAllAssets(Type type)
        {
            return m_Entries.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => Load(k, type)).Where(o => o != null).ToArray();
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        /// <summary>
        /// The asset is loaded at once here, before the request is returned, while Unity loads it
        /// in the background.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var o = LoadAsset(name, type);
            var request = new AssetBundleRequest { allAssets = o == null ? new Object[0] : new[] { o } };
            request.Complete();
            return request;
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            var request = new AssetBundleRequest { allAssets = LoadAllAssets(type) };
            request.Complete();
            return request;
        }

        /// <summary>Frees the bundle's data; loaded assets stay unless unloadAllLoadedObjects.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in m_Loaded.Values) Destroy(o);
            m_Loaded.Clear();
            m_Entries.Clear();
            ForgetScenes();
        }

        Object Load(string key, Type type)
        {
            if (Path.GetExtension(key).ToLowerInvariant() == ".prefab") return LoadPrefab(key, type);
            if (Path.GetExtension(key).ToLowerInvariant() == ".asset" || Path.GetExtension(key).ToLowerInvariant() == ".mixer") return LoadDataAsset(key, type);
            if (AnimationAssets.TypeOf(key) != null) return AnimationAssets.FromBundle(key, m_Entries[key], type, m_Loaded);
            if (SkyAssets.TypeOf(key) != null) return SkyAssets.FromBundle(key, m_Entries[key], type, m_Loaded);
            if (IsFontEntry(key)) return LoadFont(key, type);
            if (TextAssetExtensions.Contains(Path.GetExtension(key).ToLowerInvariant())) return LoadText(key, type);
            if (MeshMaterialAssets.TypeOf(key) != null) return MeshMaterialAssets.FromBundle(key, m_Entries[key], type, m_Loaded);
            if (!Resources.ImageExtensions.Contains(Path.GetExtension(key).ToLowerInvariant())) return null;
            bool sprite = type == typeof(Sprite);
            if (!sprite && !type.IsAssignableFrom(typeof(Texture2D))) return null;
            string cacheKey = key + (sprite ? "|sprite" : "");
            Object o;
            if (m_Loaded.TryGetValue(cacheKey, out o) && o) return o;
            o = Resources.ImageAsset(m_Entries[key], Path.GetFileNameWithoutExtension(key), sprite);
            m_Loaded[cacheKey] = o;
            return o;
        }

        /// <summary>A ScriptableObject (.asset, the prefab text's "ScriptableObject: Type" form; its asset fields may name
        /// other assets of this bundle) or an audio mixer (.mixer, see AudioMixer.cs).</summary>
        Object LoadDataAsset(string key, Type type)
        {
            Object o;
            if (!m_Loaded.TryGetValue(key, out o) || !o)
            {
                string[] lines = System.Text.Encoding.UTF8.GetString(m_Entries[key]).Split('\n');
                if (Path.GetExtension(key).ToLowerInvariant() == ".mixer") o = Audio.AudioMixer.FromText(Path.GetFileNameWithoutExtension(key), lines);
                else
                {
                    var outer = PrefabLoader.LoadingBundle;
                    PrefabLoader.LoadingBundle = this;
                    try { o = PrefabLoader.LoadScriptableObject(lines, name + "/" + key); }
                    finally { PrefabLoader.LoadingBundle = outer; }
                }
                if (o == null) return null;
                o.name = Path.GetFileNameWithoutExtension(key);
                m_Loaded[key] = o;
            }
            var mixer = o as Audio.AudioMixer;
            if (mixer != null) return mixer.As(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
    }
}
