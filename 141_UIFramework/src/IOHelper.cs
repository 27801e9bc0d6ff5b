/*
 * Wraps a coroutine-based WWW file read and two directory-listing helpers as static methods.
 * AsyncReadFileWWW must run as a coroutine, for example through StartCoroutine. It joins folder
 * and file name, waits for the request, and passes the text to the callback only when the request
 * reports no error. The listing helpers return null, not an empty array, when the folder is
 * missing. GetAssetsFiles first resolves its relative path under Application.streamingAssetsPath.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System;

namespace UIFramework
{
    public class IOHelper
    {
        #region 外部访问

        //资源读取格式统一，通过www协议
        public static IEnumerator AsyncReadFileWWW(string filePath,string fileName, Action<string> callback)
        {
            // Path.Combine accepts a folder with or without a trailing separator, and a rooted
            // fileName replaces filePath entirely.
            string fullPath = Path.Combine(filePath,fileName);
            WWW www = new WWW(fullPath);
            yield return www;
            // On error the method only logs and stops, so the callback never runs and the caller
            // gets no failure signal.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("## Uni Output ## cls:IOHelper func:AsyncReadFileWWW info : read file error " + www.error);
                yield break;
            }
            else
            {
                if (callback != null)
                {
                    callback(www.text);
                }
            }
        }

        public static bool IsDirectoryExist(string path)
        {
            bool result = false;
            Debug.Log("## Uni Output Kemp ## cls:IOHelper func: IsDirectoryExist info: path " + path);
            if (Directory.Exists(path))
            {
                result = true;
            }
            return result;
        }

        //path 路径统一是绝对路径
        public static string[] GetFileNames(string path)
        {
            string[] fileNames = null;
            // A missing folder leaves fileNames null, so callers must null-check before iterating.
            if (Directory.Exists(path))
            {
                fileNames = Directory.GetFiles(path);
            }
            return fileNames;
        }

        //asset下的路径是拼接StreamingAsset
        public static string[] GetAssetsFiles(string path)
        {
            string[] fileNames = null;
            string dataPath = string.Empty;
            // A relative path such as "Config" is looked up as StreamingAssets/Config.
            dataPath = Path.Combine(Application.streamingAssetsPath, path);

            if (Directory.Exists(dataPath))
            {
                fileNames = Directory.GetFiles(dataPath);
            }

            return fileNames;
        }
        #endregion
    }
}
