/*
 * Tracks downloads keyed by a normalized url and reports their status, progress and speed; also
 * holds the plugin JSON model and a byte-based progress aggregator. Callers register work with
 * DownloadClinet.AddDownloadTask and then poll by id. UrlDic maps each id to a url, GetKey turns
 * that url into the key of the shared entry in AllDownloadDic, and IdDic lists every id waiting on
 * that key. Update must be called repeatedly: it samples speed, starts at most one queued download
 * per call on a background thread, then fires callbacks for entries in Success, Failded or Stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using HTTPClient.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading;

namespace GarreLor
{
    /// <summary>
    /// 获取插件完成回调
    /// </summary>
    internal delegate void GetPluginFinished(PluginBody info, string error);

    /// <summary>
    /// Completion callback: the entry's id, its ErrorMessage (empty unless set), the status name
    /// from DownloadStatus.ToString() such as "Success" or "Failded", and the local path.
    /// </summary>
    internal delegate void DownloadCallBack(string id, string error, string status, string localPath);

    /// <summary>
    /// 下载状态
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// 下载任务等待
        /// </summary>
        Waiting = 0,

        /// <summary>
        /// 文件下载中
        /// </summary>
        Downloading = 1,

        /// <summary>
        /// 下载完成
        /// </summary>
        Success = 2,

        /// <summary>
        /// 下载失败
        /// </summary>
        Failded = 3,

        /// <summary>
        /// 停止下载
        /// </summary>
        Stop = 4
    }

    #region 插件数据
    /// <summary>
    /// Plugin record mapped from JSON by Newtonsoft using the snake_case names in each
    /// JsonProperty; every field, times included, is a plain string.
    /// </summary>
    [Serializable]
    internal class PluginBody
    {
        /// <summary>
        /// id
        /// </summary>
        [JsonProperty("id")]
        public string Id;

        /// <summary>
        /// 版本号
        /// </summary>
        [JsonProperty("version")]
        public string Version;

        /// <summary>
        /// 构建版本号
        /// </summary>
        [JsonProperty("build_version")]
        public string BuildVersion;

        /// <summary>
        /// 更新原因
        /// </summary>
        [JsonProperty("change_reason")]
        public string ChangeReason;

        /// <summary>
        /// 插件源文件
        /// </summary>
        [JsonProperty("source_file")]
        public string SourceFile;

        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("status")]
        public string Status;

        /// <summary>
        /// 插件ID,插件对应的唯一id
        /// </summary>
        [JsonProperty("plugin_id")]
        public string PluginId;

        /// <summary>
        /// 插件创建人
        /// </summary>
        [JsonProperty("creator")]
        public string Creator;

        /// <summary>
        /// 插件更新人
        /// </summary>
        [JsonProperty("changer")]
        public string Changer;

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public string CreateTime;

        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty("update_time")]
        public string UpdateTime;
    }

    #endregion

    #region 进度管理
    /// <summary>
    /// Latest cumulative byte count reported for one task id, starting at zero.
    /// </summary>
    internal class DownloadedData
    {
        public string taskId;
        public double downloadedBytes;

        public DownloadedData(string _id)
        {
            this.taskId = _id;
            this.downloadedBytes = 0;
        }
    }

    /// <summary>
    /// Aggregates one resource's progress across several tasks. Each task's latest cumulative byte
    /// count is kept in listTasks, and the sum over tasks is divided by totalDownloadBytes.
    /// </summary>
    internal class ResProgressData
    {
        public double downloadedBytes; //task过程中已下载的数据大小，单位字节

        public double totalDownloadBytes;//需要下载的总数据大小，单位字节

        /// <summary>
        /// Fraction from 0 to 1, rounded to two decimals; only UpdateProgressData recomputes it.
        /// </summary>
        public double progress;//该资源的进度

        public List<DownloadedData> listTasks = new List<DownloadedData>(); //各task的已下载数据

        /// <summary>
        /// Serializes AddDownloadTask and UpdateProgressData, so concurrent callers cannot
        /// interleave list changes with updates to the sum.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Starts with nothing downloaded; totalBytes is the divisor for every later progress
        /// value.
        /// </summary>
        public ResProgressData(double totalBytes)
        {
            downloadedBytes = 0;
            totalDownloadBytes = totalBytes;
            progress = 0;
        }

        /// <summary>
        /// Adds a zero-byte entry for id. There is no duplicate check, so each call adds another
        /// entry.
        /// </summary>
        public void AddDownloadTask(string id)
        {
            lock (locker)
            {
                DownloadedData data = new DownloadedData(id);
                listTasks.Add(data);
            }
        }

        /// <summary>
        /// newBytes is the task's cumulative total, not a delta: the task's old contribution is
        /// subtracted and the new one added. Example: total 1000, task A had 200 and the sum was
        /// 200; reporting A at 500 gives temp 0, sum 500 and progress 0.5. An id with no entry
        /// changes nothing.
        /// </summary>
        public void UpdateProgressData(string id, int newBytes)
        {
            lock (locker)
            {
                double temp = downloadedBytes;
                if (listTasks != null && listTasks.Count != 0)
                {
                    for (int i = 0; i < listTasks.Count; i++)
                    {
                        if (listTasks[i].taskId == id)
                        {
                            temp = temp - listTasks[i].downloadedBytes;
                            listTasks[i].downloadedBytes = newBytes;
                            downloadedBytes = temp + newBytes;
                            // Clamped to 1, so a sum past the total never exceeds 100%. With a
                            // total of 0, any positive sum divides to infinity and is clamped to
                            // 1.
                            double process = Math.Min((float)downloadedBytes / totalDownloadBytes, 1);
                            // Rounds to two decimals; for example, 0.4567 becomes 0.46.
                            process = (float)Math.Round(process, 2);
                            this.progress = (float)process;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 下载客户端
    /// <summary>
    /// 下载客户端
    /// </summary>
    internal partial class DownloadClinet
    {
        /// <summary>
        /// Guards AllDownloadDic and CallBackDic in the methods that take it, as well as the speed
        /// pass and the callback pass in Update.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Entries keyed by GetKey(url), so requests whose urls normalize to the same key share one
        /// DownloadClientData, one status and one download.
        /// </summary>
        private Dictionary<string, DownloadClientData> AllDownloadDic;
        /// <summary>
        /// Completion callbacks keyed by caller id; each one is removed once it has fired.
        /// </summary>
        private Dictionary<string, DownloadCallBack> CallBackDic;
        /// <summary>
        /// Maps a normalized key to every caller id that asked for it, so one finished entry can
        /// fan out to all waiting callbacks.
        /// </summary>
        private Dictionary<string, List<string>> IdDic;
        /// <summary>
        /// Maps a caller id to the last url it registered. Every id-based query goes id to url, url
        /// to GetKey(url), and key to entry.
        /// </summary>
        private Dictionary<string, string> UrlDic;
        /// <summary>
        /// Pending entries in arrival order; Update takes important entries first and otherwise the
        /// head.
        /// </summary>
        private List<DownloadClientData> DownloadQuene;
        /// <summary>
        /// Time of the last speed sample.
        /// </summary>
        private DateTime time;
        /// <summary>
        /// Sum of DownloadedSize at the last sample, subtracted to get the bytes added since then.
        /// </summary>
        private long prevSumSize;
        /// <summary>
        /// Start limits used by Update: important entries can start while CurDownloadCount is at
        /// most 4, other entries only while it is below MaxNoImportantDownloadCount.
        /// </summary>
        private int MaxDownloadCount = 4;
        private int MaxNoImportantDownloadCount = 2;
        /// <summary>
        /// Download increments this when it starts a thread, and StopAllDownloadTask resets it to
        /// 0.
        /// </summary>
        private int CurDownloadCount = 0;
        /// <summary>
        /// Update samples speed only when SetSpeedCalculate has turned this on.
        /// </summary>
        private bool isOpenSpeed = false;
        /// <summary>
        /// Scratch list for the speed pass; it is filled and cleared on each sample.
        /// </summary>
        private List<string> keys;
        /// <summary>
        /// Scratch list for ExcuteCallback, filled with a snapshot of AllDownloadDic keys and
        /// cleared at the end of the pass.
        /// </summary>
        private List<string> tmpkeys;


        /// <summary>
        /// Bytes per second across all entries, refreshed at most once every 300 ms and only while
        /// speed sampling is on.
        /// </summary>
        public long AllDownloadSpeed;//这是当前用户使用的所有下载速度
        public void SetSpeedCalculate(bool isOpen)
        {
            isOpenSpeed = isOpen;
        }

        /// <summary>
        /// Speed sampling is off by default. The first sample measures from construction time
        /// against a previous sum of zero.
        /// </summary>
        public DownloadClinet()
        {
            this.AllDownloadDic = new Dictionary<string, DownloadClientData>();
            CallBackDic = new Dictionary<string, DownloadCallBack>();
            IdDic = new Dictionary<string, List<string>>();
            DownloadQuene = new List<DownloadClientData>();
            UrlDic = new Dictionary<string, string>();
            time = DateTime.Now;
            keys = new List<string>();
            tmpkeys = new List<string>();

        }

        /// <summary>
        /// 下载客户端当做一个循环体
        /// </summary>
        /// 
        public void Update()
        {
            // Samples at most every 300 ms: bytes added across all entries since the last sample,
            // scaled to per second. Example: if the sum grows by 600,000 in 300 ms, speed is
            // 600,000 * 1000 / 300 = 2,000,000.
            if (isOpenSpeed)
            {
                DateTime tmpTmie = DateTime.Now;
                int Interval = (int)(tmpTmie - time).TotalMilliseconds;
                if (Interval >= 300)
                {
                    lock (locker)
                    {
                        long currSumSize = 0;
                        if (AllDownloadDic.Count != 0)
                        {
                            // Copies the keys into the scratch list first, then sums
                            // DownloadedSize by key, skipping null entries.
                            foreach (KeyValuePair<string, DownloadClientData> tmp in AllDownloadDic)
                            {
                                keys.Add(tmp.Key);
                            }
                            for (int i = 0; i < keys.Count; i++)
                            {
                                if (AllDownloadDic[keys[i]] != null)
                                {
                                    currSumSize += AllDownloadDic[keys[i]].DownloadedSize;
                                }
                            }
                        }
                        // Interval is at least 300 here, so the division is never by zero.
                        AllDownloadSpeed = (currSumSize - prevSumSize) * 1000 / Interval;
                        prevSumSize = currSumSize;
                        time = tmpTmie;
                        keys.Clear();
                    }

                }
            }
            //当下载队列中有任务时
            if (CurDownloadCount <= MaxDownloadCount && DownloadQuene.Count > 0)
            {
                // Reached only while CurDownloadCount is at most MaxDownloadCount. At most one
                // download starts per call: the first queued important entry if there is one,
                // otherwise the head of the queue.
                bool isExistImportant = false;
                //先下载重要资源
                for (int i = 0; i < DownloadQuene.Count; i++)
                {
                    if (DownloadQuene[i].Important)
                    {
                        isExistImportant = true;
                        DownloadClientData data = DownloadQuene[i];
                        DownloadQuene.RemoveAt(i);
                        Download(data.Url);
                        break;
                    }
                }
                //再下载非重要资源
                if (!isExistImportant && CurDownloadCount < this.MaxNoImportantDownloadCount)
                {
                    // Non-important entries wait while MaxNoImportantDownloadCount or more
                    // downloads are counted. For example, with the count at 2 and only normal
                    // entries queued, nothing starts.
                    DownloadClientData data = DownloadQuene[0];
                    DownloadQuene.RemoveAt(0);
                    Download(data.Url);
                }
            }
            //回调用户注册的事件
            ExcuteCallback();
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="id">下载任务Id</param>
        /// <param name="url">下载地址</param>
        /// <param name="localPath">本地存储地址</param>
        /// <param name="callback">下载回调</param>
        /// <param name="important">是否优先下载</param>
        public void AddDownloadTask(string id, string url, string localPath, DownloadCallBack callback, bool important)
        {
            // Built up front, but queued only when no live entry already covers this key.
            DownloadClientData data = new DownloadClientData(id, url, localPath);
            // A later call with the same id replaces its url, so queries by id follow the newest
            // url.
            UrlDic[id] = url;
            // Different urls that normalize to the same key share one entry and one download.
            string key = GetKey(url);
            List<string> ids = new List<string>();
            //保存相同关键词的数据
            if (IdDic.ContainsKey(key))
            {
                // The stored list is updated in place, and an id already present is not added
                // twice.
                ids = IdDic[key];
                if (!ids.Contains(id))
                {
                    ids.Add(id);
                    IdDic[key] = ids;
                }
            }
            else
            {
                List<string> list = new List<string>();
                list.Add(id);
                ids = list;
                IdDic[key] = ids;
            }
            //当任务已存在并下载失败，立即回调，当任务已存在并正在下载或等待时将回调注册保存，等待下载完成后回调，当任务已存在并下载停止或完成则将回调注册保存，重新开始下载
            if (AllDownloadDic.ContainsKey(key))
            {
                // An existing entry for this key decides the outcome. Failded calls back at once
                // with the old error and queues nothing. Waiting or Downloading only registers the
                // callback for ExcuteCallback to fire later. Stop or Success falls through and
                // starts a fresh download.
                DownloadClientData datacache = AllDownloadDic[key];
                if (datacache != null)
                {
                    DownloadStatus status = datacache.Status;
                    if (status == DownloadStatus.Failded)
                    {
                        callback(datacache.Id, datacache.ErrorMessage, status.ToString(), datacache.LocalPath);
                        return;
                    }
                    if (status != DownloadStatus.Stop && status != DownloadStatus.Success)
                    {
                        lock (locker)
                        {
                            CallBackDic[id] = callback;
                        }
                        return;
                    }
                }
                else
                {
                    // A null placeholder is dropped and treated as no entry.
                    AllDownloadDic.Remove(key);
                }
            }
            lock (locker)
            {
                CallBackDic[id] = callback;
            }
            // Fresh entry: Waiting, empty error, a retry budget of 5, not stopped.
            data.Status = DownloadStatus.Waiting;
            data.ErrorMessage = "";
            data.RetryTimes = 5;
            data.IsTaskStop = false;
            data.Important = important;
            //将资源添加到下载队列
            DownloadQuene.Add(data);
            // Replaces any earlier Stop or Success entry for the key, so later queries see the new
            // one.
            SaveDownloadDataToDic(key, data);
        }

        /// <summary>
        /// 开启下载线程
        /// </summary>
        /// <param name="url"></param>
        private void Download(string url)
        {
            // Counted before the thread starts. The thread runs TDownload with the url as its
            // argument, and as a background thread it does not keep the process alive.
            CurDownloadCount++;
            Thread thread = new Thread(TDownload);
            thread.IsBackground = true;
            thread.Name = "Download_" + url;
            thread.Start(url);
        }

        /// <summary>
        /// 获取下载速度
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long GetDownloadSpeed(string id)
        {
            // Looks up by id through UrlDic and the normalized key; an unknown id or a missing
            // entry gives 0.
            if (UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                DownloadClientData datacache = GetDownloadDataInner(url);
                if (datacache == null) return 0l;
                return datacache.DownloadSpeed;
            }
            return 0l;
        }

        /// <summary>
        /// 获取已下载比率
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public float GetDownloadProgress(string id)
        {
            // Maps status to a fraction. Waiting, which includes unknown ids, gives 0. Downloading
            // gives downloaded size over file size. Success, Failded and Stop all give 1.
            string status = GetDownloadStatus(id);
            if (status == DownloadStatus.Waiting.ToString())
            {
                return 0f;
            }
            else if (status == DownloadStatus.Downloading.ToString())
            {
                float size = GetDownloadSize(id);
                float total = GetFileSize(id);
                // A file size under 1 gives 0 instead of a division by zero or by a fraction.
                if (total < 1)
                    return 0f;
                // Example: 350 of 1000 bytes gives 0.35; a size past the total is clamped to 1.
                return (float)Math.Round((float)Math.Min(size / total, 1.0f), 2);
            }
            else
            {
                return 1f;
            }
        }

        /// <summary>
        /// 获取下载状态
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDownloadStatus(string id)
        {
            // Null, empty or unregistered ids, and ids whose entry is gone, all report "Waiting",
            // the same string a queued task reports.
            if (!string.IsNullOrEmpty(id) && UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                DownloadClientData datacache = GetDownloadDataInner(url);
                if (datacache == null) return DownloadStatus.Waiting.ToString();
                return datacache.Status.ToString();
            }
            return DownloadStatus.Waiting.ToString();
        }

        /// <summary>
        /// 停止下载任务
        /// </summary>
        /// <param name="id"></param>
        public void StopDownloadTask(string id)
        {
            // The entry is shared by key, so stopping one id stops it for every id that asked for
            // the same resource.
            if (!string.IsNullOrEmpty(id) && UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                DownloadClientData datacache = GetDownloadDataInner(url);
                if (datacache == null) return;
                // The flags are set on the shared entry, so the next ExcuteCallback reports Stop
                // to every callback still registered for the key.
                datacache.IsTaskStop = true;
                datacache.Status = DownloadStatus.Stop;
                datacache.ErrorMessage = "下载任务停止";
                //重新保存更新状态
                SaveDownloadDataToDic(GetKey(url), datacache);
                //除了下载队列中的任务 下载中的任务不移除
                RemoveQuene(url);
            }
        }

        /// <summary>
        /// 停止所有下载任务
        /// </summary>
        public void StopAllDownloadTask()
        {
            // Raising the count above MaxDownloadCount makes Update's start condition false until
            // the reset at the end.
            CurDownloadCount = int.MaxValue;
            List<string> key = new List<string>(AllDownloadDic.Keys);
            foreach (string item in key)
            {
                // Every entry, finished ones included, is marked Stop, so the next ExcuteCallback
                // reports Stop to any callbacks still registered.
                AllDownloadDic[item].Status = DownloadStatus.Stop;
            }
            // Queued entries leave the queue but stay in AllDownloadDic, so their callbacks still
            // fire with Stop.
            DownloadQuene.Clear();
            //重置
            CurDownloadCount = 0;
        }

        /// <summary>
        /// 移除下载数据
        /// </summary>
        /// <param name="id"></param>
        public void RemoveDownloadData(string id)
        {
            // Downloading entries are left alone. Other entries leave AllDownloadDic, and Waiting
            // entries also leave the queue. UrlDic, IdDic and callbacks are kept.
            if (!string.IsNullOrEmpty(id) && UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                DownloadClientData datacache = GetDownloadDataInner(url);
                if (datacache != null)
                {
                    if (datacache.Status != DownloadStatus.Downloading)
                    {
                        string cachekey = GetKey(url);
                        lock (locker)
                        {
                            AllDownloadDic.Remove(cachekey);
                        }
                        if (datacache.Status == DownloadStatus.Waiting)
                        {
                            RemoveQuene(url);
                        }
                    }

                }
            }
        }

        #region private

        /// <summary>
        /// 返回下载数据内部调用
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private DownloadClientData GetDownloadDataInner(string url)
        {
            // This lookup goes through GetKey, so two urls that normalize alike return the same
            // entry.
            string key = GetKey(url);
            if (!AllDownloadDic.ContainsKey(key))
            {
                return null;
            }
            //根据资源辨识码获取
            return AllDownloadDic[key];
        }

        /// <summary>
        /// 保存下载数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        private void SaveDownloadDataToDic(string key, DownloadClientData data)
        {
            // Inserts or replaces under the lock.
            lock (locker)
            {
                AllDownloadDic[key] = data;
            }
        }

        /// <summary>
        /// 获取资源辨识码
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string GetKey(string url)
        {
            // Cuts the 37 characters just before "/static/" when more than 36 characters come
            // ahead of it. Otherwise, including when "/static/" is absent (index -1), the url is
            // returned unchanged. Example: with "/static/" at index 50, characters 13 to 49 are
            // dropped, and 0 to 12 plus everything from 50 on are kept.
            int index = url.IndexOf("/static/");
            if (index > 36)
            {
                url = url.Substring(0, index - 37) + url.Substring(index, url.Length - index);
            }
            return url;
        }

        /// <summary>
        /// 移除队列
        /// </summary>
        /// <param name="url"></param>
        private void RemoveQuene(string url)
        {
            // Rebuilds the queue without each entry whose key matches, so all queued entries
            // sharing the key leave together.
            List<DownloadClientData> newDownloadQ = new List<DownloadClientData>();
            foreach (var item in DownloadQuene)
            {
                if (GetKey(item.Url) != GetKey(url))
                {
                    newDownloadQ.Add(item);
                }
            }
            DownloadQuene = newDownloadQ;
        }

        /// <summary>
        /// 删除下载文件
        /// </summary>
        /// <param name="path"></param>
        private void DeleteFile(string path)
        {
            // Deletes only when the file exists; any exception from File.Delete is rethrown to the
            // caller.
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string GetFloderPath(string filePath)
        {
            // Returns the containing directory of filePath as FileInfo.DirectoryName reports it.
            FileInfo fi = new FileInfo(filePath);
            return fi.DirectoryName;
        }

        /// <summary>
        /// 获取当前已下载大小
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private long GetDownloadSize(string id)
        {
            // Reads DownloadedSize from the shared entry; 0 when the id or the entry is unknown.
            if (UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                DownloadClientData dataCache = GetDownloadDataInner(url);
                if (dataCache == null) return 0;
                return dataCache.DownloadedSize;
            }
            return 0;
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private long GetFileSize(string id)
        {
            // Reads FileSize from the shared entry; 0 when the id or the entry is unknown.
            if (UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                DownloadClientData dataCache = GetDownloadDataInner(url);
                if (dataCache == null) return 0;
                return dataCache.FileSize;
            }
            return 0;
        }

        /// <summary>
        /// 回调用户事件
        /// </summary>
        private void ExcuteCallback()
        {
            // Runs on the thread that calls Update, and callbacks run while the lock is held.
            lock (locker)
            {
                if (AllDownloadDic.Count != 0)
                {
                    // Keys are snapshotted first. Each entry in Success, Failded or Stop then fans
                    // out to every id listed under its key in IdDic.
                    foreach (KeyValuePair<string, DownloadClientData> tmp in AllDownloadDic)
                    {
                        tmpkeys.Add(tmp.Key);
                    }

                    for (int i = 0; i < tmpkeys.Count; i++)
                    {
                        DownloadClientData datacache = AllDownloadDic[tmpkeys[i]];
                        if (datacache == null) return;
                        if (datacache.Status == DownloadStatus.Success || datacache.Status == DownloadStatus.Failded || datacache.Status == DownloadStatus.Stop)
                        {
                            if (IdDic.ContainsKey(tmpkeys[i]))
                            {
                                List<string> ids = IdDic[tmpkeys[i]];
                                if (ids != null && ids.Count > 0)
                                {
                                    for (int j = 0; j < ids.Count; j++)
                                    {
                                        if (CallBackDic.ContainsKey(ids[j]))
                                        {
                                            DownloadCallBack callback = CallBackDic[ids[j]];
                                            if (callback != null)
                                            {
                                                // Every callback receives the entry's own Id, the id
                                                // that created the shared entry, which can differ
                                                // from the id it was registered under.
                                                callback(datacache.Id, datacache.ErrorMessage, datacache.Status.ToString(), datacache.LocalPath);
                                                // Removed after firing, so each registration fires
                                                // once; later passes find no callback left for that
                                                // id.
                                                CallBackDic.Remove(ids[j]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Clears the snapshot for the next pass.
                    tmpkeys.Clear();
                }

            }

        }
        #endregion
    }
    #endregion

    #region Get New Progress
    /// <summary>
    /// Bundles one task's progress callback, a GetProgressIsSuccess delegate and the float
    /// batchpregress, each stored as given.
    /// </summary>
    internal class UseTaskIdGetProgress
    {
        //保存一个服务于单个task的下载进度回调
        public Action<DownloadProgress> progress;
        public GetProgressIsSuccess isSuccess;
        public float batchpregress;

        public UseTaskIdGetProgress(Action<DownloadProgress> progress, GetProgressIsSuccess isSuccess, float batchpregress)
        {
            this.progress = progress;
            this.isSuccess = isSuccess;
            this.batchpregress = batchpregress;
        }

    }

    #endregion
}
