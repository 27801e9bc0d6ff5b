// Part of the Unity engine stand-in: Resources, loading from <dataPath>/Resources (the merged Resources folders of all parts).
// Prefabs are in the stand-in's text format (see PrefabLoader); text files load as TextAsset, images as Texture2D/Sprite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public sealed partial class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt", ".lua" };
        internal static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, List<string>> s_Index;

        internal static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        /// <summary>Lower-case path without extension ("ui/dlg") -> files, built from the Resources folder (Unity's lookup ignores case).</summary>
        static Dictionary<string, List<string>> Index(bool rebuild)
        {
            if (s_Index != null && !rebuild) return s_Index;
            var index = new Dictionary<string, List<string>>();
            string root = Root;
            if (Directory.Exists(root))
                foreach (var f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (f.EndsWith(".meta")) continue;
                    string rel = f.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/');
                    string key = (Path.GetDirectoryName(rel).Replace('\\', '/') + "/" + Path.GetFileNameWithoutExtension(rel)).TrimStart('/').ToLowerInvariant();
                    List<string> list;
                    if (!index.TryGetValue(key, out list)) index[key] = list = new List<string>();
                    list.Add(f);
                }
            s_Index = index;
            return index;
        }
        static List<string> Files(string path)
        {
            string key = (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant();
            List<string> files;
            if (Index(false).TryGetValue(key, out files)) return files;
            if (Index(true).TryGetValue(key, out files)) return files;
            return new List<string>();
        }

        static bool Is(string file, string[] exts) { return exts.Contains(Path.GetExtension(file).ToLowerInvariant()); }

        /// <summary>Can the file give an object of the type asked for?</summary>
        static bool Fits(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".prefab") return type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            if (ext == ".asset") return type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type);
            if (Is(file, TextExtensions)) return type.IsAssignableFrom(typeof(TextAsset));
            // Any image file gives a Sprite here; in Unity, Load<Sprite> finds one only if the
            // image was imported as a sprite.
            if (Is(file, ImageExtensions)) return type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite);
            return CustomLoader(type) != null || (type == typeof(Object) && AnimationAssets.TypeOf(file) != null);
        }

        /// <summary>A type of the stand-in may load its own files: a static method FromResourceFile(string file) returning the object.</summary>
        static MethodInfo CustomLoader(Type type)
        {
            if (type == typeof(Object)) return null;
            return type.GetMethod("FromResourceFile", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
        }

        static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + (type == typeof(Sprite) ? "sprite" : typeof(Component).IsAssignableFrom(type) || type.IsInterface ? "go" : type == typeof(Object) ? "any" : type.FullName);
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached) return cached;
            Object result = null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".prefab") result = PrefabLoader.LoadRoots(File.ReadAllLines(file), file).FirstOrDefault();
            else if (ext == ".asset") result = PrefabLoader.LoadScriptableObject(File.ReadAllLines(file), file);
            else if (Is(file, TextExtensions)) result = new TextAsset(File.ReadAllBytes(file));
            else if (Is(file, ImageExtensions)) result = ImageAsset(File.ReadAllBytes(file), name, type == typeof(Sprite));
            else
            {
                var loader = CustomLoader(type == typeof(Object) ? AnimationAssets.TypeOf(file) ?? type : type);
                if (loader != null) result = loader.Invoke(null, new object[] { file }) as Object;
            }
            if (result == null) return null;
            result.name = name;
            s_Cache[key] = result;
            return result;
        }

        /// <summary>An image file's bytes as a Texture2D, or as a Sprite of the whole texture, named name (asset bundles too).</summary>
        internal static Object ImageAsset(byte[] data, string name, bool sprite)
        {
            var tex = new Texture2D(2, 2);
            tex.LoadImage(data);
            tex.name = name;
            return sprite ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
        }

        static Object Select(Object loaded, Type type)
        {
            var go = loaded as GameObject;
            if (go != null && type != typeof(Object) && type != typeof(GameObject)) return go.GetComponent(type) as Object;
            return type.IsInstanceOfType(loaded) ? loaded : null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            foreach (var file in Files(path))
            {
                if (!Fits(file, type)) continue;
                try
                {
                    var o = Select(LoadFile(file, type), type);
                    if (o != null) return o;
                }
                catch (Exception e) { Debug.LogError("Resources.Load(\"" + path + "\"): " + e.Message); }
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        /// <summary>Every asset of the type in the folder at path and its subfolders (or the one file at path).</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant();
            var result = new List<Object>();
            Index(true);
            foreach (var pair in s_Index)
            {
                if (!(prefix.Length == 0 || pair.Key == prefix || pair.Key.StartsWith(prefix + "/"))) continue;
                foreach (var file in pair.Value)
                {
                    if (!Fits(file, systemTypeInstance)) continue;
                    var o = Select(LoadFile(file, systemTypeInstance), systemTypeInstance);
                    if (o != null) result.Add(o);
                }
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset loads at once and the request is complete before it is returned, so asset
            // is ready at once; Unity's LoadAsync loads over later frames and isDone turns true
            // only then.
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)GetBuiltinResource(typeof(T), path); }
        /// <summary>Built-in resources (the default font) are plain named objects.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            string key = "builtin|" + type.FullName + "|" + path;
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o) return o;
            // Any path gives a fresh empty object of the type, named after the file name in path,
            // and the same key gives the same object again; Unity returns its real built-in asset
            // and null for a path it doesn't know.
            o = (Object)FieldSerializer.NewInstance(type);
            o.name = Path.GetFileNameWithoutExtension(path);
            s_Cache[key] = o;
            return o;
        }

        /// <summary>Nothing to free here: the operation is complete at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            // This only forgets cache entries whose object was destroyed, and the operation
            // completes at once; Unity unloads every asset that nothing references, over later
            // frames.
            foreach (var k in s_Cache.Where(p => !p.Value).Select(p => p.Key).ToList()) s_Cache.Remove(k);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            // This only drops the cache entries holding the object, which stays whole, so a later
            // Load builds a new copy; Unity frees the asset's data.
            foreach (var k in s_Cache.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) s_Cache.Remove(k);
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var scene = Object.FindAll(type, true);
            var assets = s_Cache.Values.Where(o => o).SelectMany(o =>
            {
                var go = o as GameObject;
                if (go == null) return new[] { o };
                return go.SelfAndDescendants(true).SelectMany(g => new Object[] { g }.Concat(g.LiveComponents().Cast<Object>()));
            }).Where(type.IsInstanceOfType);
            return scene.Concat(assets).Distinct().ToArray();
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }

        internal static IEnumerable<Object> LoadedAssets() { return s_Cache.Values.Where(o => o).ToList(); }
    }
}
