/*
 * Keeps per-style avatar configuration: deformation configs per role type, the bone descriptor,
 * bone mapping and shader config, named common resources, an optional Sqlite connection, and a map
 * from config type to the resource ids of its config files. InitCommonResGuidByLocalJson fills
 * that map by first reading Sqlite guids from a per-environment JSON in streaming assets, then
 * scanning the style's PublicAssets folder for versioned config files, copying them out first on
 * Android. The style name given to the constructor must be non-empty before that call, since it
 * shapes every path and file filter.
 */
using LitJson;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// Names a common resource by name, guid and optional path; SetCommonInfo treats a matching
    /// name or a matching guid as the same entry.
    /// </summary>
    public struct CommonInfo
    {
        // 资源名
        public string ResName;
        // 对应guid
        public string ResGuid;
        // 资源路径
        public string ResPath;
        public CommonInfo(string ResName, string ResGuid, string resPath = "")
        {
            this.ResName = ResName;
            this.ResGuid = ResGuid;
            this.ResPath = resPath;
        }
    }
    /// <summary>
    /// 风格
    /// </summary>
    public class RoleStyle
    {
        /// <summary>
        /// Created lazily by whichever of the three Set...Config methods runs first, so
        /// GetRoleStyleConfig returns null until one of them has been called.
        /// </summary>
        private RoleStyleConfig StyleConfig;
        public bool IsInitStyle
        {
            get { return _isInit; }
            set { _isInit = value; }
        }
        private bool _isInit = false;
        private string _styleName = "";
        /// <summary>
        /// 本地公共资源地址
        /// </summary>
        public string LocalCategoryPath
        {
            get
            {
                if (Application.isEditor)
                {
                    // In the editor dataPath ends in the Assets folder, so cutting at the last
                    // slash gives the project root; e.g. "/proj/Assets" on Windows with style
                    // "Hero" yields "/proj/LocRes_WindowsEditor/Hero/".
                    string dataPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/"));
                    return string.Format("{0}/{1}_{2}/{3}/", dataPath, _locRes, Application.platform.ToString(), _styleName);
                }
                else if (Application.platform == RuntimePlatform.WindowsEditor ||
                    Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return string.Format("{0}/{1}_{2}/{3}/", Application.dataPath, _locRes, Application.platform.ToString(), _styleName);
                }
                else
                {
                    // Other players use persistentDataPath, the writable per-app folder.
                    return string.Format("{0}/{1}_{2}/{3}/", Application.persistentDataPath, _locRes, Application.platform.ToString(), _styleName);
                }
            }
        }

        private string _locRes = "LocRes";

        /// <summary>
        /// 角色部件 缩放、增高
        /// </summary>
        Dictionary<string, DEFORMATIONCONFIG> listRoleConfigs = new Dictionary<string, DEFORMATIONCONFIG>();
        /// <summary>
        /// 存放配置资源的类型和ResGuid
        /// </summary>
        private Dictionary<CONFIGTYPE, List<ResId>> DicConfigTypeAndResList = new Dictionary<CONFIGTYPE, List<ResId>>();
        //本地资源
        List<CommonInfo> commInfoList = new List<CommonInfo>();


        // Sqlite
        SqliteConnection m_Connect = null;

        public RoleStyle(string In_StyleName, NDREnv ResEnv, string In_locRes = "LocRes")
        {
            _styleName = In_StyleName;
            commInfoList = new List<CommonInfo>();
            _locRes = In_locRes;
        }
        /// <summary>
        /// 生成数据库连接实例
        /// </summary>
        public void InitSQLDataConnect(string dataPath)
        {
            // An empty path leaves m_Connect unchanged, so GetSQLConnect keeps returning the
            // earlier connection or null.
            if (string.IsNullOrEmpty(dataPath))
            {
                Debug.LogWarningFormat("dataPath is null !!! ");
                return;
            }

            var connectstring = string.Format("Data Source = {0}", dataPath);

            // The connection is only constructed here, not opened; users of GetSQLConnect must
            // open it themselves.
            m_Connect = new SqliteConnection(connectstring);
        }
        public SqliteConnection GetSQLConnect()
        {
            return m_Connect;
        }
        /// <summary>
        /// 获取风格
        /// </summary>
        /// <returns></returns>
        public string GetRolyStyleName()
        {
            return _styleName;
        }
        /// <summary>
        /// 获取角色部件
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DEFORMATIONCONFIG> GetRoleConfigList()
        {
            return listRoleConfigs;
        }

        /// <summary>
        /// 依据角色部件名称查询
        /// </summary>
        /// <param name="roleType"></param>
        /// <returns></returns>
        public DEFORMATIONCONFIG GetRoleConfigByRoleType(string roleType)
        {
            // Returns null for an unknown role type instead of letting the indexer throw
            // KeyNotFoundException.
            if (listRoleConfigs == null || !listRoleConfigs.ContainsKey(roleType))
            {
                return null;
            }
            return listRoleConfigs[roleType];
        }
        /// <summary>
        /// 设置角色部件
        /// </summary>
        /// <param name="roleType"></param>
        /// <param name="configInfo"></param>
        public void SetRoleConfig(string roleType, DEFORMATIONCONFIG configInfo)
        {
            // Adds or overwrites, so a later config for the same role type replaces the earlier
            // one.
            if (listRoleConfigs.ContainsKey(roleType))
                listRoleConfigs[roleType] = configInfo;
            else
                listRoleConfigs.Add(roleType, configInfo);
        }
        /// <summary>
        /// 初始化骨骼描述文件配置
        /// </summary>
        /// <param name="doc"></param>
        public void SetRoleStyleConfig(XmlDocument doc)
        {
            if (StyleConfig == null)
                StyleConfig = new RoleStyleConfig();
            StyleConfig.LoadDescriptorFromXML(doc);
        }
        /// <summary>
        /// 初始化骨骼映射文件配置
        /// </summary>
        /// <param name="doc"></param>
        public void SetHumanBoneMappingConfig(XmlDocument doc)
        {
            if (StyleConfig == null)
                StyleConfig = new RoleStyleConfig();
            StyleConfig.LoadHumanBoneMappingConfig(doc);
        }
        /// <summary>
        /// 初始化shader属性
        /// </summary>
        /// <param name="doc"></param>
        public void SetShaderConfig(XmlDocument doc)
        {
            if (StyleConfig == null)
                StyleConfig = new RoleStyleConfig();
            StyleConfig.LoadShaderInfoFromXML(doc);
        }

        /// <summary>
        /// 获取骨骼映射,描述配置
        /// </summary>
        /// <returns></returns>
        public RoleStyleConfig GetRoleStyleConfig()
        {
            return StyleConfig;
        }

        /// <summary>
        /// 获取Common资源
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public CommonInfo? GetCommonInfo(string condition)
        {
            if (commInfoList == null)
                return null;

            // Each item is cast to CommonInfo? so FirstOrDefault yields null when no name matches
            // instead of a default struct; with duplicate names the first in list order wins.
            return commInfoList.Where(a => a.ResName == condition).Select(a => (CommonInfo?)a).ToList().FirstOrDefault();
        }
        public bool SetCommonInfo(CommonInfo info)
        {
            if (commInfoList == null)
                return false;

            // An entry counts as the same if either its name or its guid matches, so a new guid
            // under an old name replaces that entry; only the first match is replaced.
            var index = commInfoList.FindIndex(a => a.ResName == info.ResName || a.ResGuid == info.ResGuid);
            if (index == -1)
            {
                commInfoList.Add(info);
            }
            else
            {
                commInfoList[index] = info;
            }
            return true;
        }
        public bool InitCommonResGuidByLocalJson(NDREnv ndrEnv)
        {
            // The style name is part of every config path and file filter, so nothing is loaded
            // without it. Past this check the map is cleared, the Sqlite guids are loaded with
            // their result ignored, and the outcome comes only from GetLocalCommonRes, which also
            // accepts a map without a SqliteData entry.
            if (string.IsNullOrEmpty(_styleName))
            {
                Debug.LogWarningFormat("风格名为空！ 请先检查初始化！");
                return false;
            }
            // 清空数据
            DicConfigTypeAndResList.Clear();
            // 加载公共资源数据库的Guid标签
            LoadSqliteDataGuid(ndrEnv);
            // 加载其他公共资源的Guid标签
            return GetLocalCommonRes();
        }

        /// <summary>
        /// 公共sqlite数据加载
        /// </summary>
        /// <returns></returns>
        private bool LoadSqliteDataGuid(NDREnv ndrEnv)
        {
            // Builds streamingAssetsPath + "/HDAvatarEditer/" + env + "_" + style +
            // "_CommonRes.json"; e.g. environment E and style Hero give
            // ".../HDAvatarEditer/E_Hero_CommonRes.json".
            string dataPath = string.Format("{0}{1}{2}_{3}{4}", Application.streamingAssetsPath, "/HDAvatarEditer/",
                ndrEnv, _styleName, "_CommonRes.json");

            WWW www = new WWW(dataPath);
            // Spins until the request completes, blocking the calling thread so the method can
            // return its result synchronously.
            while (!www.isDone) { }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("该路径下不存在对应风格和环境的公共资源json配置表：" + dataPath + " " + www.error);
                return false;
            }
            Debug.Log("存在对应风格和环境的公共资源json配置表，读表加载公共资源：" + dataPath);
            JsonData jsonObj_Text = JsonMapper.ToObject(www.text);

            CONFIGTYPE type = CONFIGTYPE.SqliteData;
            // The JSON must hold a non-empty array under the SqliteData key; otherwise the map
            // gets no Sqlite entry.
            if (!jsonObj_Text.Keys.Contains(type.ToString()) || jsonObj_Text[type.ToString()].Count == 0)
            {
                Debug.Log("该路径下不存在对应风格和环境的公共资源json配置表：" + dataPath + "不存在数据库的信息");
                return false;
            }


            List<ResId> resIdsList = new List<ResId>();
            for (int i = 0; i < jsonObj_Text[type.ToString()].Count; i++)
            {
                JsonData jsonObjectOne = jsonObj_Text[type.ToString()][i];
                string netguid = "";
                string localguid = "";
                if (jsonObjectOne.Keys.Contains("netguid")) netguid = jsonObjectOne["netguid"].ToString();
                if (jsonObjectOne.Keys.Contains("localguid")) localguid = jsonObjectOne["localguid"].ToString();
                // Entries with neither guid are skipped; either guid alone is enough, and the
                // missing one stays empty.
                if ((netguid == "" && localguid == "")) continue;
                ResId resId = new ResId(netguid, localguid, RESTYPE.XmlFile.ToString());
                resIdsList.Add(resId);
            }
            if (resIdsList.Count == 0)
            {
                Debug.Log("该路径下不存在对应风格和环境的公共资源json配置表：" + dataPath + "不存在数据库的guid");
                return false;
            }
            // Dictionary.Add throws if SqliteData is already present, so this relies on the Clear
            // done in InitCommonResGuidByLocalJson beforehand.
            DicConfigTypeAndResList.Add(type, resIdsList);

            return true;
        }

        private bool GetLocalCommonRes()
        {
            // The folder is relative to streaming assets, as read through BetterStreamingAssets in
            // GetAllFilePath.
            string localFolder = string.Format("HDAvatarEditer/PublicAssets/{0}", _styleName);
            List<string> fileNameList = GetAllFilePath(localFolder);

            // On Android the matched files are also written out under persistentDataPath before
            // being registered.
            CopyFileWhenAndroid(fileNameList);

            foreach (CONFIGTYPE type in Enum.GetValues(typeof(CONFIGTYPE)))
            {
                if (type == CONFIGTYPE.SqliteData)
                    continue;

                string typeName = type.ToString();
                List<ResId> resIdList = new List<ResId>();

                // Walks backwards so RemoveAt does not shift entries not yet visited; removing a
                // file gives it to the first type in enum order whose name it contains, never to
                // two types.
                for (int i = fileNameList.Count - 1; i >= 0; i--)
                {
                    string fileName = fileNameList[i];
                    // A plain substring test: a file matches any type whose name appears anywhere
                    // in its file name.
                    if (!fileName.Contains(typeName))
                        continue;

                    ResId resId = new ResId("", fileName, RESTYPE.XmlFile.ToString());
                    resIdList.Add(resId);
                    fileNameList.RemoveAt(i);
                }

                // A type with no matching file gets no map entry, which the count check below
                // treats as failure.
                if (resIdList.Count == 0)
                    continue;

                // Replaces rather than appends, so a repeated call keeps only this scan's files
                // for the type.
                if (!DicConfigTypeAndResList.ContainsKey(type))
                {
                    DicConfigTypeAndResList.Add(type, resIdList);
                }
                else
                {
                    DicConfigTypeAndResList[type] = resIdList;
                }
            }

            // With N enum members, success means every non-Sqlite type has files: N-1 entries
            // without SqliteData, or all N with it. E.g. with 4 members, 3 file types and no
            // Sqlite gives true; 3 file types plus Sqlite gives 4 entries and true; 2 file types
            // plus Sqlite gives 3 entries, which passes neither test and fails.
            int numType = Enum.GetNames(typeof(CONFIGTYPE)).Length;
            if (DicConfigTypeAndResList.Count == numType - 1 && !DicConfigTypeAndResList.ContainsKey(CONFIGTYPE.SqliteData))
                return true;
            else if (DicConfigTypeAndResList.Count != numType)
            {
                Debug.LogError("初始化失败");
                return false;
            }

            return true;
        }
        /// <summary>
        /// 如果是Android，就从流文件拷贝到特定路径
        /// </summary>
        private void CopyFileWhenAndroid(List<string> paths)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;
            string folder = string.Format("{0}/{1}", Application.persistentDataPath, _styleName);
            // Copying happens only when the style folder does not yet exist, so files written on
            // an earlier run are not refreshed.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
                int pathCount = paths.Count;
                for (int j = 0; j < pathCount; j++)
                {
                    string path = paths[j];
                    string sourcePath = string.Format("{0}/HDAvatarEditer/PublicAssets/{1}/{2}", Application.streamingAssetsPath, _styleName, path);
                    // Streaming assets on Android are read through WWW, and each file is written
                    // under the same name in the style folder.
                    var www = new WWW(sourcePath);

                    while (!www.isDone) { }

                    File.WriteAllBytes(string.Format("{0}/{1}", folder, path), www.bytes);
                }
            }
        }

        /// <summary>
        /// 获取目录下的所有文件
        /// </summary>
        private List<string> GetAllFilePath(string folderPath)
        {
            List<string> fileNameList = new List<string>();
            BetterStreamingAssets.Initialize();

            string[] v = HDAvartarModule.HDModuleHandle.GetCurAssemblyVersion().ToString().Split('.');
            string curVersion = string.Format("{0}.{1}", v[0], v[1]);
            string[] filePaths = BetterStreamingAssets.GetFiles(folderPath);

            for (int i = 0; i < filePaths.Length; i++)
            {
                string fileName = Path.GetFileName(filePaths[i]);
                string[] fileNames = fileName.Split('_');
                int lenth = fileNames.Length;
                // Names with fewer than three underscore-separated parts cannot carry both a style
                // and a version, so they are skipped.
                if (lenth < 3)
                    continue;
                // 非meta 包含当前版本 包含第一个字段风格  那么就是正确的可用的资源公共资源ConfigFile
                if (!filePaths[i].EndsWith(".meta") && fileNames[lenth - 1]
                    .Contains(curVersion) && fileNames[lenth - 2] == _styleName)
                {
                    // E.g. "X_Hero_1.2.xml" splits into X, Hero and 1.2.xml, so it is kept for
                    // style Hero at version 1.2; only the bare file name is returned, not its
                    // folder.
                    fileNameList.Add(fileName);
                }
            }
            return fileNameList;
        }
        /// <summary>
        /// 加载sqlite
        /// </summary>
        /// <returns></returns>
        private bool GetSqlitInfo(NDREnv ndrEnv)
        {
            string dataPath = string.Format("{0}{1}{2}_{3}{4}", Application.streamingAssetsPath, "/HDAvatarEditer/",
                ndrEnv, _styleName, "_CommonRes.json");

            WWW www = new WWW(dataPath);
            while (!www.isDone) { }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("该路径下不存在对应风格和环境的公共资源json配置表：" + dataPath + " " + www.error);
                return false;
            }
            Debug.Log("存在对应风格和环境的公共资源json配置表，读表加载公共资源：" + dataPath);
            JsonData jsonObj_Text = JsonMapper.ToObject(www.text);
            List<ResId> resIdsList = new List<ResId>();
            CONFIGTYPE type = CONFIGTYPE.SqliteData;

            if (!jsonObj_Text.Keys.Contains(type.ToString()) || jsonObj_Text[type.ToString()].Count == 0)
            {
                return false;
            }

            for (int i = 0; i < jsonObj_Text[type.ToString()].Count; i++)
            {
                JsonData jsonObjectOne = jsonObj_Text[type.ToString()][i];
                string netguid = "";
                string localguid = "";
                if (jsonObjectOne.Keys.Contains("netguid")) netguid = jsonObjectOne["netguid"].ToString();
                if (jsonObjectOne.Keys.Contains("localguid")) localguid = jsonObjectOne["localguid"].ToString();
                if ((netguid == "" && localguid == "")) continue;
                ResId resId = new ResId(netguid, localguid, RESTYPE.XmlFile.ToString());
                resIdsList.Add(resId);
            }
            // Unlike LoadSqliteDataGuid, an empty list is still added here when every item lacked
            // both guids.
            DicConfigTypeAndResList.Add(type, resIdsList);
            return true;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public Dictionary<CONFIGTYPE, List<ResId>> GetCommonResGuid()
        {
            // Returns the live map rather than a copy, so callers see later reloads and any change
            // they make affects this style.
            return DicConfigTypeAndResList;
        }
    }
}
