/*
 * Turns static skybox JSON, read from a file path or given as a string, into StaticSkyboxData with
 * Unity's JsonUtility. It logs an error and returns null when the file is missing or the string
 * parses to null.
 */
using System.IO;
using UnityEngine;

namespace quadario.Weather.StaticSkybox
{   
    //静态天空数据管理
    public class StaticSkyboxDataManager
    {
        /// <summary>
        /// 解析Json配置文件数据
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        public static Common.StaticSkyboxData AnalysisJson(string jsonPath)
        {
            if (!File.Exists(jsonPath))
            {
                Debug.LogError("文件不存在:" + jsonPath);
                return null;
            }
            // The whole file is read into memory and parsed before the reader is closed.
            var sr = new StreamReader(jsonPath);
            if (sr == null)
            {
                Debug.LogError("文件错误:" + jsonPath);
                return null;
            }
            var json = sr.ReadToEnd();
            var data = JsonUtility.FromJson<Common.StaticSkyboxData>(json);
            sr.Close();
            return data;
        }


        public static Common.StaticSkyboxData AnalysisString(string weaStr)
        {
            var sd = JsonUtility.FromJson<Common.StaticSkyboxData>(weaStr);
            if (sd == null)
            {
                Debug.LogError("文件错误");
                return null;
            }
            else return sd;
        }
    }
}
