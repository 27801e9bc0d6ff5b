/*
 * Holds two static helpers. ObjectScale is a single lazily created instance storing the
 * mm-to-Unity scale factor, 1.7 by default, read and written as a JSON object with one Scale key.
 * OldLabDataAccessor keeps old-format lab introduction entries in a static dictionary keyed by
 * title; the getters load it once from the current scene's data, guarded by the Init flag, and
 * Clear or setting Init to false lets the next getter load again. Other methods add, replace,
 * remove, filter or serialize the entries in place.
 */
using System.Collections.Generic;
using LitJson;

public class ObjectScale
{
    private static ObjectScale _ObjectScale;
    public static ObjectScale Instance
    {
        get
        {
            if (_ObjectScale == null)
                _ObjectScale = new ObjectScale();
            return _ObjectScale;
        }
    }
    private float _Scale = 1.7f;
    /// <summary>
    /// mm 转换为 unity坐标的系数
    /// </summary>
    public float Scale
    {
        get { return _Scale; }
        set { _Scale = value; }
    }

    /// <summary>
    /// json data 
    /// </summary>
    /// <returns></returns>
    public LitJson.JsonData GetJsonData()
    {
        LitJson.JsonData data = new LitJson.JsonData();
        // The float widens to a double, so 1.7f is stored as about 1.7000000477 rather than
        // exactly 1.7.
        data["Scale"] = _Scale;
        return data;
    }
    public void SetJsonData(LitJson.JsonData data)
    {
        if (data.ContainsKey("Scale"))
        {
            // Goes through ToString and float.Parse, which use the current culture; a missing key
            // leaves the scale unchanged. A stored 1.7000000477 parses back to 1.7f.
            _Scale = float.Parse(data["Scale"].ToString());
        }
    }
}

/// <summary>
/// 处理旧数据兼容性的相关方法
/// </summary>
public static class OldLabDataAccessor
{
    /// <summary>
    /// 是否已初始化过数据
    /// </summary>
    public static bool Init
    {
        get { return _init; }
        set { _init = value; }
    }

    /// <summary>
    /// 旧数据
    /// </summary>
    private static Dictionary<string, OldLabData.LabParticleIntroduceData> _dic = new Dictionary<string, OldLabData.LabParticleIntroduceData>();
    /// <summary>
    /// Set by initOldLabData before loading, so a failed or empty load is not retried until Clear
    /// runs or Init is set to false.
    /// </summary>
    private static bool _init = false;
    private static void initOldLabData()
    {
        if (!_init)
        {
            _init = true;
            _dic.Clear();
            //找到当前场景的帮助数据
            foreach (var item in RalvoRo.LabModelInstance.Instance.dicSceneModelInstance)
            {
                RalvoRo.SceneModelInstance scene = item.Value;
                if (scene.ID == RalvoRo.LabModelInstance.Instance.currentSceneID &&
                    !string.IsNullOrEmpty(scene.data.induceData))
                {//如果是当前场景，并且induceData不为空
                    JsonData introduceData = JsonMapper.ToObject(scene.data.induceData);
                    //针对两种不同的数据格式加入对应的初始化过程
                    if (introduceData.IsObject)
                    {
                        // A JSON object maps titles straight to entries and replaces the whole
                        // dictionary; an array goes through initParticleIntroduceData, entry by
                        // entry.
                        _dic = JsonMapper.ToObject<Dictionary<string, OldLabData.LabParticleIntroduceData>>(scene.data.induceData);
                    }
                    else
                    {
                        initParticleIntroduceData(introduceData);
                    }
                    // Returning here skips the fallback below even if the parsed data held no
                    // entries.
                    return;
                }
            }
            // Reached only when no scene matched above, so the dictionary is still empty; the
            // fallback searches the LabScenes array of the lab JSON for the first entry with the
            // current ID and loads its InduceData, if present.
            if (_dic.Count == 0)//上面没有找到数据的话
            {
                //从数据中直接获取
                JsonData json = RalvoRo.LabModelInstance.Instance.jsonData;
                string scenes = "LabScenes";
                if (json.ContainsKey(scenes))
                {
                    JsonData dataScenes = json[scenes];
                    if (dataScenes.IsArray && dataScenes.Count > 0)
                    {
                        for (int i = 0; i < dataScenes.Count; i++)
                        {
                            JsonData iterScene = dataScenes[i];
                            string id = "ID";
                            if (iterScene.ContainsKey(id) && (int)iterScene[id] ==
                                RalvoRo.LabModelInstance.Instance.currentSceneID)
                            {
                                string induceData = "InduceData";
                                if (iterScene.ContainsKey(induceData))
                                {
                                    initParticleIntroduceData(iterScene[induceData]);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初始化旧实验帮助数据
    /// </summary>
    /// <param name="introduceData"> 帮助数据 </param>
    private static void initParticleIntroduceData(JsonData introduceData)
    {
        // Anything but an array is ignored; each element is read into a new entry and stored under
        // its Title.
        if (introduceData.IsArray)
        {
            if (introduceData.Count > 0)
            {
                for (int i = 0; i < introduceData.Count; i++)
                {
                    OldLabData.LabParticleIntroduceData particleInduceData =
                        new OldLabData.LabParticleIntroduceData();
                    particleInduceData.SetJsonData(introduceData[i]);
                    AddParticleIntroduceData(particleInduceData.Title, particleInduceData);
                }
            }
        }
    }

    /// <summary>
    /// 清空旧数据
    /// </summary>
    public static void Clear()
    {
        _dic.Clear();
        _init = false;
    }

    /// <summary>
    /// 游戏运行间添加新的实验介绍数据
    /// <param name="name"> 介绍数据Title</param>
    /// <param name="data"> 数据值 </param>
    public static void AddParticleIntroduceData(string name, OldLabData.LabParticleIntroduceData data)
    {
        // Dictionary.Add throws on a title already present or a null title, so a second array
        // element with the same Title ends loading with an exception;
        // AddOrUpdateParticleIntroduceData replaces instead.
        _dic.Add(name, data);
    }

    /// <summary>
    /// 添加或更新实验介绍数据
    /// <param name="name"> 介绍数据Title</param>
    /// <param name="data"> 数据值 </param>
    public static void AddOrUpdateParticleIntroduceData(string name, OldLabData.LabParticleIntroduceData data)
    {
        if (_dic.ContainsKey(name))
        {
            _dic[name] = data;
        }
        else
        {
            AddParticleIntroduceData(name, data);
        }
    }

    /// <summary>
    /// 设置json数据
    /// </summary>
    /// <param name="jsonData">实验数据的JSON节点</param>
    /// <param name="obj">标记数据节点对应的数据在</param>
    /// <param name="key">保存数据的关键字</param>
    public static void SetData(JsonData jsonData, ref string obj, string key)
    {
        if (jsonData.ContainsKey(key))
        {
            obj = (string)jsonData[key];
        }
    }

    /// <summary>
    /// 设置json数据
    /// </summary>
    /// <param name="jsonData">实验数据的JSON节点</param>
    /// <param name="obj">标记数据节点对应的数据在</param>
    /// <param name="key">保存数据的关键字</param>
    public static void SetData(JsonData jsonData, ref int obj, string key)
    {
        if (jsonData.ContainsKey(key))
        {
            obj = (int)jsonData[key];
        }
    }

    /// <summary>
    /// 设置json数据
    /// </summary>
    /// <param name="jsonData">实验数据的JSON节点</param>
    /// <param name="obj">标记数据节点对应的数据在</param>
    /// <param name="key">保存数据的关键字</param>
    public static void SetData(JsonData jsonData, ref float obj, string key)
    {
        if (jsonData.ContainsKey(key))
        {
            // LitJson keeps a number with a fraction as a double, so that case is read as double
            // and narrowed; any other number goes through the direct cast.
            obj = jsonData[key].IsDouble ? (float)(double)jsonData[key] : (float)jsonData[key];
        }
    }

    public static string GetJson()
    {
        // Serializes the current entries without loading them first, so with nothing loaded or
        // added the result is an empty JSON object.
        return JsonMapper.ToJson(_dic);
    }

    public static OldLabData.LabParticleIntroduceData GetOldStepData()
    {
        initOldLabData();
        OldLabData.LabParticleIntroduceData result;
        // The entry titled "实验步骤" is the step data; GetOldTestPointData returns every other entry.
        if (_dic.TryGetValue("实验步骤", out result))
        {
            return result;
        }
        return null;
    }
    public static List<OldLabData.LabParticleIntroduceData> GetOldTestPointData()
    {
        initOldLabData();
        List<OldLabData.LabParticleIntroduceData> list = new List<OldLabData.LabParticleIntroduceData>();
        foreach (var item in _dic)
        {
            // With titles 实验步骤, A and B, the list holds A and B in the dictionary's enumeration
            // order.
            if (item.Key != "实验步骤")
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    public static OldLabData.LabParticleIntroduceData GetParticleInroduceData(string itemName)
    {
        initOldLabData();
        OldLabData.LabParticleIntroduceData result;
        if (_dic.TryGetValue(itemName, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// 获取所有LabParticleIntroduceData列表
    /// </summary>
    /// <returns></returns>
    public static List<string> GetAllParticleIntroduceDataItemName(bool autoInit)
    {
        // With autoInit false the names come from whatever the dictionary holds, without loading.
        if (autoInit)
        {
            initOldLabData();
        }
        List<string> list = new List<string>();
        foreach (var item in _dic)
        {
            list.Add(item.Key);
        }
        return list;
    }

    /// <summary>
    /// 按条目移除实验介绍数据
    /// </summary>
    /// <param name="itemName"></param>
    public static void RemoveParticleIntroduceData(string itemName)
    {
        if (_dic.ContainsKey(itemName))
        {
            _dic.Remove(itemName);
        }
    }

    /// <summary>
    /// 设置选中的实验介绍数据字典
    /// </summary>
    public static void FilterParticleIntroduceData(List<string> itemList)
    {
        //创建新的字典
        Dictionary<string, OldLabData.LabParticleIntroduceData> filter =
            new Dictionary<string,OldLabData.LabParticleIntroduceData>();
        // Keeps only the listed titles that exist, in list order: with entries A, B and C and the
        // list C, A, X, the result holds C and A. A title listed twice throws on Add. Nothing is
        // loaded first, so before loading this leaves an empty dictionary and the next getter
        // still loads everything.
        for (int i = 0; i < itemList.Count; i++)
        {
            OldLabData.LabParticleIntroduceData data;
            if (_dic.TryGetValue(itemList[i], out data))
            {
                filter.Add(itemList[i], data);
            }
        }
        _dic.Clear();
        _dic = filter;
    }
}
