/*
 * Keeps a record of cached files in an in-memory list mirrored to a FileCacheData table through
 * the shared SqlClient instance. Init creates the data folder, opens the database, loads every row
 * and drops entries whose file or folder no longer exists under DataPath. After that, lookups read
 * only the list. Adds, deletes and updates change the list at once and send the matching SQL, some
 * synchronously and some asynchronously.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VLSqlClient;

namespace GarreLor
{
    class FileCacheClient
    {
        private bool isInit = false;
        /// <summary>
        /// Lookups after Init read only this list; each FilePath in it is appended directly to
        /// DataPath when checked on disk.
        /// </summary>
        private List<FileCacheData> cacheAllData = new List<FileCacheData>();
        private string DataPath;
        private string DbName;
        /// <summary>
        /// Only the first successful call does work. An empty path throws before isInit is set, so
        /// a later call can retry. The database must be initialised before the cache is loaded and
        /// checked.
        /// </summary>
        public void Init(string dataPath, string dbName = "")
        {
            if (!isInit)
            {
                DataPath = dataPath;
                if (string.IsNullOrEmpty(DataPath))
                {
                    throw new System.ArgumentNullException("DataPath is Empty");
                }
                if (!Directory.Exists(DataPath))
                {
                    try
                    {
                        Directory.CreateDirectory(DataPath);
                    }
                    catch (System.Exception ex)
                    {
                        throw ex;
                    }
                }
                SqlClient.Instance.Init(dataPath, dbName);
                LoadAllCache();
                CheckCache();
                isInit = true;
            }  
        }

        public string GetDataPath()
        {
            return DataPath;
        }

        /// <summary>
        /// Returns a new list so callers can't change which entries the cache holds, though the
        /// entry objects themselves are shared.
        /// </summary>
        public List<FileCacheData> GetAllCacheDatas()
        {
            return new List<FileCacheData>(cacheAllData.ToArray());
        }

        private void LoadAllCache()
        {
            cacheAllData.Clear();
            // The table is created first so a fresh database can be read; the loaded rows replace
            // the list.
            SqlClient.Instance.CreateTable<FileCacheData>().DoCommandSync();
            cacheAllData = SqlClient.Instance.Select().DoRead<FileCacheData>();
        }

        /// <summary>
        /// Marks entries whose path exists neither as a file nor as a folder, deletes those rows by
        /// id in one statement, then keeps only the valid entries in memory.
        /// </summary>
        public void CheckCache()
        {
            foreach (var data in cacheAllData)
            {
                var tempPath = DataPath + data.FilePath;
                if (!File.Exists(tempPath) && !Directory.Exists(tempPath))
                {
                    data.invalid = true;
                }
            }
            var invalidDatas = cacheAllData.Where(o => o.invalid).ToList();

            var strIds = "";
            foreach (var d in invalidDatas)
            {
                // Ids are quoted and joined with commas; ids a and b give 'a','b' once the
                // trailing comma is trimmed.
                strIds += "\'" + EscapeSql(d.Id) + "\',";
            }
            
            SqlClient.Instance.Delete<FileCacheData>().Where("id in (" + strIds.TrimEnd(',') + ")").DoCommandSync();

            cacheAllData = cacheAllData.Where(o => !o.invalid).ToList();
        }

        public void Clear()
        {
            cacheAllData.Clear();
            // Memory is emptied immediately, while the table delete runs asynchronously.
            SqlClient.Instance.Delete<FileCacheData>().DoCommandAsync();
        }

        public void AddFileCache(string id, string resourceId, LODValue lod, string category, string platform, string filePath,
            string version, string md5code, bool isLocal, bool isLogo)
        {
            try
            {
                FileCacheData data = new FileCacheData();
                data.LodValue = lod.ToString();
                data.Id = id;
                data.ResourceId = resourceId;
                data.Category = category;
                data.Platform = platform;
                data.FilePath = filePath;
                data.Version = version;
                data.CreateTime = System.DateTime.Now;
                data.Md5Code = md5code;
                data.IsLogo = isLogo;
                data.invalid = false;
                data.IsLocal = isLocal;
                cacheAllData.Add(data);
                // The entry is visible to lookups before the asynchronous insert completes.
                SqlClient.Instance.Insert<FileCacheData>(data).DoCommandAsync();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void DelFileCache(string id)
        {
            var cache = cacheAllData.FirstOrDefault(o => o.Id == id);
            if (cache != null)
            {
                cacheAllData.Remove(cache);
            }
            // The row is deleted even when no in-memory entry matched.
            SqlClient.Instance.Delete<FileCacheData>().Where("id='" + EscapeSql(id) + "'")
                .DoCommandSync();
        }

        public void UpdateCache(string id, LODValue lod, string filePath, string version)
        {
            foreach (var data in cacheAllData)
            {
                if (data.Id == id)
                {
                    data.FilePath = filePath;
                    data.Version = version;
                }
            }
            
            // The timestamp is formatted with the invariant culture so the stored text is the same
            // under every locale.
            var paramValueStr = string.Format("file_path='{0}', create_time='{1}', version='{2}'", 
                EscapeSql(filePath), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture), EscapeSql(version));
            SqlClient.Instance.Update<FileCacheData>()
                .SetParamValue(paramValueStr)
                .Where("id='" + EscapeSql(id) + "' AND lod='" + lod.ToString() + "'")
                .DoCommandAsync();
        }

        public FileCacheData FindCacheById(string id)
        {
            return cacheAllData.FirstOrDefault(o => o.Id == id);
        }

        /// <summary>
        /// Returns the first non-logo match; logo entries are found only through
        /// FindLogoCacheByResourceId, which ignores category and platform.
        /// </summary>
        public FileCacheData FindFileCacheByResourceId(string resourceId, string category, string platform)
        {
            return cacheAllData.FirstOrDefault(o => o.ResourceId == resourceId && o.Category == category &&
                                                    o.Platform == platform && !o.IsLogo);
        }

        public FileCacheData FindLogoCacheByResourceId(string resourceId)
        {
            return cacheAllData.FirstOrDefault(o => o.ResourceId == resourceId && o.IsLogo);
        }

        public void CloseCache()
        {
            SqlClient.Instance.CloseConnection();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, turning O'Neil
        /// into O''Neil; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
