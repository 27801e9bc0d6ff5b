/*
 * Keeps in-memory lists of decorations, material IDs and views and filters them by a search
 * keyword, while remembering recent keywords per search type. Callers first hand in the lists
 * through the Set methods; each Get method then strips the keyword down to letters, digits and
 * Chinese characters, matches names by substring and records the keyword as typed. The three
 * history lists and their JSON mirror are static, filled from a file when the singleton is first
 * created and written back to that file after every add or remove. Each rewrite keys a section's
 * entries "0", "1", … in list order, which is the shape the loader reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using VoxelTerrainCore;
using Object = System.Object;

namespace VoxTerrainLogic
{
    public class SearchManager
    {
        private static SearchManager _instance;

        // 搜素数据
        private List<DecData> _decData = new List<DecData>();
        private List<uint> _materialData = new List<uint>();
        private List<ViewData> _viewData = new List<ViewData>();

        // 历史记录
        private static List<string> _decHistory = new List<string>();
        private static List<string> _materialHistory = new List<string>();
        private static List<string> _viewHistory = new List<string>();

        // 保存历史记录数据路径
        private static string _jsonPath = Application.dataPath + "/../data/voxelterrain/SearchHistoryRecord.json";
        /// <summary>
        /// Mirror of the three history lists under the sections "Decoration", "Material" and
        /// "View"; replaced by the file contents on load, otherwise it starts empty.
        /// </summary>
        private static JsonData _jsonData = new JsonData();

        /// <summary>
        /// Source flags handed unchanged to DecorationManager by GetDecorationSearchAllData; set
        /// through SetDecorationFrom and SetDecorationIsAll.
        /// </summary>
        private bool decIsLocal = false;
        private bool decIsNet = false;
        private bool decIsAll = false;

        /// <summary>
        /// Only stored and returned by this class through its setter and getter.
        /// </summary>
        private bool isDisTantViewYJ = false;

        /// <summary>
        /// Creating the instance also loads the history, so the static history lists stay empty
        /// until Instance is first read.
        /// </summary>
        public static SearchManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SearchManager();
                    //获取搜素历史记录
                    LoadHistoryRecord();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Keeps the caller's list by reference, so later changes to it show up in both filtered
        /// and unfiltered results.
        /// </summary>
        public void SetDecorationData(List<DecData> data)
        {
            _decData = new List<DecData>();
            _decData = data;
        }

        public void SetDecorationFrom(bool isLocal, bool isNet)
        {
            decIsLocal = isLocal;
            decIsNet = isNet;
        }

        public void SetDecorationIsAll(bool isAll)
        {
            decIsAll = isAll;
        }

        public void SetIsDisTantViewYJ(bool isYj)
        {
            isDisTantViewYJ = isYj;
        }

        public bool GetIsDisTantViewYJ()
        {
            return isDisTantViewYJ;
        }

        public void SetMaterialData(List<uint> data)
        {
            _materialData = new List<uint>();
            _materialData = data;
        }

        public void SetViewData(List<ViewData> data)
        {
            _viewData = new List<ViewData>();
            _viewData = data;
        }

        /// <summary>
        /// With an empty keyword, or one left empty after cleaning, the stored list itself is
        /// returned rather than a copy and no history is recorded. Otherwise the keyword as typed
        /// goes into history, and a new list holds every decoration whose name contains the cleaned
        /// keyword, matched case-sensitively. Example: "木板 2!" is saved as typed but matched as
        /// "木板2".
        /// </summary>
        public List<VoxelTerrainCore.DecData> GetDecorationData(string keyword)
        {
            if (String.IsNullOrEmpty(keyword))
            {
                return _decData;
            }

            if (String.IsNullOrEmpty(CheckName(keyword)))
            {
                return _decData;
            }

            AddHistoryRecord(keyword, SearchType.Decoration);
            keyword = CheckName(keyword);

            List<VoxelTerrainCore.DecData> list = new List<DecData>();
            for (int i = 0; i < _decData.Count; i++)
            {
                if (_decData[i].name.Contains(keyword))
                {
                    list.Add(_decData[i]);
                }
            }
            return list;
        }
        // 构件搜索（搜索所有资源）
        public void GetDecorationSearchAllData(string keyword, Action<List<VoxelTerrainCore.DecData>> callback)
        {
            VoxelTerrainCore.DecorationManager.Instance.SearchKeyWord = keyword;
            string searchName = CheckName(keyword);
            if (!String.IsNullOrEmpty(keyword) && !String.IsNullOrEmpty(searchName))
            {
                AddHistoryRecord(keyword, SearchType.Decoration);
            }

            VoxelTerrainCore.DecorationManager.Instance.CheckReSourceData(keyword, callback, decIsLocal, decIsNet, decIsAll);
        }

        /// <summary>
        /// Filters the same way as GetDecorationData, but matches against each texture name that
        /// TextureManager looks up by ID.
        /// </summary>
        public List<uint> GetMaterialData(string keyword)
        {
            if (String.IsNullOrEmpty(keyword))
            {
                return _materialData;
            }

            if (String.IsNullOrEmpty(CheckName(keyword)))
            {
                return _materialData;
            }

            AddHistoryRecord(keyword, SearchType.Material);
            keyword = CheckName(keyword);

            List<uint> list = new List<uint>();
            for (int i = 0; i < _materialData.Count; i++)
            {
                if (TextureManager.Instance.GetTextureName(_materialData[i]).Contains(keyword))
                {
                    list.Add(_materialData[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Filters the same way as GetDecorationData, matching on each view's sName.
        /// </summary>
        public List<ViewData> GetViewData(string keyword)
        {
            if (String.IsNullOrEmpty(keyword))
            {
                return _viewData;
            }

            if (String.IsNullOrEmpty(CheckName(keyword)))
            {
                return _viewData;
            }

            AddHistoryRecord(keyword, SearchType.View);
            keyword = CheckName(keyword);

            List<ViewData> list = new List<ViewData>();
            for (int i = 0; i < _viewData.Count; i++)
            {
                if (_viewData[i].sName.Contains(keyword))
                {
                    list.Add(_viewData[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the live history list, so edits by the caller change the stored history without
        /// touching the file; a value outside the enum gives null.
        /// </summary>
        public List<string> GetHistoryRecord(SearchType type)
        {
            switch (type)
            {
                case SearchType.Material: return _materialHistory;
                case SearchType.Decoration: return _decHistory;
                case SearchType.View: return _viewHistory;
                default: return null;
            }
        }

        /// <summary>
        /// Tests one character at a time and removes every occurrence of any character that is not
        /// an ASCII letter, a digit or a Chinese character in U+4E00–U+9FA5. Looping over the
        /// original array is fine while name shrinks, because Replace drops all copies at once.
        /// Example: "a-b c" becomes "abc"; "!!" becomes "", which callers treat as no keyword.
        /// </summary>
        private string CheckName(string name)
        {
            char[] chars = name.ToCharArray();
            foreach (char c in chars)
            {
                if (!Regex.IsMatch(c.ToString(), @"^[\u4E00-\u9FA5A-Za-z0-9]+$"))
                {
                    name = name.Replace(c.ToString(), "");
                }
            }
            return name;
        }

        //保存历史记录
        private void AddHistoryRecord(string keyword, SearchType type)
        {
            switch (type)
            {
                case SearchType.Material:
                    if (!_materialHistory.Contains(keyword))
                    {
                        _materialHistory.Add(keyword);
                    }
                    if (_materialHistory.Count > 5)
                    {
                        _materialHistory.RemoveAt(0);
                    }
                    _jsonData["Material"] = new JsonData();
                    for (int i = 0; i < _materialHistory.Count; i++)
                    {
                        _jsonData["Material"][i.ToString()] = _materialHistory[i];
                    }
                    break;
                case SearchType.Decoration:
                    if (!_decHistory.Contains(keyword))
                    {
                        _decHistory.Add(keyword);
                    }
                    if (_decHistory.Count > 5)
                    {
                        _decHistory.RemoveAt(0);
                    }
                    _jsonData["Decoration"] = new JsonData();
                    for (int i = 0; i < _decHistory.Count; i++)
                    {
                        _jsonData["Decoration"][i.ToString()] = _decHistory[i];
                    }
                    break;
                case SearchType.View:
                    if (!_viewHistory.Contains(keyword))
                    {
                        _viewHistory.Add(keyword);
                    }
                    if (_viewHistory.Count > 5)
                    {
                        _viewHistory.RemoveAt(0);
                    }
                    _jsonData["View"] = new JsonData();
                    for (int i = 0; i < _viewHistory.Count; i++)
                    {
                        _jsonData["View"][i.ToString()] = _viewHistory[i];
                    }
                    break;
            }

            JsonUtils.WriteToFile(_jsonData, _jsonPath);
        }

        /// <summary>
        /// Here keyword is a key of the JSON section, such as "2", not the search text: the value
        /// stored under that key is removed from the list, then the section is re-keyed from "0" so
        /// the keys stay contiguous. Example: with [a,b,c], key "1" removes b and leaves "0"→a,
        /// "1"→c. A key not in the section leaves the list unchanged, but the file is still
        /// rewritten.
        /// </summary>
        public void RemoveHistoryRecord(SearchType type, string keyword)
        {
            switch (type)
            {
                case SearchType.Material:
                    if (_jsonData["Material"].ContainsKey(keyword))
                    {
                        if (_materialHistory.Contains(_jsonData["Material"][keyword].AsString))
                        {
                            _materialHistory.Remove(_jsonData["Material"][keyword].AsString);
                        }

                        _jsonData["Material"].Clear();
                        for (int i = 0; i < _materialHistory.Count; i++)
                        {
                            _jsonData["Material"][i.ToString()] = _materialHistory[i];
                        }

                    }
                    break;
                case SearchType.Decoration:
                    if (_jsonData["Decoration"].ContainsKey(keyword))
                    {
                        if (_decHistory.Contains(_jsonData["Decoration"][keyword].AsString))
                        {
                            _decHistory.Remove(_jsonData["Decoration"][keyword].AsString);
                        }

                        _jsonData["Decoration"].Clear();
                        for (int i = 0; i < _decHistory.Count; i++)
                        {
                            _jsonData["Decoration"][i.ToString()] = _decHistory[i];
                        }
                    }
                    break;
                case SearchType.View:
                    if (_jsonData["View"].ContainsKey(keyword))
                    {
                        if (_viewHistory.Contains(_jsonData["View"][keyword].AsString))
                        {
                            _viewHistory.Remove(_jsonData["View"][keyword].AsString);
                        }

                        _jsonData["View"].Clear();
                        for (int i = 0; i < _viewHistory.Count; i++)
                        {
                            _jsonData["View"][i.ToString()] = _viewHistory[i];
                        }
                    }
                    break;
            }

            JsonUtils.WriteToFile(_jsonData, _jsonPath);
        }

        /// <summary>
        /// Reads each section by the keys "0" up to its entry count minus one, so it relies on the
        /// contiguous keys that the add and remove methods write. If the file is missing, every
        /// history list and _jsonData stay empty.
        /// </summary>
        private static void LoadHistoryRecord()
        {
            if (!File.Exists(_jsonPath))
            {
                return;
            }
            _jsonData = JsonUtils.ReadFromFile(_jsonPath);

            if (_jsonData.ContainsKey("Decoration"))
            {
                for (int i = 0; i < _jsonData["Decoration"].Count; i++)
                {
                    _decHistory.Add(_jsonData["Decoration"][i.ToString()].AsString);
                }
            }

            if (_jsonData.ContainsKey("Material"))
            {
                for (int i = 0; i < _jsonData["Material"].Count; i++)
                {
                    _materialHistory.Add(_jsonData["Material"][i.ToString()].AsString);
                }
            }

            if (_jsonData.ContainsKey("View"))
            {
                for (int i = 0; i < _jsonData["View"].Count; i++)
                {
                    _viewHistory.Add(_jsonData["View"][i.ToString()].AsString);
                }
            }
        }
    }

    /// <summary>
    /// Selects which history list and JSON section a call works on.
    /// </summary>
    public enum SearchType
    {
        Material,
        Decoration,
        View
    }
}
