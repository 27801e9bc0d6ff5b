/*
 * Loads distant-view templates from a JSON config and groups them by category. LoadConfigData
 * reads the array, builds a TemplateInfo with its child transforms for each complete entry, and
 * files it under each of its comma-separated categories. GetTemplate and GetClassifyNameByTemplate
 * query that map. CreateOnlineViewByAutoCreate picks a random template from a category and hands
 * it to DistanceViewManager with the given object.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class DisTantViewTemplateDataMgr
    {
        /// <summary>
        /// Single shared instance; LoadConfigData must be called on it before the lookups return
        /// anything.
        /// </summary>
        public static readonly DisTantViewTemplateDataMgr Instance = new DisTantViewTemplateDataMgr();

        /// <summary>
        /// 理想中的数据结构
        /// key 是分类
        /// 对应的list中包含该分类的所有模板
        /// </summary>
        private Dictionary<string, List<TemplateInfo>> m_dicTemplate = new Dictionary<string, List<TemplateInfo>>();

        /// <summary>
        /// Exposes the live dictionary, so changes made by callers affect every later lookup.
        /// </summary>
        public Dictionary<string, List<TemplateInfo>> DicTemplate
        {
            get { return m_dicTemplate; }
        }

        /// <summary>
        /// 初始化对应的值
        /// </summary>
        public bool isLoadConfig = false;

        public DisTantViewTemplateDataMgr()
        {
        }

        public void LoadConfigData()
        {

            if (isLoadConfig)
            {
                return;
            }

            JsonData json = JsonUtils.ReadFromFile(Application.streamingAssetsPath + "/TerrainUIPlugin/DisTantTemplateConfigData.json");

            if (json == null)
            {
                Debug.LogError("json == null");
                return;
            }

            if (json.IsEmpty())
            {
                Debug.LogError("json.IsEmpty");
                return;
            }

            int count = json.Count;
            for (int i = 0; i < count; i++)
            {
                JsonData sonData = json[i];

                // Entries without name, params or classify are skipped without a log.
                if (sonData.ContainsKey("name") &&
                    sonData.ContainsKey("params") &&
                    sonData.ContainsKey("classify"))
                {
                    string sName = sonData["name"].AsString;
                    int nChildCount = sonData["child"].AsInt;

                    JsonData childInfo = sonData["params"];

                    string nClassify = sonData["classify"].AsString;

                    TemplateInfo info = CreateTemplateInfo(sName, childInfo);

                    addTempleClassfy(nClassify, info);

                }
            }
            isLoadConfig = true;
        }

        /// <summary>
        /// nCount is the size of the params array, but only children with pos, scale and rotate are
        /// added, so nCount can exceed the number of stored children. Rotations are read as Euler
        /// angles in degrees.
        /// </summary>
        private TemplateInfo CreateTemplateInfo(string sName, JsonData childInfo)
        {
            if (childInfo == null)
            {
                return null;
            }
            TemplateInfo info = new TemplateInfo();

            info.name = sName;
            int nC = childInfo.Count;
            info.nCount = nC;
            for (int i = 0; i < nC; i++)
            {
                JsonData data = childInfo[i];
                if (data.ContainsKey("pos") &&
                    data.ContainsKey("scale") &&
                    data.ContainsKey("rotate"))
                {
                    Vector3 pos = stringToVector(data["pos"].AsString);
                    Vector3 scale = stringToVector(data["scale"].AsString);
                    Quaternion rotate = Quaternion.Euler(stringToVector(data["rotate"].AsString));
                    ChildTemplate template = new ChildTemplate(pos, scale, rotate);
                    info.m_lChildInfo.Add(template);
                }

            }

            return info;

        }

        /// <summary>
        /// Parses "x,y,z"; for example, "1,2.5,-3" gives (1, 2.5, -3). Any other number of parts
        /// logs an error and returns the zero vector, and a part that is not a number makes
        /// float.Parse throw.
        /// </summary>
        private Vector3 stringToVector(string s)
        {
            Vector3 vector = Vector3.zero;
            string[] sSplits = s.Split(',');

            if (sSplits.Length != 3)
            {
                Debug.LogError("字符串" + s + "不能转换为坐标类值,文件配置有误 ");
                return vector;
            }
            vector.x = float.Parse(sSplits[0]);
            vector.y = float.Parse(sSplits[1]);
            vector.z = float.Parse(sSplits[2]);

            return vector;

        }

        /// <summary>
        /// "a,b" adds the same TemplateInfo object to both the a and b lists, and a category seen
        /// for the first time gets a new list. Pieces are not trimmed, so "a, b" files the template
        /// under " b".
        /// </summary>
        private void addTempleClassfy(string s, TemplateInfo template)
        {
            if (s.Contains(","))
            {
                string[] sSplits = s.Split(',');
                int nLen = sSplits.Length;
                for (int i = 0; i < nLen; i++)
                {
                    string strs = sSplits[i];
                    if (m_dicTemplate.ContainsKey(strs))
                    {
                        m_dicTemplate[strs].Add(template);
                    }
                    else
                    {
                        List<TemplateInfo> list = new List<TemplateInfo>();
                        list.Add(template);
                        m_dicTemplate[strs] = list;
                    }
                }
            }
            else
            {
                if (m_dicTemplate.ContainsKey(s))
                {
                    m_dicTemplate[s].Add(template);
                }
                else
                {
                    List<TemplateInfo> list = new List<TemplateInfo>();
                    list.Add(template);
                    m_dicTemplate[s] = list;
                }
            }
        }

        /// <summary>
        /// 返回该分类名下面的所有模板数组
        /// </summary>
        /// <param name="sClassifyName"></param>
        /// <returns></returns>
        public List<TemplateInfo> GetTemplate(string sClassifyName)
        {
            if (m_dicTemplate.ContainsKey(sClassifyName))
            {
                return m_dicTemplate[sClassifyName];
            }
            return null;
        }

        /// <summary>
        /// 根据某个模板确定出分类名称
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public string GetClassifyNameByTemplate(TemplateInfo info)
        {
            foreach (var pair in DicTemplate)
            {
                if (pair.Value != null)
                {
                    foreach (TemplateInfo candidate in pair.Value)
                    {
                        if (candidate.name == info.name && candidate.nCount == info.nCount)
                        {
                            return pair.Key;
                        }
                    }
                }
            }
            return "";

        }

        /// <summary>
        /// 按照自动创建方式去加载该实体
        /// </summary>
        /// <param name="sClassifyName"></param>
        public void CreateOnlineViewByAutoCreate(string sClassifyName, string guid, GameObject obj, int nHeight = 999, int nRotate = 0)
        {
            if (obj == null)
            {
                return;
            }
            List<TemplateInfo> listTemplates = GetTemplate(sClassifyName);
            if (listTemplates == null)
            {
                return;
            }
            TemplateInfo info;
            int nCount = listTemplates.Count;
            if (nCount <= 0)
            {
                return;
            }
            if (nCount == 1)
            {
                info = listTemplates[0];
            }
            else
            {
                int nrandom = UnityEngine.Random.Range(0, nCount);
                info = listTemplates[nrandom];
            }
            DistanceViewManager._Instance.CreateView_YJ_Online_ByLoad(guid, info, obj, true, true, nHeight, nRotate);
        }


    }
}
