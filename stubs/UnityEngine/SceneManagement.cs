// Part of the Unity engine stand-in: SceneManagement. Each scene holds the root objects made while it was active or
// being loaded; loading a scene by name clears the objects not kept by DontDestroyOnLoad (unless additive) and, if
// Resources/Scenes/<name>.prefab exists (or a loaded bundle holds the scene, see AssetBundleScenes.cs), instantiates
// its root objects into it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    [Serializable]
    public partial struct Scene
    {
        internal int m_Handle;
        public int handle { get { return m_Handle; } }
        public string name { get { return SceneManager.NameOf(m_Handle); } set { SceneManager.Rename(m_Handle, value); } }
        public string path { get { return IsValid() ? "Assets/Scenes/" + name + ".unity" : ""; } }
        /// <summary>
        /// This is the handle minus one, and each load takes a new handle: Main starts as 0 and the
        /// next scene loaded gives 1, then 2. Unity gives the scene's fixed index in the Build
        /// Settings list.
        /// </summary>
        public int buildIndex { get { return IsValid() ? m_Handle - 1 : -1; } }
        public bool isLoaded { get { return IsValid(); } }
        public bool isDirty { get { return false; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return m_Handle != 0 && SceneManager.NameOf(m_Handle) != null; }
        /// <summary>Every root object of the scene.</summary>
        public GameObject[] GetRootGameObjects()
        {
            if (!IsValid()) return new GameObject[0];
            int handle = m_Handle;
            return GameObject.s_Roots.Where(g => !g.m_Destroyed && g.m_Scene == handle).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public partial class SceneManager
    {
        static readonly List<KeyValuePair<int, string>> s_Scenes = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(1, "Main") };
        static int s_Active = 1;
        /// <summary>The scene a new object goes to: the one being loaded, else the active one.</summary>
        internal static int NewObjectsScene { get { return s_Loading != 0 ? s_Loading : s_Active; } }
        static int s_Loading;
        static int s_NextHandle = 2;
        internal static float s_LevelLoadTime;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int handle) { foreach (var s in s_Scenes) if (s.Key == handle) return s.Value; return null; }
        internal static void Rename(int handle, string name)
        {
            for (int i = 0; i < s_Scenes.Count; i++) if (s_Scenes[i].Key == handle) s_Scenes[i] = new KeyValuePair<int, string>(handle, name);
        }
        internal static Scene Make(int handle) { return new Scene { m_Handle = handle }; }

        public static int sceneCount { get { return s_Scenes.Count; } }
        /// <summary>
        /// This counts the scenes now loaded; Unity counts the scenes listed in Build Settings,
        /// whatever is loaded.
        /// </summary>
        public static int sceneCountInBuildSettings { get { return s_Scenes.Count; } }
        public static Scene GetActiveScene() { return Make(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            var old = GetActiveScene();
            s_Active = scene.m_Handle;
            var h = activeSceneChanged; if (h != null) h(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return index >= 0 && index < s_Scenes.Count ? Make(s_Scenes[index].Key) : default(Scene); }
        public static Scene GetSceneByName(string name) { foreach (var s in s_Scenes) if (s.Value == name) return Make(s.Key); return default(Scene); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return GetSceneAt(buildIndex); }
        public static Scene CreateScene(string sceneName)
        {
            int h = s_NextHandle++;
            s_Scenes.Add(new KeyValuePair<int, string>(h, sceneName));
            return Make(h);
        }
        /// <summary>The source scene's objects move to the destination and the source scene is dropped.</summary>
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            if (sourceScene == destinationScene) return;
            foreach (var root in GameObject.s_Roots) if (root.m_Scene == sourceScene.m_Handle) root.m_Scene = destinationScene.m_Handle;
            s_Scenes.RemoveAll(s => s.Key == sourceScene.m_Handle);
            if (s_Active == sourceScene.m_Handle) s_Active = destinationScene.m_Handle;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.m_Scene = scene.m_Handle; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(GetSceneAt(sceneBuildIndex).IsValid() ? GetSceneAt(sceneBuildIndex).name : "Scene" + sceneBuildIndex, mode); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The scene loads at once, before this call returns; Unity's LoadScene finishes the load
        /// in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(GetSceneAt(sceneBuildIndex).IsValid() ? GetSceneAt(sceneBuildIndex).name : "Scene" + sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add(() => { Load(sceneName, mode); op.Complete(); });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            s_Pending.Add(() =>
            {
                // This only drops the scene from the list, so its root objects stay alive with the
                // dropped handle; Unity destroys them.
                if (s_Scenes.RemoveAll(s => s.Key == scene.m_Handle) > 0) { var h = sceneUnloaded; if (h != null) h(scene); }
                if (s_Active == scene.m_Handle && s_Scenes.Count > 0) s_Active = s_Scenes[0].Key;
                op.Complete();
            });
            return op;
        }

        static readonly List<Action> s_Pending = new List<Action>();
        /// <summary>Runs the asynchronous loads started during the previous frame (called by the frame loop).</summary>
        internal static void RunPending()
        {
            var list = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var a in list) a();
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                var old = GetActiveScene();
                foreach (var root in GameObject.s_Roots.ToArray())
                    if (!root.m_DontDestroyOnLoad && !root.m_Destroyed) root.DestroyNow();
                s_Scenes.Clear();
                var h = sceneUnloaded; if (h != null) h(old);
            }
            int handle = s_NextHandle++;
            s_Scenes.Add(new KeyValuePair<int, string>(handle, sceneName));
            if (mode == LoadSceneMode.Single) s_Active = handle;
            s_LevelLoadTime = Time.time;
            var bundled = AssetBundle.SceneLines(sceneName);
            s_Loading = handle;
            try
            {
                foreach (var root in bundled != null ? PrefabLoader.LoadRoots(bundled, sceneName) : PrefabLoader.LoadRoots("Scenes/" + sceneName))
                    Object.Instantiate(root).name = root.name;
            }
            finally { s_Loading = 0; }
            var loaded = sceneLoaded; if (loaded != null) loaded(Make(handle), mode);
        }
    }
}
