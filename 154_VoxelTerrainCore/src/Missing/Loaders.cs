using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Where the terrain fetches its resources: the cloud (DownLoadResourceFromNDR) and local asset bundles, and the
    /// coroutines that read an asset bundle file's objects.
    /// </summary>
    public class AssetBundleLoader
    {
        private static AssetBundleLoader _instance;
        public static AssetBundleLoader Instance { get { return _instance ?? (_instance = new AssetBundleLoader()); } }

        private DownLoadResourceFromNDR downLoadResource = new DownLoadResourceFromNDR();
        private LoadLocalResource loadLocalResource = new LoadLocalResource();

        public void SetDownLoadResource(DownLoadResourceFromNDR value) { downLoadResource = value; }
        public DownLoadResourceFromNDR GetDownLoadResource() { return downLoadResource; }
        public void SetLoadLocalResource(LoadLocalResource value) { loadLocalResource = value; }
        public LoadLocalResource GetLoadLocalResource() { return loadLocalResource; }

        /// <summary>Loads the asset bundle at path and calls back with its first object of type T (null when it has none).</summary>
        public IEnumerator LoadFirstObjectFromAssetBundle<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            var request = AssetBundle.LoadFromFileAsync(path);
            yield return request;
            var bundle = request.assetBundle;
            T found = null;
            if (bundle != null)
            {
                found = bundle.LoadAllAssets<T>().FirstOrDefault();
                bundle.Unload(false);
            }
            callback?.Invoke(found);
        }

        /// <summary>The first object of type T of each bundle, in the order of the paths.</summary>
        public IEnumerator LoadObjectsFromAssetBundles<T>(List<string> paths, Action<List<T>> callback) where T : UnityEngine.Object
        {
            var result = new List<T>();
            foreach (var path in paths)
            {
                T one = null;
                yield return LoadFirstObjectFromAssetBundle<T>(path, o => one = o);
                result.Add(one);
            }
            callback?.Invoke(result);
        }
    }

    /// <summary>
    /// The texture data the terrain knows by id: those made from the cloud's texture resources and the local ones
    /// that a config file brings, which are moved to their own id range (LocalIdBase upwards) so they never clash.
    /// </summary>
    public class TextureManager
    {
        public const uint LocalIdBase = 0x80000000;

        private static TextureManager _instance;
        public static TextureManager Instance { get { return _instance ?? (_instance = new TextureManager()); } }
        public static void DestroyInstance() { _instance = null; }

        private readonly Dictionary<uint, MaterialConfigData> localTextures = new Dictionary<uint, MaterialConfigData>();
        private readonly Dictionary<uint, uint> localToNdr = new Dictionary<uint, uint>();
        private readonly Dictionary<string, HashSet<string>> subLocalPaths = new Dictionary<string, HashSet<string>>();
        private uint nextLocalId = LocalIdBase;

        /// <summary>Starts empty and answers MaterialMgr's questions about texture ids (0 is no texture).</summary>
        public void Init()
        {
            localTextures.Clear();
            localToNdr.Clear();
            nextLocalId = LocalIdBase;
            var mgr = MaterialMgr.Instance;
            if (mgr == null) return;
            mgr.m_funcGetInvalidID = () => 0;
            mgr.m_funcIsValidID = id => id != 0;
            mgr.m_fucGetTextureDataType = id => id == 0 ? TextureDataType.None : TextureDataType.Common;
            mgr.m_funcIsTempBlendID = id => false;
            mgr.m_funcIsRepeatID = id => false;
            mgr.m_funcAddTexture = TextureCloudLoader.AddTexture;
            mgr.m_fucGetTextureJsonGuid = GetTextureJsonGuid;
        }

        /// <summary>The bundle of a local texture folder for a platform: FOLDER/PLATFORM/texture.assetbundle.</summary>
        public static string GetLocalTextureAssetBundlePath(string resFolder, string platform)
        {
            return Path.Combine(Path.Combine(resFolder, platform), "texture.assetbundle");
        }

        public bool IsLocalID(uint id) { return id >= LocalIdBase; }

        /// <summary>A texture id names a texture (0 names none).</summary>
        public bool IsValidID(uint id) { return id != 0; }

        /// <summary>A valid id outside the local range: a cloud (NDR) texture.</summary>
        public bool IsNDRID(uint id) { return IsValidID(id) && !IsLocalID(id); }

        /// <summary>The name of a local texture ("" for one this manager does not hold).</summary>
        public string GetTextureName(uint id)
        {
            MaterialConfigData data;
            return localTextures.TryGetValue(id, out data) ? data.strName ?? "" : "";
        }

        public string GetTextureJsonGuid(uint id)
        {
            MaterialConfigData data;
            return localTextures.TryGetValue(id, out data) ? data.strJsonGuid ?? "" : "";
        }

        /// <summary>The cloud id a local texture was made from, or the id itself.</summary>
        public uint TransLocalID2NDRId(uint id)
        {
            uint ndr;
            return localToNdr.TryGetValue(id, out ndr) ? ndr : id;
        }

        public HashSet<string> GetSubLocalTexturePathSet(string key)
        {
            HashSet<string> set;
            return subLocalPaths.TryGetValue(key ?? "", out set) ? set : new HashSet<string>();
        }

        /// <summary>
        /// Takes the config's textures that exist locally (their json guid is not a cloud guid) into the local id
        /// range; the others go to failedList (json guid, name, id) for the cloud. Returns old id to new id.
        /// </summary>
        internal Dictionary<uint, uint> AddLocalTextureDataByMaterialConfigDataList(List<MaterialConfigData> list, List<Tuple<string, string, uint>> failedList)
        {
            var result = new Dictionary<uint, uint>();
            foreach (var data in list)
            {
                if (StringUtils.IsGuid(data.strJsonGuid))
                {
                    failedList.Add(new Tuple<string, string, uint> { First = data.strJsonGuid, Second = data.strName, Third = data.uTextureID });
                    continue;
                }
                uint id = nextLocalId++;
                localTextures[id] = data;
                localToNdr[id] = data.uTextureID;
                result[data.uTextureID] = id;
            }
            return result;
        }

        /// <summary>
        /// A repeat texture of a json resource id (or a local relative path) with its tiling, offset, rotation and colour:
        /// it gets the next local id, is handed to MaterialMgr's texture loader, and the callback gets the id (0 when the
        /// loader reports an error). The colour is kept with the texture's data.
        /// </summary>
        public void AddRepeatTextureByJsonGuidOrReleative(string jsonGuidOrRelative, Vector2 tilling, Vector2 offset, float rotation, Color color, Action<uint> callback)
        {
            uint id = nextLocalId++;
            localTextures[id] = new MaterialConfigData { uTextureID = id, strName = Path.GetFileNameWithoutExtension(jsonGuidOrRelative ?? ""), strJsonGuid = jsonGuidOrRelative };
            textureColors[id] = color;
            var mgr = MaterialMgr.Instance;
            if (mgr == null) { callback?.Invoke(id); return; }
            mgr.AddTexture(id, localTextures[id].strName, jsonGuidOrRelative, 0, tilling, offset, rotation,
                (error, newId) => callback?.Invoke(string.IsNullOrEmpty(error) ? (IsValidID(newId) ? newId : id) : 0));
        }

        private readonly Dictionary<uint, Color> textureColors = new Dictionary<uint, Color>();

        /// <summary>The colour a repeat texture was added with (white for others).</summary>
        public Color GetTextureColor(uint id)
        {
            Color color;
            return textureColors.TryGetValue(id, out color) ? color : Color.white;
        }

        /// <summary>Asks the cloud for the remaining textures' data (json guid, name, id), then calls back.</summary>
        public void AddNDRTextureDataByMaterialConfigDataList(List<Tuple<string, string, uint>> remainList, Action onFinished)
        {
            var guids = new HashSet<string>(remainList.Select(t => t.First).Where(g => !string.IsNullOrEmpty(g)));
            if (guids.Count == 0) { onFinished?.Invoke(); return; }
            AssetBundleLoader.Instance.GetDownLoadResource().LoadJsonDatasByJsonGuids(guids, datas => onFinished?.Invoke());
        }
    }
}
