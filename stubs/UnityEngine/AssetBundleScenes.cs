// Part of the Unity engine stand-in: the prefabs and scenes of an AssetBundle. A .prefab entry (the stand-in's prefab
// text, see PrefabLoader) loads as a GameObject asset. A bundle holding .unity entries (each in the same text, its
// root objects) is a scene bundle: while it is loaded, SceneManager loads its scenes by name (the entry's file name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class AssetBundle
    {
        static readonly Dictionary<string, string[]> s_SceneLines = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> m_Scenes = new List<string>();

        /// <summary>The bundle's scenes as "Assets/&lt;entry path&gt;.unity".</summary>
        public string[] GetAllScenePaths()
        {
            return SceneEntries().Select(k => "Assets/" + k).ToArray();
        }

        public bool isStreamedSceneAssetBundle { get { return SceneEntries().Any(); } }

        IEnumerable<string> SceneEntries()
        {
            return m_Entries.Keys.Where(k => Path.GetExtension(k).ToLowerInvariant() == ".unity").OrderBy(k => k, StringComparer.Ordinal);
        }

        /// <summary>Makes the bundle's scenes loadable by name (called when the bundle is loaded).</summary>
        internal void RegisterScenes()
        {
            foreach (var key in SceneEntries())
            {
                string name = Path.GetFileNameWithoutExtension(key);
                s_SceneLines[name] = Encoding.UTF8.GetString(m_Entries[key]).Split('\n');
                m_Scenes.Add(name);
            }
        }

        void ForgetScenes()
        {
            foreach (var name in m_Scenes) s_SceneLines.Remove(name);
            m_Scenes.Clear();
        }

        /// <summary>The text of a scene of a loaded bundle, or null.</summary>
        internal static string[] SceneLines(string name)
        {
            string[] lines;
            return s_SceneLines.TryGetValue(name, out lines) ? lines : null;
        }

        Object LoadPrefab(string key, Type type)
        {
            if (!(type == typeof(Object) || type == typeof(GameObject))) return null;
            Object o;
            if (m_Loaded.TryGetValue(key, out o) && o) return o;
            var outer = PrefabLoader.LoadingBundle;
            PrefabLoader.LoadingBundle = this;
            GameObject go;
            try { go = PrefabLoader.LoadRoots(Encoding.UTF8.GetString(m_Entries[key]).Split('\n'), name + "/" + key).FirstOrDefault(); }
            finally { PrefabLoader.LoadingBundle = outer; }
            if (go == null) return null;
            go.name = Path.GetFileNameWithoutExtension(key);
            m_Loaded[key] = go;
            return go;
        }
    }
}
