/*
 * Loads per-area language lists from a JSON config and answers lookups by one area or over all
 * areas. Init passes the file through LitJson text into Unity's JsonUtility to build a
 * LanguageType. Both lookups return an empty list until that has produced data.
 */
using System.Collections.Generic;
using PlatformSDK;
using LitJson;
using UnityEngine;

namespace LoginModule
{
    /// <summary>
    /// 优先级管理类
    /// </summary>
    internal class PriorityLanguageManager
    {
        private static PriorityLanguageManager _instance;

        private LanguageType _langueArea;

        public static PriorityLanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PriorityLanguageManager();
                }

                return _instance;
            }
        }

        public void Init(string configPath)
        {
            _langueArea = new LanguageType(); 
            LitJson.JsonData jsonData = JsonDataUtil.ReadFromFile(configPath);
            // The JsonData is turned back into text because JsonUtility.FromJson takes a JSON
            // string. The result replaces the object created just above.
            _langueArea = JsonUtility.FromJson<LanguageType>(jsonData.ToJson());
        }

        public LanguageType GetLanguageType()
        {
            return _langueArea;
        }
        
        public List<string> GetItemsByArea(string areaType)
        {
            List<string> items = new List<string>();

            if (_langueArea == null || _langueArea.LangueArea == null || _langueArea.LangueArea.Count == 0)
            {
                return items;
            }

            foreach (var languageArea in _langueArea.LangueArea)
            {
                if (languageArea.AreaType == areaType)
                {
                    // Only the first entry whose AreaType matches exactly is used, and the caller
                    // gets that entry's own list, not a copy. If nothing matches, the new empty
                    // list is returned.
                    items = languageArea.LanguageItems;
                    break;
                }
            }

            return items;
        }

        public List<string> GetAllItems()
        {
            List<string> items = new List<string>();

            if (_langueArea == null || _langueArea.LangueArea == null || _langueArea.LangueArea.Count == 0)
            {
                return items;
            }

            foreach (var languageArea in _langueArea.LangueArea)
            {
                // Lists are appended in config order and duplicates across areas are kept, e.g.
                // areas with [en, fr] and [en] give [en, fr, en].
                items.AddRange(languageArea.LanguageItems);
            }

            return items;
        }
    }
}
