/*
 * Builds the catalogue of local distant-view scenery from the streaming-assets folder, split into
 * a YJ list and a ZJ list by parent folder name. The constructor first reads the
 * English-to-display-name map, and then LoadData scans each category folder's item folders for a
 * logo image and asset bundles. Callers pick an entry with SetViewData and read a bundle path with
 * GetYjPath or GetZjPath. GetZjPath and CreateLocalViewZj_ByAutoCreate choose among several
 * bundles by matching the x size in the file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    /// <summary>
    /// One selectable entry: sName is shown to the user, sRealName is the folder name used for
    /// lookups, and the bundle paths are full file paths.
    /// </summary>
    public class ViewData
    {
        public List<string> m_lAssetBundlePath;
        public string sLogoPath;
        public string sName;
        public string sRealName;
    }
    public class DisTantViewData_Local
    {
        private readonly string localFileDirectory;
        /// <summary>
        /// Index last passed to SetViewData for the YJ list; it can point past the end of the list.
        /// </summary>
        public int nCurYjIndex;
        public ViewData CurYjData;
        public int nCurZjIndex;
        public ViewData CurZjData;
        public List<ViewData> m_lTantViewPath_yj = new List<ViewData>();
        public List<ViewData> m_lTantViewPath_zj = new List<ViewData>();
        /// <summary>
        /// 名称的中英文映射关系
        /// </summary>
        private Dictionary<string, string> m_dConfigNameCAndE = new Dictionary<string, string>();
        /// <summary>
        /// Built when the type is initialized, which runs the whole directory scan.
        /// </summary>
        public static readonly DisTantViewData_Local Instance = new DisTantViewData_Local();
        public DisTantViewData_Local()
        {
            localFileDirectory = Application.streamingAssetsPath + "/TerrainModulePlugin/DisTantView";
            ReadNameConfig();
            LoadData();
        }

        /// <summary>
        /// 读取名称文件的中英文映射关系
        /// </summary>
        private void ReadNameConfig()
        {
            // The file must hold a NameCAndE array of objects with name_e and name_c. Entries
            // missing either key are skipped, and for a repeated English name the first mapping
            // wins.
            JsonData jsonData = JsonUtils.ReadFromFile(localFileDirectory + "/UiNameCtoE.json");
            if (jsonData == null) return;
            if (jsonData.ContainsKey("NameCAndE") && jsonData["NameCAndE"].IsArray)
            {
                int nCount = jsonData["NameCAndE"].Count;
                for (int i = 0; i < nCount; i++)
                {
                    JsonData jsNameMap = jsonData["NameCAndE"][i];
                    if (jsNameMap.ContainsKey("name_e") && jsNameMap.ContainsKey("name_c"))
                    {
                        string englishName = jsNameMap["name_e"].ToString();
                        string chineseName = jsNameMap["name_c"].ToString();
                        if (!m_dConfigNameCAndE.ContainsKey(englishName))
                        {
                            m_dConfigNameCAndE[englishName] = chineseName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects DisTantView/&lt;category&gt;/&lt;item&gt;/files. Index 0 of both lists is the
        /// placeholder from AddNullFactor, so real entries start at index 1. Item folders under a
        /// category other than DisTantView_YJ or DisTantView_ZJ are read but added to neither list.
        /// </summary>
        private void LoadData()
        {
            DirectoryInfo d = new DirectoryInfo(localFileDirectory);
            DirectoryInfo[] directorys = d.GetDirectories();

            m_lTantViewPath_yj.Add(AddNullFactor());
            m_lTantViewPath_zj.Add(AddNullFactor());
            foreach (DirectoryInfo farther in directorys)
            {
                DirectoryInfo[] childDirectorys = farther.GetDirectories();


                foreach (DirectoryInfo child in childDirectorys)
                {
                    FileInfo[] m_Files = child.GetFiles();

                    ViewData data = new ViewData
                    {
                        m_lAssetBundlePath = new List<string>(),
                        sName = child.Name
                    };
                    if (m_dConfigNameCAndE.ContainsKey(child.Name))
                    {
                        data.sName = m_dConfigNameCAndE[child.Name];
                    }
                    data.sRealName = child.Name;
                    // If several images are present, the last one in the listing becomes the logo;
                    // other file types are ignored.
                    foreach (FileInfo file in m_Files)
                    {
                        if (file.Extension == ".png" || file.Extension == ".jpg")
                        {
                            data.sLogoPath = file.FullName;
                        }
                        else if (file.Extension == ".assetbundle")
                        {
                            data.m_lAssetBundlePath.Add(file.FullName);
                        }
                    }
                    // Folders that fail this check are logged and left out.
                    if (data.sLogoPath != "" && data.m_lAssetBundlePath.Count > 0)
                    {
                        if (farther.Name == "DisTantView_YJ")
                        {
                            m_lTantViewPath_yj.Add(data);
                        }
                        else if (farther.Name == "DisTantView_ZJ")
                        {
                            m_lTantViewPath_zj.Add(data);
                        }

                    }
                    else
                    {
                        Debug.LogError("配置文件有误" );
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first bundle of the current YJ entry, or an empty string when nothing is
        /// selected or the placeholder is selected.
        /// </summary>
        public string GetYjPath()
        {
            if (CurYjData != null && CurYjData.m_lAssetBundlePath != null && CurYjData.m_lAssetBundlePath.Count > 0)
            {
                return CurYjData.m_lAssetBundlePath[0];
            }
            return "";
        }

        /// <summary>
        /// Like GetYjPath, but picks the bundle whose file name matches size.x.
        /// </summary>
        public string GetZjPath(Vector3 size)
        {
            if (CurZjData != null && CurZjData.m_lAssetBundlePath != null && CurZjData.m_lAssetBundlePath.Count > 0)
            {
                return FindBundleForSize(CurZjData.m_lAssetBundlePath, size);
            }
            return "";
        }


        /// <summary>
        /// The index is stored even when it is out of range, but the current entry only changes for
        /// a valid index, so an out-of-range call keeps the previous selection.
        /// </summary>
        public void SetViewData(int idex, bool isYj)
        {
            if (isYj)
            {
                nCurYjIndex = idex;
                if (m_lTantViewPath_yj.Count > idex)
                {
                    CurYjData = m_lTantViewPath_yj[idex];
                }
            }
            else
            {
                nCurZjIndex = idex;
                if (m_lTantViewPath_zj.Count > idex)
                {
                    CurZjData = m_lTantViewPath_zj[idex];
                }
            }
        }
        /// <summary>
        /// Searches only the ZJ list, by folder name. It returns a new list, so callers can change
        /// it without touching the catalogue, and null when no entry matches.
        /// </summary>
        public List<string> GetLocalPathByName(string sName)
        {
            foreach (ViewData info in m_lTantViewPath_zj)
            {
                if (info.sRealName == sName)
                {
                    return new List<string>(info.m_lAssetBundlePath);
                }
            }
            return null;
        }
        /// <summary>
        /// Reads the whole file into memory and decodes it. LoadImage resizes the texture to the
        /// image's own size, so width and height only set the size before decoding.
        /// </summary>
        public Texture2D LoadLogoImage(string path, int width = 80, int height = 80)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);

            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, (int)fs.Length);

            fs.Close();
            fs.Dispose();
            fs = null;

            Texture2D t2d = new Texture2D(width, height);
            t2d.LoadImage(buffer);
            return t2d;
        }

        /// <summary>
        /// Bundles are matched by the size.x text followed by ".assetbundle". For example, x = 50
        /// matches a file name ending in "50.assetbundle", but not longer numbers that end the
        /// same way, such as "150.assetbundle". The first match in list order wins, and "" is
        /// returned when none matches.
        /// </summary>
        private static string FindBundleForSize(IEnumerable<string> paths, Vector3 size)
        {
            // Uses the default float text form; for example, 50 gives "50" and 12.5 gives "12.5".
            string s = size.x.ToString();
            s = s + ".assetbundle";
            foreach (string info in paths)
            {
                if (MatchesSize(info, s))
                {
                    return info;
                }
            }
            return "";
        }

        /// <summary>
        /// Checks the character just before the suffix. "tree_50.assetbundle" matches
        /// "50.assetbundle" because '_' is not a digit. A name that is exactly the suffix gives i =
        /// -1 and also matches.
        /// </summary>
        private static bool MatchesSize(string path, string suffix)
        {
            string fileName = Path.GetFileName(path);
            if (!fileName.EndsWith(suffix, StringComparison.Ordinal)) return false;
            int i = fileName.Length - suffix.Length - 1;
            return i < 0 || !char.IsDigit(fileName[i]);
        }

        /// <summary>
        /// Placeholder entry with no bundles, so selecting it makes GetYjPath and GetZjPath return
        /// an empty string.
        /// </summary>
        private ViewData AddNullFactor()
        {
            return new ViewData()
            { sName = "空", m_lAssetBundlePath = null, sLogoPath = "data/weather/logo/null.png" };
        }

        /// <summary>
        /// 自动创建虚化景物
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="size">大小</param>
        /// <param name="nH"></param>
        /// <param name="nR"></param>
        public void CreateLocalViewZj_ByAutoCreate(string name, Vector3 size, int nH = 999, int nR = 0)
        {
            // When the name is unknown or no bundle matches, an empty path is still passed to
            // DistanceViewManager together with the height and rotation values.
            List<string> listStrings = GetLocalPathByName(name);
            string path = "";
            if (listStrings != null)
            {
                path = FindBundleForSize(listStrings, size);
            }
            DistanceViewManager._Instance.CreateViewByPath(path, false, nH,nR);
        }

    }
}
