using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using UnityEngine;

namespace GarreLor
{
    /// <summary>
    /// State of one copy task of LocalFileCacheMgr, written by its worker thread and read on the main thread.
    /// </summary>
    internal class CopyFileParam
    {
        public string TaskId;
        public CopyStatus Status = CopyStatus.Waiting;
        public string ErrMsg = "";
        public long TotalBytes;
        public long CopiedBytes;
        public volatile bool IsStop;

        /// <summary>0 until copying starts, 1 once the task has ended (whatever the outcome).</summary>
        public float Progress
        {
            get
            {
                if (Status == CopyStatus.Success || Status == CopyStatus.Failded || Status == CopyStatus.Stop) return 1;
                if (Status == CopyStatus.Waiting || TotalBytes <= 0) return 0;
                return (float)Math.Round(Math.Min((double)CopiedBytes / TotalBytes, 0.99), 2);
            }
        }
    }
}

namespace GarreLor.VLResManagement
{
    /// <summary>
    /// Local files and the cache: adds local files or folders to the cache as new resources, exports cached resources
    /// to a folder (their files under the same relative paths, and ResCacheData.xml listing their records) and imports
    /// such a folder. Copies run on a worker thread into the cache's temp/ folder; the records are written and the
    /// finish callback runs on the main thread, from Update.
    /// </summary>
    internal class LocalFileCacheMgr
    {
        private const string TempFolder = "temp/";
        private FileCacheMgr _cacheMgr;
        private readonly Dictionary<string, CopyFileParam> _tasks = new Dictionary<string, CopyFileParam>();
        private readonly Queue<Action> _mainThread = new Queue<Action>();

        public void SetFileCacheMgr(FileCacheMgr cacheMgr)
        {
            _cacheMgr = cacheMgr;
        }

        /// <summary>Runs what the copy workers handed to the main thread.</summary>
        public void Update()
        {
            while (true)
            {
                Action action;
                lock (_mainThread)
                {
                    if (_mainThread.Count == 0) return;
                    action = _mainThread.Dequeue();
                }
                action();
            }
        }

        public float GetCopyProgress(string taskID)
        {
            CopyFileParam param;
            lock (_tasks)
            {
                return _tasks.TryGetValue(taskID, out param) ? param.Progress : 0;
            }
        }

        /// <summary>The MD5 (hex) of the resource's cached file: the recorded one, else computed; "" when it is not cached.</summary>
        public string GetResMD5(string resID)
        {
            var data = _cacheMgr.FindFileCacheByResourceId(resID, "", "", "", LODValue.LOD0);
            if (data == null) return "";
            if (!string.IsNullOrEmpty(data.Md5Code)) return data.Md5Code;
            string path = _cacheMgr.DataPath + data.FilePath;
            return File.Exists(path) ? Md5(path) : "";
        }

        /// <summary>"" when the path names an existing file or folder, else why not.</summary>
        public string CheckResPath(string resPath)
        {
            if (string.IsNullOrEmpty(resPath)) return "资源路径不能为空";
            if (!File.Exists(resPath) && !Directory.Exists(resPath)) return resPath + " 资源不存在";
            return "";
        }

        /// <summary>
        /// Copies each file or folder into the cache (local/ID/NAME) as a new resource of a new GUID ID; finish gets
        /// ID -> source path.
        /// </summary>
        public void AddLocalResToCache(string taskID, List<string> listPath, AddLocalResourcesFinish finish, LODValue lod = LODValue.LOD0, string category = null)
        {
            var items = listPath.Select(p => new CopyItem
            {
                Source = p.TrimEnd('/', '\\'),
                ResId = Guid.NewGuid().ToString(),
            }).ToList();
            foreach (var item in items) item.FilePath = _cacheMgr.CACHE_LOCAL_PATH + item.ResId + "/" + Path.GetFileName(item.Source);
            Start(taskID, items, true, param =>
            {
                if (param.Status != CopyStatus.Success)
                {
                    finish(null, param.ErrMsg);
                    return;
                }
                var result = new Dictionary<string, string>();
                foreach (var item in items)
                {
                    MoveIntoCache(taskID, item);
                    _cacheMgr._fileCacheClient.AddFileCache(item.ResId, item.ResId, lod, string.IsNullOrEmpty(category) ? LanbeTecCategory.NONE.ToString() : category,
                        Platform.WINDOWS.ToString(), item.FilePath, "", item.Md5, true, false);
                    result[item.ResId] = item.Source;
                }
                finish(result, "");
            });
        }

        /// <summary>
        /// Copies the cached files of the resources (all their records, logos included) to destPath under their paths
        /// relative to the cache, and lists the records in destPath/ResCacheData.xml; finish gets the IDs exported.
        /// bCover: overwrite files already in destPath.
        /// </summary>
        public void ExportResCache(string taskID, List<string> listResID, string destPath, ExportCacheFinish finish, bool bCover)
        {
            var records = _cacheMgr.GetAllCacheDataTmp().Where(o => listResID.Contains(o.ResourceId)).ToList();
            if (records.Count == 0)
            {
                finish(new List<string>(), "缓存中没有这些资源");
                return;
            }
            var items = records.Select(o => new CopyItem { Source = _cacheMgr.DataPath + o.FilePath, Target = destPath + o.FilePath, Overwrite = bCover }).ToList();
            Start(taskID, items, false, param =>
            {
                if (param.Status != CopyStatus.Success)
                {
                    finish(null, param.ErrMsg);
                    return;
                }
                string error = new ResCacheXmlParse().WriteResCacheToXML(destPath, records.Select(o => new ResCacheData
                {
                    m_TaskID = o.Id, m_ResID = o.ResourceId, m_LodValue = o.LodValue, m_Category = o.Category, m_Platform = o.Platform,
                    m_FilePath = o.FilePath, m_Version = o.Version, m_CreateTime = o.CreateTime, m_MD5 = o.Md5Code, m_IsLogo = o.IsLogo, m_IsLocal = o.IsLocal,
                }).ToList());
                finish(records.Select(o => o.ResourceId).Distinct().ToList(), error);
            });
        }

        /// <summary>
        /// Imports a folder written by ExportResCache: its files go into the cache under their paths and its records into
        /// the cache table. A resource already cached (same LOD, category and platform, or same logo) is replaced when
        /// bCover, else kept. finish gets the IDs imported.
        /// </summary>
        public void ImportResCache(string taskID, string sourcePath, ImportCacheFinish finish, bool bCover)
        {
            if (!sourcePath.EndsWith("/") && !sourcePath.EndsWith("\\")) sourcePath += "/";
            List<ResCacheData> records;
            string error = new ResCacheXmlParse().ReadResCacheFromXML(sourcePath, out records);
            if (!string.IsNullOrEmpty(error))
            {
                finish(null, error);
                return;
            }
            var cached = _cacheMgr.GetAllCacheDataTmp();
            var imported = records.Where(r => bCover || !cached.Any(c => Same(c, r))).ToList();
            var items = imported.Select(r => new CopyItem { Source = sourcePath + r.m_FilePath, FilePath = r.m_FilePath }).ToList();
            Start(taskID, items, true, param =>
            {
                if (param.Status != CopyStatus.Success)
                {
                    finish(null, param.ErrMsg);
                    return;
                }
                for (int i = 0; i < imported.Count; i++)
                {
                    var r = imported[i];
                    foreach (var old in _cacheMgr.GetAllCacheDataTmp().Where(c => Same(c, r) || c.Id == r.m_TaskID).ToList())
                        _cacheMgr.DelCache(old.Id);
                    MoveIntoCache(taskID, items[i]);
                    _cacheMgr._fileCacheClient.AddFileCache(r.m_TaskID, r.m_ResID, ParseLod(r.m_LodValue), r.m_Category, r.m_Platform, r.m_FilePath,
                        r.m_Version, r.m_MD5, r.m_IsLocal, r.m_IsLogo);
                }
                finish(imported.Select(r => r.m_ResID).Distinct().ToList(), "");
            });
        }

        /// <summary>Stops the copy tasks that are running; each ends with its finish callback and an error.</summary>
        public void StopLocalFileCacheTask()
        {
            lock (_tasks)
            {
                foreach (var param in _tasks.Values) param.IsStop = true;
            }
        }

        /// <summary>Deletes the temp folder (what stopped or failed tasks left there).</summary>
        public void ClearLocalFileDir()
        {
            string temp = _cacheMgr.DataPath + TempFolder;
            try
            {
                if (Directory.Exists(temp)) Directory.Delete(temp, true);
            }
            catch (Exception e)
            {
                Debug.LogError("ClearLocalFileDir: " + e.Message);
            }
        }

        private class CopyItem
        {
            public string Source;
            /// <summary>Where the copy goes; for copies into the cache, temp/TASK/FilePath first.</summary>
            public string Target;
            /// <summary>Path relative to the cache (copies into the cache).</summary>
            public string FilePath;
            public string ResId;
            public string Md5 = "";
            public bool Overwrite = true;
        }

        private static bool Same(FileCacheData c, ResCacheData r)
        {
            if (c.ResourceId != r.m_ResID || c.IsLogo != r.m_IsLogo) return false;
            return c.IsLogo || (c.LodValue == r.m_LodValue && c.Category == r.m_Category && c.Platform == r.m_Platform);
        }

        private static LODValue ParseLod(string text)
        {
            try
            {
                return (LODValue)Enum.Parse(typeof(LODValue), text);
            }
            catch (Exception)
            {
                return LODValue.LOD0;
            }
        }

        /// <summary>Starts the worker; intoCache: items go to temp/TASK/FilePath, moved into place by MoveIntoCache.</summary>
        private void Start(string taskID, List<CopyItem> items, bool intoCache, CopyCallBack done)
        {
            var param = new CopyFileParam { TaskId = taskID };
            lock (_tasks) _tasks[taskID] = param;
            string temp = _cacheMgr.DataPath + TempFolder + taskID + "/";
            if (intoCache)
                foreach (var item in items) item.Target = temp + item.FilePath;
            var thread = new Thread(() =>
            {
                Copy(param, items);
                if (param.Status != CopyStatus.Success) TryDelete(temp);
                lock (_mainThread) _mainThread.Enqueue(() =>
                {
                    done(param);
                    if (intoCache) TryDelete(temp);
                });
            })
            {
                IsBackground = true,
                Name = "LocalFileCache_" + taskID
            };
            thread.Start();
        }

        private static void Copy(CopyFileParam param, List<CopyItem> items)
        {
            try
            {
                var files = new List<KeyValuePair<string, string>>();
                foreach (var item in items)
                {
                    if (Directory.Exists(item.Source))
                    {
                        foreach (var f in Directory.GetFiles(item.Source, "*", SearchOption.AllDirectories))
                            files.Add(new KeyValuePair<string, string>(f, item.Target + f.Substring(item.Source.Length)));
                    }
                    else if (File.Exists(item.Source))
                    {
                        files.Add(new KeyValuePair<string, string>(item.Source, item.Target));
                    }
                    else
                    {
                        throw new FileNotFoundException(item.Source + " 文件不存在");
                    }
                }
                param.TotalBytes = Math.Max(1, files.Sum(f => new FileInfo(f.Key).Length));
                param.Status = CopyStatus.Copying;
                var buffer = new byte[81920];
                foreach (var item in items.Where(i => !i.Overwrite))
                    files.RemoveAll(f => f.Value.StartsWith(item.Target) && File.Exists(f.Value));
                foreach (var file in files)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file.Value));
                    using (var input = File.OpenRead(file.Key))
                    using (var output = File.Create(file.Value))
                    {
                        int n;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (param.IsStop)
                            {
                                param.ErrMsg = "任务已停止";
                                param.Status = CopyStatus.Stop;
                                return;
                            }
                            output.Write(buffer, 0, n);
                            param.CopiedBytes += n;
                        }
                    }
                }
                foreach (var item in items.Where(i => i.ResId != null && File.Exists(i.Target)))
                    item.Md5 = Md5(item.Target);
                param.Status = CopyStatus.Success;
            }
            catch (Exception e)
            {
                param.ErrMsg = e.Message;
                param.Status = CopyStatus.Failded;
            }
        }

        /// <summary>Moves a copied item from temp/ to its place in the cache, replacing what was there.</summary>
        private void MoveIntoCache(string taskID, CopyItem item)
        {
            string target = _cacheMgr.DataPath + item.FilePath;
            if (File.Exists(target)) File.Delete(target);
            else if (Directory.Exists(target)) Directory.Delete(target, true);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (Directory.Exists(item.Target)) Directory.Move(item.Target, target);
            else File.Move(item.Target, target);
        }

        private static void TryDelete(string folder)
        {
            try
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            catch (Exception)
            {
            }
        }

        private static string Md5(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}

namespace GarreLor.VLResManagement.JsonFile
{
    /// <summary>Marks the namespace, which ResFactory imports; nothing in the tree calls into it.</summary>
    internal static class NamespaceMarker { }
}
