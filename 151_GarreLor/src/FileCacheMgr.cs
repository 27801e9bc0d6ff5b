using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarreLor
{
    /// <summary>
    /// The file cache: downloaded files under their folders in the cache path (files, logos, files fetched by URL,
    /// local resources), each listed in the cache table through FileCacheClient with its path relative to the cache
    /// path. One record is kept per resource, LOD, category and platform (an empty category reads as NONE, an empty or
    /// NONE platform as WINDOWS), and one logo per resource; saving again replaces the record's file and version.
    /// </summary>
    internal class FileCacheMgr
    {
        public readonly string CACHE_FILE_PATH = "file/";
        public readonly string CACHE_LOGO_PATH = "logo/";
        public readonly string CACHE_OTHER_PATH = "other/";
        public readonly string CACHE_LOCAL_PATH = "local/";

        public FileCacheClient _fileCacheClient = new FileCacheClient();

        public void Init(string dataPath, string dbName)
        {
            _fileCacheClient.Init(dataPath, dbName);
        }

        /// <summary>The cache path, ending with a separator.</summary>
        public string DataPath
        {
            get { return _fileCacheClient.GetDataPath(); }
        }

        public string GetFileCacheFloder() { return Folder(CACHE_FILE_PATH); }

        public string GetLogoCacheFloder() { return Folder(CACHE_LOGO_PATH); }

        public string GetOtherCacheFloder() { return Folder(CACHE_OTHER_PATH); }

        public string GetLocalCacheFloder() { return Folder(CACHE_LOCAL_PATH); }

        /// <summary>Records the file (filePath relative to the cache path) of a resource, or replaces the one it had.</summary>
        public void SaveFileCache(string id, string resourceId, string filePath, LODValue lod, string lanbeTecCategory, string platform, string version = "")
        {
            var old = FindFileCacheByResourceId(resourceId, lanbeTecCategory, platform, "", lod);
            if (old != null)
            {
                if (old.FilePath != filePath) DeleteFile(old.FilePath);
                _fileCacheClient.UpdateCache(old.Id, lod, filePath, version);
                return;
            }
            _fileCacheClient.AddFileCache(id, resourceId, lod, Category(lanbeTecCategory), Platform(platform), filePath, version, "", false, false);
        }

        /// <summary>Records the logo file of a resource, or replaces the one it had.</summary>
        public void SaveLogoCache(string id, string resourceId, string filePath)
        {
            var old = _fileCacheClient.FindLogoCacheByResourceId(resourceId);
            if (old != null)
            {
                if (old.FilePath != filePath) DeleteFile(old.FilePath);
                _fileCacheClient.UpdateCache(old.Id, LODValue.LOD0, filePath, "");
                return;
            }
            _fileCacheClient.AddFileCache(id, resourceId, LODValue.LOD0, "", "", filePath, "", "", false, true);
        }

        /// <summary>The record of the resource's file; an empty version matches any.</summary>
        public FileCacheData FindFileCacheByResourceId(string resourceId, string category, string platform, string version, LODValue lod)
        {
            category = Category(category);
            platform = Platform(platform);
            string lodText = lod.ToString();
            return _fileCacheClient.GetAllCacheDatas().FirstOrDefault(o => !o.IsLogo && o.ResourceId == resourceId && o.Category == category
                && o.Platform == platform && o.LodValue == lodText && (string.IsNullOrEmpty(version) || o.Version == version));
        }

        /// <summary>The full path of the resource's cached file, or "" when there is none.</summary>
        public string GetFilePathByResourceId(string resourceId, string category, string platform, string version, LODValue lod)
        {
            var data = FindFileCacheByResourceId(resourceId, category, platform, version, lod);
            return data == null ? "" : DataPath + data.FilePath;
        }

        /// <summary>The full path of the resource's cached logo, or "".</summary>
        public string GetLogoPathByResourceId(string resourceId)
        {
            var data = _fileCacheClient.FindLogoCacheByResourceId(resourceId);
            return data == null ? "" : DataPath + data.FilePath;
        }

        /// <summary>Deletes the resource's cached file and its record.</summary>
        public void DelFileCache(string resourceId, string category, string platform, string version, LODValue lod)
        {
            var data = FindFileCacheByResourceId(resourceId, category, platform, version, lod);
            if (data != null) Remove(data);
        }

        /// <summary>Deletes the record kept under this id (a download task's), with its file.</summary>
        public void DelCache(string id)
        {
            var data = _fileCacheClient.FindCacheById(id);
            if (data != null) Remove(data);
        }

        /// <summary>Deletes every cached file and record.</summary>
        public void Clear()
        {
            foreach (var data in _fileCacheClient.GetAllCacheDatas()) Remove(data);
        }

        /// <summary>Deletes the records of the files folder (ResFileMgr deletes the folder itself).</summary>
        public void ClearFileCache()
        {
            foreach (var data in _fileCacheClient.GetAllCacheDatas().Where(o => o.FilePath.StartsWith(CACHE_FILE_PATH)))
                _fileCacheClient.DelFileCache(data.Id);
        }

        public void CloseCache()
        {
            _fileCacheClient.CloseCache();
        }

        public List<FileCacheData> GetAllCacheDataTmp()
        {
            return _fileCacheClient.GetAllCacheDatas();
        }

        private void Remove(FileCacheData data)
        {
            DeleteFile(data.FilePath);
            _fileCacheClient.DelFileCache(data.Id);
        }

        /// <summary>Deletes a cached file or folder (path relative to the cache path); a failure is only logged.</summary>
        private void DeleteFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return;
            string path = DataPath + filePath;
            try
            {
                if (File.Exists(path)) File.Delete(path);
                else if (Directory.Exists(path)) Directory.Delete(path, true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("FileCacheMgr: cannot delete " + path + ": " + e.Message);
            }
        }

        private string Folder(string name)
        {
            string folder = DataPath + name;
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            return folder;
        }

        private static string Category(string category)
        {
            return string.IsNullOrEmpty(category) ? LanbeTecCategory.NONE.ToString() : category;
        }

        private static string Platform(string platform)
        {
            return string.IsNullOrEmpty(platform) || platform == GarreLor.Platform.NONE.ToString() ? GarreLor.Platform.WINDOWS.ToString() : platform;
        }
    }
}
