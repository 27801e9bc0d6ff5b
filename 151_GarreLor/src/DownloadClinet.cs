/*
 * Queues file downloads by id, merges requests whose URLs normalize to the same key, and runs each
 * download on its own background thread. AddDownloadTask records id to url in UrlDic and adds the
 * id to IdDic under the key. It then registers the callback and either reuses an existing entry in
 * AllDownloadDic or queues a new Waiting entry. Update must be called repeatedly: it samples
 * speed, starts at most one queued task per call with Important ones first, and then has
 * ExcuteCallback fire and remove the callbacks of ids whose entry has reached Success, Failded or
 * Stop. The public queries all resolve an id through UrlDic and GetKey to the shared entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GarreLor
{
    internal partial class DownloadClinet
    {
        /// <summary>
        /// Speed sampling in Update runs only while this is on; otherwise AllDownloadSpeed keeps
        /// its last value.
        /// </summary>
        public void SetSpeedCalculate(bool isOpen)
        {
            this.isOpenSpeed = isOpen;
        }
        public DownloadClinet()
        {
            AllDownloadDic = new Dictionary<string, DownloadClientData>();
            CallBackDic = new Dictionary<string, DownloadCallBack>();
            IdDic = new Dictionary<string, List<string>>();
            DownloadQuene = new List<DownloadClientData>();
            UrlDic = new Dictionary<string, string>();
            time = System.DateTime.Now;
        }

        /// <summary>
        /// Meant to be called every frame on one thread: it samples the total speed, starts at most
        /// one queued task, and then delivers finished callbacks.
        /// </summary>
        public void Update()
        {
            if (isOpenSpeed)
            {
                DateTime now = DateTime.Now;
                var timeSlot = (int)(now - time).TotalMilliseconds;
                // Sampling at least 300 ms apart smooths the rate, and the *1000 makes it per
                // second. For example, sums of 300000 and then 600000 over 300 ms give (600000 -
                // 300000) * 1000 / 300 = 1000000.
                if (timeSlot >= 300)
                {
                    lock (locker)
                    {
                        //计算网速
                        long sum = 0;
                        List<string> keys = new List<string>(AllDownloadDic.Keys);
                        foreach (string key in keys)
                        {
                            if (AllDownloadDic[key] != null)
                            {
                                sum += AllDownloadDic[key].DownloadedSize;
                            }
                        }

                        AllDownloadSpeed = (sum - prevSumSize) * 1000 / timeSlot;
                        prevSumSize = sum;

                        time = now;
                    }
                }
            }
            
            // A start is considered while CurDownloadCount is at most MaxDownloadCount. The loop
            // below takes the first Important entry whatever the non-important limit, so important
            // work can start while ordinary tasks are still running.
            if (CurDownloadCount <= MaxDownloadCount && DownloadQuene.Count > 0)
            {
                bool isImportant = false; ;
                for (int i = 0; i < DownloadQuene.Count; i++)
                {
                    //主要 针对地图。使一个场景下，地图随便打开都优先下载。
                    if (DownloadQuene[i].Important)
                    {
                        isImportant = true;
                        var tempData = DownloadQuene[i];
                        DownloadQuene.RemoveAt(i);
                        Download(tempData.Url);
                        break;
                    }
                    
                }
                // Ordinary tasks start from the head of the queue only while fewer than
                // MaxNoImportantDownloadCount are running, which leaves the remaining slots for
                // important ones.
                if (!isImportant && CurDownloadCount < MaxNoImportantDownloadCount)
                {
                    var tempData = DownloadQuene[0];
                    DownloadQuene.RemoveAt(0);
                    Download(tempData.Url);
                }
            }

            ExcuteCallback();
        }

        /// <summary>
        /// Several ids may share one download: the id joins the list for the normalized key, and an
        /// existing entry for that key is reused instead of being queued again. A Failded entry
        /// answers at once with its stored error, and a Waiting or Downloading one just gains this
        /// callback. A Stop or Success entry, a null entry or a missing entry leads to a fresh
        /// Waiting entry with five retries, which replaces the old one in AllDownloadDic.
        /// </summary>
        public void AddDownloadTask(string id, string url, string localPath, DownloadCallBack callback, bool important)
        {
            var data = new DownloadClientData(id, url, localPath);
            UrlDic[id] = url;
            string key = GetKey(url);
            //注册Id(一个url可能下载多次，这样避免冲突)
            if (IdDic.ContainsKey(key))
            {
                var list = IdDic[key];
                if (!list.Contains(id))
                {
                    list.Add(id);
                    IdDic[key] = list;
                }
            }
            else
            {
                IdDic[key] = new List<string> { id };
            }

            //查看该url是否已经存在（由于多线程不确定性，可能之前的下载已经完成）
            if (AllDownloadDic.ContainsKey(key))
            {
                var tempData = AllDownloadDic[key];
                if (tempData == null)
                {
                    AllDownloadDic.Remove(key);
                }
                else
                {
                    var status = tempData.Status;
                    //失败了， 立即回调，防止流程等待
                    if (status == DownloadStatus.Failded)
                    {
                        // The callback receives tempData.Id, the id that created the shared entry,
                        // which may differ from the id passed in.
                        callback(tempData.Id, tempData.ErrorMessage, status.ToString(), tempData.LocalPath);
                        return;
                    }
                    //等待，下载中， 加入回调
                    else if (status != DownloadStatus.Stop && status != DownloadStatus.Success)
                    {
                        //等待回调
                        lock (locker)
                        {
                            CallBackDic[id] = callback;
                        }
                        return;
                    }
                }

            }

            //加入回调
            lock (locker)
            {
                CallBackDic[id] = callback;
            }
            //开始下载
            data.Status = DownloadStatus.Waiting;
            data.ErrorMessage = "";
            data.RetryTimes = 5;
            //标记任务不是停止的
            data.IsTaskStop = false;
            //是否是加载场景必须资源
            data.Important = important;
            DownloadQuene.Add(data);

            SaveDownloadDataToDic(key, data);
        }

        private void Download(string url)
        {
            // The slot is counted before the thread starts, so the next Update already sees it
            // taken.
            CurDownloadCount++;
            var thread = new Thread(new ParameterizedThreadStart(TDownload))
            {
                IsBackground = true,
                Name = "Download_" + url
            };
            thread.Start(url);
        }

        public long GetDownloadSpeed(string id)
        {
            if (UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                var data = GetDownloadDataInner(url);
                if (data == null)
                {
                    return 0;
                }
                return data.DownloadSpeed;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Only Waiting gives 0 and only Downloading gives a fraction; Success, Failded and Stop
        /// all give 1. For 512 of 2048 downloaded the result is Math.Round(0.25, 2) = 0.25, and a
        /// file size below 1 gives 0.
        /// </summary>
        public float GetDownloadProgress(string id)
        {
            string status = GetDownloadStatus(id);
            if (status == DownloadStatus.Waiting.ToString())
            {
                return 0;
            }
            if (status == DownloadStatus.Downloading.ToString())
            {
                float downloadSize = GetDownloadSize(id);
                float fileSize = GetFileSize(id);
                if (fileSize < 1)
                {
                    return 0f;
                }
                return (float)Math.Round(Math.Min(downloadSize / fileSize, 1), 2);
            }
            //Success or Failed
            return 1;
        }

        /// <summary>
        /// An empty id, an unknown id and a removed entry all read as Waiting, so a caller cannot
        /// tell a never-added task from a queued one.
        /// </summary>
        public string GetDownloadStatus(string id)
        {
            if (!string.IsNullOrEmpty(id) && UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                var data = GetDownloadDataInner(url);
                if (data == null)
                {
                    return DownloadStatus.Waiting.ToString();
                }
                return data.Status.ToString();
            }
            return DownloadStatus.Waiting.ToString();
        }

        /// <summary>
        /// The stop flag is set on the entry that every id with the same key shares, and all queued
        /// entries for that key are dropped. Stopping one id therefore also stops the ids that
        /// share it.
        /// </summary>
        public void StopDownloadTask(string id)
        {
            if (!string.IsNullOrEmpty(id) && UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                var data = GetDownloadDataInner(url);
                if (data == null)
                {
                    return;
                }
                data.IsTaskStop = true;
                AllDownloadDic[GetKey(url)] = data;
                RemoveQuene(url);
            }
        }

        /// <summary>
        /// Marks every tracked entry Stop so ExcuteCallback reports them, empties the queue and
        /// resets the running count to 0.
        /// </summary>
        public void StopAllDownloadTask()
        { 
            CurDownloadCount = int.MaxValue;
            //取消等待队列中的task
            List<string> keys = new List<string>(AllDownloadDic.Keys);
            foreach (string key in keys)
            {
                AllDownloadDic[key].Status = DownloadStatus.Stop;
            }
            DownloadQuene.Clear();
            CurDownloadCount = 0;
        }

        /// <summary>
        /// Entries still Downloading are kept, and a Waiting entry is also removed from the queue.
        /// UrlDic, IdDic and CallBackDic are left as they are.
        /// </summary>
        public void RemoveDownloadData(string id)
        {
            if (!string.IsNullOrEmpty(id) && UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                var data = GetDownloadDataInner(url);
                if (data != null && data.Status != DownloadStatus.Downloading)
                {
                    string key = GetKey(url);
                    lock (locker)
                    {
                        AllDownloadDic.Remove(key);
                    }
                    if (data.Status == DownloadStatus.Waiting)
                    {
                        RemoveQuene(url);
                    }
                }
            }
        }

        private DownloadClientData GetDownloadDataInner(string url)
        {
            string key = GetKey(url);
            if (!AllDownloadDic.ContainsKey(key))
            {
                return null;
            }
            return AllDownloadDic[key];
        }

        private void SaveDownloadDataToDic(string key, DownloadClientData data)
        {
            lock (locker)
            {
                AllDownloadDic[key] = data;
            }
        }

        /// <summary>
        /// When "/static/" starts after position 36, the 37 characters just before it are removed,
        /// so URLs that differ only in those characters map to the same key. Any other URL is its
        /// own key. For a URL whose "/static/" starts at index 50, characters 13 through 49 are
        /// dropped.
        /// </summary>
        private string GetKey(string url)
        {
            int index = url.IndexOf("/static/");
            if (index > 36)
            {
                url = url.Substring(0, index - 37) + url.Substring(index, url.Length - index);
            }
            return url;
        }

        /// <summary>
        /// Rebuilds the queue without any entry whose normalized key matches that of url, so every
        /// duplicate queued for the same key is removed.
        /// </summary>
        private void RemoveQuene(string url)
        {
            var temp = new List<DownloadClientData>();
            foreach (var data in DownloadQuene)
            {
                if (GetKey(data.Url) != GetKey(url))
                {
                    temp.Add(data);
                }
            }
            DownloadQuene = temp;
        }

        private void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private string GetFloderPath(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            return fileInfo.DirectoryName;
        }

        private long GetDownloadSize(string id)
        {
            if (UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                var data = GetDownloadDataInner(url);
                if (data == null)
                {
                    return 0;
                }
                return data.DownloadedSize;
            }
            return 0;
        }

        private long GetFileSize(string id)
        {
            if (UrlDic.ContainsKey(id))
            {
                string url = UrlDic[id];
                var data = GetDownloadDataInner(url);
                if (data == null)
                {
                    return 0;
                }
                return data.FileSize;
            }
            return 0;
        }

        /// <summary>
        /// Runs under locker, so callbacks execute while the lock is held and must not wait on a
        /// thread that needs it. Each id's callback is removed after it fires, giving one call per
        /// registration. The entries stay in AllDownloadDic and their id lists stay in IdDic.
        /// </summary>
        private void ExcuteCallback()
        {
            lock (locker)
            {
                List<string> keys = new List<string>(AllDownloadDic.Keys);
                foreach (var key in keys)
                {
                    var data = AllDownloadDic[key];
                    if (data == null)
                    {
                        return;
                    }

                    if (data.Status == DownloadStatus.Success || data.Status == DownloadStatus.Failded || data.Status == DownloadStatus.Stop)
                    {
                        //根据id，获取该url所有需要回调的id
                        if (IdDic.ContainsKey(key))
                        {
                            var list = IdDic[key];
                            if (list != null && list.Count > 0)
                            {
                                foreach (var id in list)
                                {
                                    //移除回调事件
                                    if (CallBackDic.ContainsKey(id))
                                    {
                                        var callback = CallBackDic[id];
                                        if (callback != null)
                                        {
                                            callback(data.Id, data.ErrorMessage, data.Status.ToString(), data.LocalPath);
                                            CallBackDic.Remove(id);
                                        }

                                    }
                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Entries keyed by GetKey(url) and shared by all ids whose URLs normalize alike; values
        /// may be null, and the readers check for that.
        /// </summary>
        private Dictionary<string, DownloadClientData> AllDownloadDic;

        /// <summary>
        /// The pending callback for each id, removed once it has fired.
        /// </summary>
        private Dictionary<string, DownloadCallBack> CallBackDic;

        /// <summary>
        /// Maps each normalized key to every id that requested it; ExcuteCallback walks this to
        /// notify all of them.
        /// </summary>
        private Dictionary<string, List<string>> IdDic;

        /// <summary>
        /// Maps each id to the raw URL it was added with; the public queries resolve ids through
        /// this and then GetKey.
        /// </summary>
        private Dictionary<string, string> UrlDic;

        /// <summary>
        /// Tasks waiting to start, in request order; Update takes from it.
        /// </summary>
        private List<DownloadClientData> DownloadQuene;

        /// <summary>
        /// Time and downloaded total of the previous speed sample.
        /// </summary>
        private DateTime time;
        private long prevSumSize;

        public long AllDownloadSpeed;

        /// <summary>
        /// Number of started downloads; Download raises it.
        /// </summary>
        private int CurDownloadCount;

        private bool isOpenSpeed;
        //锁
        private object locker = new object();
        //同时下载一个文件任务数量
        //每个周期最多只能拥有 4 个类型同时下载(共用4个类型下载)
        private int MaxDownloadCount = 4;

        //每个周期最多只能拥有 2 个非重要类型任务的同时下载
        private int MaxNoImportantDownloadCount = 2;

    }
}
