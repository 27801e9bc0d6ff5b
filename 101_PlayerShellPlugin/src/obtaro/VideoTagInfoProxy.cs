/*
 * Keeps per-video chapter lists in memory and moves them to and from JSON tag files with
 * Newtonsoft.Json. FileUtils does the raw reads and writes and reports failure as false instead of
 * throwing. Singleton gives VideoTagInfoProxy one shared instance, created lazily. The proxy
 * caches one VideoTagInfo per file name: CurrentVideoName picks the entry that the add, find,
 * delete and save members act on, and CurrentFolderPath picks where SaveToFile writes. Data is
 * loaded with ReadFilesToCache, edited through the current name, and written back with SaveToFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayerShellPlugin.Common.Log;
using UnityEngine;
using Object = System.Object;

namespace obtaro
{
    public static class FileUtils
    {
        public static bool ReadConfigFile(string path, out string jsonText)
        {
            // Callers get an empty string, not null, whenever false is returned.
            jsonText = "";
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }

                // Read-only access with FileShare.Read lets other readers open the file at the
                // same time.
                var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                var sr = new StreamReader(fs);
                jsonText = sr.ReadToEnd();

                sr.Close();
                fs.Close();
            }
            catch (Exception )
            {
                return false;
            }

            return true;
        }

        public static bool WriteFile(string path, string text)
        {
            try
            {
                // FileMode.Create makes a new file or truncates an existing one, so the old
                // contents are replaced.
                var fileStream = new FileStream(path, FileMode.Create);
                var sw = new StreamWriter(fileStream);
                // WriteLine adds a line break after the text; the JSON parser ignores that
                // trailing whitespace.
                sw.WriteLine(text);

                sw.Close();
                fileStream.Close();
            }
            catch (Exception )
            {
                return false;
            }

            return true;
        }

        public static FileInfo[] GetVideoTagFileInfo(string directoryPath, string searchPattern)
        {
            var directoryInfo = new DirectoryInfo(directoryPath);
            // Only the top directory is searched; DirectoryInfo.GetFiles throws if the directory
            // does not exist, and this method does not catch that.
            var fileInfos = directoryInfo.GetFiles(searchPattern);

            return fileInfos;
        }
    }

    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        private static readonly object _syslock = new object();

        public static T GetInstance()
        {
            // Double-checked locking: the lock is taken only while no instance exists, and the
            // second check stops two threads that both passed the first check from creating two
            // instances.
            if (_instance == null)
            {
                lock (_syslock)
                {
                    if (_instance == null)
                    {
                        // The new() constraint guarantees the public parameterless constructor
                        // this call needs.
                        _instance = Activator.CreateInstance<T>();
                    }
                }
            }

            return _instance;
        }
    }
}

namespace VideoTag
{
    #region 数据类型封装

    [Serializable]
    public class VideoTagInfo
    {
        /// <summary>
        /// 章节信息
        /// </summary>
        public List<Chapter> Chapters
        {
            get { return _chapters; }
            set { _chapters = value; }
        }

        /// <summary>
        /// Starts as an empty list so a new VideoTagInfo can take chapters at once; deserialization
        /// may put a different list in through the setter.
        /// </summary>
        private List<Chapter> _chapters = new List<Chapter>();
    }

    #endregion


    #region 数据逻辑

    /// <summary>
    /// 数据逻辑
    /// </summary>
    public class VideoTagInfoProxy : obtaro.Singleton<VideoTagInfoProxy>
    {
        private readonly Dictionary<string, VideoTagInfo> _videoTagInfos = new Dictionary<string, VideoTagInfo>();

        /// <summary>
        /// 当前视频文件名
        /// </summary>
        public string CurrentVideoName { get; set; }

        /// <summary>
        /// 当前被编辑的Tag文件夹路径
        /// </summary>
        public string CurrentFolderPath { get; set; }

        /// <summary>
        /// 得到当前选中的视频的打点数据
        /// </summary>
        /// <returns></returns>
        public VideoTagInfo GetCurrentTagInfo()
        {
            VideoTagInfo tagInfo = null;
            // CurrentVideoName must not be null, because Dictionary throws on a null key; an
            // unknown name leaves tagInfo null.
            _videoTagInfos.TryGetValue(CurrentVideoName, out tagInfo);

            return tagInfo;
        }

        /// <summary>
        /// 添加章节
        /// </summary>
        /// <param name="title">章节名字</param>
        /// <param name="beginTime">开始时间</param>
        public void AddVideoChapter(string title, long beginTime)
        {
            //查找是否有相同Title，有则返回该章节
            var tagInfo = GetCurrentTagInfo();

            // A video with no entry yet gets a fresh one, which is stored under CurrentVideoName
            // at the end.
            if (tagInfo == null)
            {
                tagInfo = new VideoTagInfo();
            }

            // Titles act as keys: e.g. with "Intro" at 0, adding "Intro" at 5000 moves that
            // chapter to 5000 instead of adding a second one.
            var chapter = tagInfo.Chapters.Find(item => item.Title == title);

            if (chapter != null)
            {
                //相同的标题不会添加进数据，只是修改其开始时间
                chapter.Title = title;
                chapter.BeginTime = beginTime;
            }
            else
            {
                chapter = new Chapter
                {
                    Title = title,
                    BeginTime = beginTime
                };
                tagInfo.Chapters.Add(chapter);
            }

            // Reassigning does nothing new for an existing entry, but it is what stores a newly
            // created one.
            _videoTagInfos[CurrentVideoName] = tagInfo;
        }

        public void AddVideoChapter(Chapter newChapter)
        {
            //查找是否有相同Title，有则返回该章节
            var tagInfo = GetCurrentTagInfo();

            if (tagInfo == null)
            {
                tagInfo = new VideoTagInfo();
            }

            var chapter = tagInfo.Chapters.Find(item => item.Title == newChapter.Title);

            if (chapter != null)
            {
                //相同的标题不会添加进数据，只是修改其开始时间
                chapter.Title = newChapter.Title;
                // On a title match only the values are copied, and newChapter itself is not kept.
                chapter.BeginTime = newChapter.BeginTime;
            }
            else
            {
                // The passed object itself goes into the list, so later changes to it by the
                // caller show up in the cache.
                tagInfo.Chapters.Add(newChapter);
            }

            _videoTagInfos[CurrentVideoName] = tagInfo;
        }

        /// <summary>
        /// 查找是否有相同Title的章节，有则返回该章节
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public Chapter FindSameTitleTagInfo(string title)
        {
            var tagInfo = GetCurrentTagInfo();

            if (tagInfo != null)
            {
                // Returns the first chapter with that title, or null.
                return tagInfo.Chapters.Find(item => item.Title == title);
            }

            return null;
        }

        /// <summary>
        /// 通过名称删除节点
        /// </summary>
        /// <param name="title"></param>
        /// <returns>返回是否删除成功</returns>
        public bool DeleteChapterByTitle(string title)
        {
            var tagInfo = GetCurrentTagInfo();
            Chapter chapter = null;
            if (tagInfo != null)
            {
                chapter = tagInfo.Chapters.Find(item => item.Title == title);
            }

            //找到要删除的节点
            if (chapter != null)
            {
                // Removes only the first match; the cache changes, but nothing is written until
                // SaveToFile.
                tagInfo.Chapters.Remove(chapter);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 读取FileInfo的列表至缓存 //在读取时调用
        /// </summary>
        /// <param name="fileInfos"></param>
        public void ReadFilesToCache(FileInfo[] fileInfos)
        {
            foreach (var fileInfo in fileInfos)
            {
                string jsonText = null;
                // Each FileInfo names a file whose tag file sits beside it with ".tc" appended; a
                // missing or unreadable tag file leaves jsonText empty and is only logged.
                obtaro.FileUtils.ReadConfigFile(fileInfo.FullName + ".tc", out jsonText);
                if (!string.IsNullOrEmpty(jsonText))
                {
                    var tagKey = fileInfo.Name.Replace("GlobalValues.VideoTagSuffix", "");
                    PlayerLogger.Log("找到打点信息:" + fileInfo.FullName + ",Name:" + tagKey + ",data:" + jsonText);
                    // The cache key is the plain file name without ".tc", which is the name
                    // SaveToFile expects in CurrentVideoName; tagKey is used only in the log.
                    ReadToCache(fileInfo.Name, jsonText);
                }
                else
                {
                    PlayerLogger.LogError("ReadFileToCache:" + fileInfo.FullName + " not find");
                }
            }
        }

        /// <summary>
        /// 读入缓存
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="jsonStr"></param>
        /// <returns>返回读入的结果，若不成功则返回null</returns>
        VideoTagInfo ReadToCache(string fileName, string jsonStr)
        {
            VideoTagInfo value;
            try
            {
                // Only JsonException is caught; on failure nothing is cached and null is returned.
                value = JsonConvert.DeserializeObject<VideoTagInfo>(jsonStr);
            }
            catch (JsonException)
            {
                PlayerLogger.LogError("ReadToCache parse failed," + fileName + ",jsonStr:" + jsonStr);
                return null;
            }

            VideoTagInfo tagInfo = null;
            _videoTagInfos.TryGetValue(fileName, out tagInfo);
            // A name that is already cached keeps its first data; the new JSON is logged and
            // dropped.
            if (tagInfo != null)
            {
                PlayerLogger.LogError("有同名数据," + fileName + ",jsonStr:" + jsonStr);
                return null;
            }

            _videoTagInfos.Add(fileName, value);
            return value;
        }

        /// <summary>
        /// 卸载缓存 //在卸载时调用
        /// </summary>
        public void Clear()
        {
            _videoTagInfos.Clear();
            // Names are reset to empty strings, not null, so GetCurrentTagInfo afterwards returns
            // null instead of throwing.
            CurrentVideoName = "";
            CurrentFolderPath = "";
        }

        /// <summary>
        /// 将指定Tag文档存储到与视频文件相同的文件夹中
        /// </summary>
        public void SaveToFile()
        {
            // The indexer throws KeyNotFoundException if the current video has no entry yet, so a
            // chapter must have been added or loaded first.
            var tagInfo = _videoTagInfos[CurrentVideoName];
            var dataStr = JsonConvert.SerializeObject(tagInfo);
            // The write result is only logged; the path is CurrentFolderPath, '/',
            // CurrentVideoName and ".tc", which matches the name ReadFilesToCache reads.
            var flag = obtaro.FileUtils.WriteFile(CurrentFolderPath + '/' + CurrentVideoName + ".tc", dataStr);
            PlayerLogger.Log("SaveToFile: " + flag);
        }

        public List<Chapter> GetCurrentVideoChapters()
        {
            var tag = GetCurrentTagInfo();
            if (tag != null)
            {
                // Returns the cached list itself, so callers that change it change the cache.
                return tag.Chapters;
            }

            return null;
        }

        public List<Chapter> GetVideoChapterByName(string fileName)
        {
            VideoTagInfo info = null;
            _videoTagInfos.TryGetValue(fileName, out info);

            if (info != null)
            {
                return info.Chapters;
            }

            return null;
        }

        public Dictionary<string, VideoTagInfo> VideoTagInfos
        {
            // Exposes the live dictionary, not a copy.
            get { return _videoTagInfos; }
        }
    }

    #endregion
}
