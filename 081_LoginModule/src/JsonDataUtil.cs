/*
 * Reads and writes JSON text files for the module's config loaders. ReadFromFile never throws: a
 * missing file, empty text, a null parse result, a timeout or any exception all yield the object
 * from CreateEmptyObj, so callers test IsEmpty instead of catching. On Android the file is fetched
 * through WWW, and a bare path is first turned into a file URL. On other platforms the file is
 * read straight from disk. WriteStringToFile creates the parent folder when needed and reports
 * success as a bool.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;

namespace LoginModule
{
    /// <summary>
    /// JsonData工具类
    /// </summary>
    class JsonDataUtil : JsonData
    {
        /// <summary>
        /// 从本地文件读取JsonData
        /// </summary>
        /// <param name="strPath"></param>
        public static JsonData ReadFromFile(string strPath)
        {
            JsonData emptyObj = CreateEmptyObj();
            try
            {
                string strText = "";
                JsonData data;
                if (Application.platform == RuntimePlatform.Android)
                {
                    string realPath = "";
                    // A path containing a colon is treated as already carrying a scheme and is
                    // passed to WWW unchanged.
                    if (!strPath.Contains(":"))
                    {
                        realPath = "file:///" + strPath;
                    }
                    else
                    {
                        realPath = strPath;
                    }
                    // The loop below spins on the calling thread until the request finishes, so
                    // the call blocks that thread.
                    WWW strData = new WWW(realPath);
                    //wait
                    float overTime = 5;//5s
                    float beginTime = Time.realtimeSinceStartup;
                    // Waits at most 5 seconds of real time, then logs and returns an empty object.
                    while (!strData.isDone)
                    {
                        if (Time.realtimeSinceStartup - beginTime > overTime)
                        {
                            Debug.LogError("ReadFromFile TimeOut! File:" + realPath);
                            return JsonData.CreateEmptyObj();
                        }
                    }
                    strText = strData.text;
                }
                else
                {
                    // A missing file is an expected case and is not logged.
                    if (!File.Exists(strPath))
                    {
                        return emptyObj;
                    }
                    StreamReader sr = new StreamReader(strPath);
                    strText = sr.ReadToEnd();
                    sr.Close();
                }
                if (String.IsNullOrEmpty(strText)) return emptyObj;
                // Text that is not valid JSON throws here and is handled by the catch block.
                data = JsonMapper.ToObject(strText);
                if (data == null) return emptyObj;
                return data;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("ReadFromFile {0} failed!, Exception:{1}", strPath, ex.ToString());
                return emptyObj;
            }
        }

        /// <summary>
        /// 工具方法，将字符串写入到文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="text">字符串</param>
        /// <returns></returns>
        public static bool WriteStringToFile(string path, string text)
        {
            string fullPath = "";
            try
            {
                // The full path is used only to find the folder and for log text; the file itself
                // is opened with the path as given.
                fullPath = Path.GetFullPath(path);
                string dir = Path.GetDirectoryName(fullPath);
                // GetDirectoryName returns null when the path is a root, such as "C:\".
                if (dir == null)
                {
                    Debug.LogError(String.Format("WriteStringToFile fail, file=[{0}]->[{1}]", path, fullPath));
                    return false;
                }
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // FileMode.Create truncates an existing file, so its old content is replaced.
                FileStream FS = new FileStream(path, FileMode.Create);
                StreamWriter sw = new StreamWriter(FS);
                // WriteLine appends a line terminator after the text.
                sw.WriteLine(text);
                sw.Close();
                FS.Close();
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(String.Format("WriteStringToFile fail, file=[{0}]->[{1}], Exception msg:[{2}]", path, fullPath, ex));
                return false;
            }
        }
    }
}
