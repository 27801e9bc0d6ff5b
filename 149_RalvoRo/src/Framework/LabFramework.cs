using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using NSLog;
using UnityEngine;
using UnityEngine.Events;

namespace RalvoRo.LabFramework
{
    /// <summary>Names and paths of lab files and element packages.</summary>
    public static class LabConstants
    {
        /// <summary>The terminal suffix of element packages ("Beaker_PC.ele"); the terminal is it without "_".</summary>
        public const string PublishStandalone = "_PC";
        /// <summary>The main file of an unpacked lab: LabDataName + LabConfigSuffix.</summary>
        public const string LabDataName = "LabData";
        public const string LabConfigSuffix = ".raldedor";
        /// <summary>The folder beside the main file that holds the lab's own resources.</summary>
        public const string EleResourceName = "Resource";
        /// <summary>The lab folder under the system temp path used while no lab is open.</summary>
        public const string LabDefaultName = "DefaultLab";

        /// <summary>The asset bundle of a downloaded element (as LabObjZip.ABAssetPath).</summary>
        public static string GetLabObjABPath(string resourceName)
        {
            return ConstantData.LabObjDownStorePath + resourceName + PublishStandalone + "/resource/AssetBundle/" + resourceName;
        }
    }

    /// <summary>The lab's scale: scene units per model unit.</summary>
    public static class GameObjScale
    {
        public static float GameScale = 1f;
    }

    /// <summary>The lab's settings by name, with listeners by name.</summary>
    public interface IGlobalSetting
    {
        object GetValue(string settingKey);
        void SetValue(string settingKey, object value);
        void AddListener(string settingKey, UnityAction<object> onSettingChanged);
        void RemoveListener(string settingKey, UnityAction<object> onSettingChanged);
    }

    /// <summary>A setting's change event; listeners get the new value.</summary>
    public class SettingEvent : UnityEvent<object> { }

    /// <summary>Shared choices of the lab program, registered in the container by the host.</summary>
    public interface IVLabCommon
    {
        /// <summary>True when element resources are read from the project's own ElementResource folder, not the download folder.</summary>
        bool UseLocalResource { get; }
    }

    public static class LayerUtility
    {
        /// <summary>The layer number of a named layer (-1 when there is none).</summary>
        public static int GetLayerMask(string layerName)
        {
            return LayerMask.NameToLayer(layerName);
        }
    }

    public static class LabObjTypeHelper
    {
        /// <summary>The element type number written as text ("12"); 0 when it is not a number.</summary>
        public static int Parse(string type)
        {
            int num;
            return int.TryParse(type, out num) ? num : 0;
        }
    }

    public static class ResoucesPathConfig
    {
        /// <summary>The Resources folder of built-in element prefabs, by classification below it.</summary>
        public const string ElementRes_Path = "Element/";
    }

    public static class JsonHelper
    {
        /// <summary>The JSON of a file (UTF-8).</summary>
        public static JsonData LoadJson(string path)
        {
            return JsonMapper.ToObject(File.ReadAllText(path));
        }
    }

    /// <summary>File helpers.</summary>
    public static class UnityHelper
    {
        public static void CheckDirectory(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
        }

        /// <summary>Empties a folder (files and subfolders); a missing folder is left alone.</summary>
        public static void DeleteDirectoryContent(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;
            foreach (var file in Directory.GetFiles(path)) File.Delete(file);
            foreach (var dir in Directory.GetDirectories(path)) Directory.Delete(dir, true);
        }
    }

    /// <summary>Loads element prefabs from asset bundles or Resources and places copies in the scene.</summary>
    public static class GalvoRix
    {
        private static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        /// <summary>The prefab named assetName in the bundle file at path (the bundle is kept loaded); null when either is missing.</summary>
        public static GameObject LoadPrefabInBundle(string path, string assetName)
        {
            AssetBundle bundle;
            if (!bundles.TryGetValue(path, out bundle) || bundle == null)
            {
                if (!File.Exists(path)) return null;
                bundle = AssetBundle.LoadFromFile(path);
                if (bundle == null) return null;
                bundles[path] = bundle;
            }
            return bundle.LoadAsset<GameObject>(assetName);
        }

        public static GameObject LoadPrefabInRes(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        public static GameObject Instantiate(GameObject prefab, Transform parent)
        {
            var go = UnityEngine.Object.Instantiate(prefab, parent);
            go.name = prefab.name;
            return go;
        }
    }

    /// <summary>Downloads of element packages, run one after another by NDDownLoadQueue.</summary>
    public class DownLoadTask
    {
        public readonly string Url;
        public readonly string Folder;
        public readonly string FileName;
        public readonly VLabObjDownLoad.DownLoadProgress Progress;
        public readonly int ID;

        public DownLoadTask(string url, string folder, string fileName, VLabObjDownLoad.DownLoadProgress progress, int id)
        {
            Url = url;
            Folder = folder;
            FileName = fileName;
            Progress = progress;
            ID = id;
        }
    }

    /// <summary>
    /// The download queue: tasks are fetched in order (UnityWebRequest on a helper object), written to their folder,
    /// and their progress reported; a failed download reports its progress as 1 with no file written.
    /// </summary>
    public static class NDDownLoadQueue
    {
        private static readonly Queue<DownLoadTask> tasks = new Queue<DownLoadTask>();
        private static QueueRunner runner;

        public static void AddDownTask(DownLoadTask task)
        {
            if (task != null) tasks.Enqueue(task);
        }

        public static void StartDown()
        {
            if (runner == null)
            {
                var go = new GameObject("NDDownLoadQueue");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<QueueRunner>();
            }
            if (!runner.Running) runner.StartCoroutine(runner.Run());
        }

        private class QueueRunner : MonoBehaviour
        {
            public bool Running;

            public System.Collections.IEnumerator Run()
            {
                Running = true;
                while (tasks.Count > 0)
                {
                    var task = tasks.Dequeue();
                    var www = new WWW(task.Url);
                    while (!www.isDone)
                    {
                        if (task.Progress != null) task.Progress(task.ID, Mathf.Min(www.progress, 0.99f));
                        yield return null;
                    }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        UnityHelper.CheckDirectory(task.Folder);
                        File.WriteAllBytes(Path.Combine(task.Folder, task.FileName), www.bytes);
                    }
                    else
                    {
                        U3DUtil.LogAppError("download " + task.Url + " failed: " + www.error);
                    }
                    www.Dispose();
                    if (task.Progress != null) task.Progress(task.ID, 1f);
                }
                Running = false;
            }
        }
    }
}
