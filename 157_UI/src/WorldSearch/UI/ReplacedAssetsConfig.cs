/*
 * Loads the asset replacement tables from Config/ReplacedAssetsConfig.json under Download's base
 * path when its object wakes.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

namespace WorldSearch.UI
{
    public class ReplacedAssetsConfig :MonoBehaviour
    {
        /// <summary>
        /// The tables are static, so they outlive the scene; other scripts read the texture and
        /// audio tables, compare keys to GameObject names and pass the values to Download.GetObj.
        /// </summary>
        public static Dictionary<JsonData, JsonData> ReplaceTextureDic = new Dictionary<JsonData, JsonData>();
        public static Dictionary<JsonData, JsonData> ReplaceAudioDic = new Dictionary<JsonData, JsonData>();
        public static Dictionary<JsonData, JsonData> ReplaceEffectDic = new Dictionary<JsonData, JsonData>();
    
        void Awake()
        {
            String basePath = Download.Instance().InitBasePath();
            String JsonPath = basePath + "/Config/ReplacedAssetsConfig.json";

            var jsonData = JsonData.ReadFromFile(JsonPath);
            Debug.Log(jsonData["Texture"].Count);
            // "Texture", "Audio" and "Effect" must each be arrays of entries with at least two
            // elements: element 0 becomes the key and element 1 the value.
            for (var i = 0; i < jsonData["Texture"].Count; i++)
            {
                ReplaceTextureDic.Add(jsonData["Texture"][i][0], jsonData["Texture"][i][1]);
            }

            for (var i = 0; i < jsonData["Audio"].Count; i++)
            {
                ReplaceAudioDic.Add(jsonData["Audio"][i][0], jsonData["Audio"][i][1]);
            }

            for (var i = 0; i < jsonData["Effect"].Count; i++)
            {
                ReplaceEffectDic.Add(jsonData["Effect"][i][0], jsonData["Effect"][i][1]);
            }
        }
    }
}
