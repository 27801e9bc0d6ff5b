/*
 * Keeps a registry of lab object units keyed by their numeric type in a static dictionary that
 * every instance shares. InitObjDataDictionary fills it from an XML list, and AddObjUnit adds or
 * replaces single entries. Lookups by type or by predicate fill a unit's remaining fields from its
 * JSON config when it is returned while its Name is still empty, so a unit is complete only after
 * passing through FindObjUnit.
 */
using System;
using UnityEngine;
using Autofac;
using System.Collections.Generic;
using RalvoRo.LabFramework;
using LitJson;

public class LabObjUnitManager
{
    /// <summary>
    /// Static, so Clear on any instance empties the registry for every instance.
    /// </summary>
    private static Dictionary<int, LabObjUnit> m_ItemsDictionary = new Dictionary<int, LabObjUnit>();//物体字典
    /// <summary>
    /// 配置文件
    /// </summary>
    private static string LabUnitCfgPath
    {

        get
        {
            if (Application.platform == RuntimePlatform.PS4)
                return Application.persistentDataPath + "/LabObjUnit.xml";
            else
                return Application.streamingAssetsPath + "/LabObjUnit.xml";
        }

    }

    /// <summary>
    /// 物体数据字典
    /// </summary> 
    public static Dictionary<int,LabObjUnit> ItemsDictionary
    {
        get { return LabObjUnitManager.m_ItemsDictionary; }
    }
    public void InitObjDataDictionary()
    {
        // The units listed in LabObjUnit.xml (an ArrayOfLabObjUnit); their names and agents come later from each
        // unit's JSON (LoadUnitConfig). Without the file the registry fills only through AddObjUnit.
        if (!System.IO.File.Exists(LabUnitCfgPath))
        {
            return;
        }
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<LabObjUnit>));
        using (var stream = System.IO.File.OpenRead(LabUnitCfgPath))
        {
            // Entries go through AddObjUnit, so a later entry with the same type replaces an
            // earlier one.
            foreach (var unit in (List<LabObjUnit>)serializer.Deserialize(stream))
            {
                AddObjUnit(unit);
            }
        }
    }
    /// <summary>
    /// 通过实验物品类型查找实验物体的组件配置
    /// </summary>
    /// <param name="labObjType">实验物品类型</param>
    /// <returns>实验物体的组件配置</returns>
    public LabObjUnit FindObjUnit(int labObjType)
    {
        if (m_ItemsDictionary.ContainsKey(labObjType))
        {
            var unit = m_ItemsDictionary[labObjType];
            // Completes the unit's fields from its JSON before handing it out.
            LoadUnitConfig(unit);
            return unit;
        }
        return null;
    }
    public LabObjUnit FindObjUnit(Predicate<LabObjUnit> filter)
    {
        // Returns the first match in dictionary order; the filter sees units whose config may not
        // be loaded yet, so Name, LuaAgent and the other JSON fields can still be empty.
        foreach (var item in m_ItemsDictionary)
        {
            if(filter(item.Value))
            {
                LoadUnitConfig(item.Value);
                return item.Value;
            }
        }

        return null;
    }
    public void AddObjUnit(LabObjUnit newUnit)
    {
        if (!m_ItemsDictionary.ContainsKey(newUnit.type))
        {
            m_ItemsDictionary.Add(newUnit.type, newUnit);
        }
        else
        {
            m_ItemsDictionary[newUnit.type] = newUnit;
        }
    }

    public void SaveToLocal()
    {

    }
    public void Clear()
    {
        if (m_ItemsDictionary != null)
        {
            m_ItemsDictionary.Clear();
        }
    }
    private void LoadUnitConfig(LabObjUnit unit)
    {
        // An empty Name marks a unit whose JSON has not been read; ObjName fills it, so later
        // lookups skip reloading. If reading fails, a warning is logged, Name stays empty and the
        // next lookup tries again, while fields set before the failure keep their new values.
        if(string.IsNullOrEmpty(unit.Name))
        {
            try 
            {
                string configJson = string.Empty;
                if (DependencyInjection.Container.Resolve<IVLabCommon>().UseLocalResource)
                {
                    // With ResourceName "Battery" this gives
                    // dataPath/../../ElementResource/LabElementLua/Battery_PC/resource/Battery.json;
                    // the other branch puts Battery_PC/resource/Battery.json under the download
                    // path.
                    configJson = string.Format("{0}/../../ElementResource/LabElementLua/{1}_PC/resource/{2}.json", Application.dataPath, unit.ResourceName, unit.ResourceName);
                }
                else
                {
                    configJson = string.Format("{0}/{1}_PC/resource/{2}.json", ConstantData.LabObjDownLoadPath, unit.ResourceName, unit.ResourceName);
                }
                JsonData json = JsonHelper.LoadJson(configJson);
                unit.NumberName = json["NumberName"].ToString();
                unit.LuaAgent = json["LuaAgent"].ToString();
                unit.Classificate = json["Classificate"].ToString();
                unit.Name = json["ObjName"].ToString();
                // Optional keys are reset to defaults first, so values from the XML list are
                // replaced even when the JSON lacks the key.
                unit.IsSlave = false;
                if (json.ContainsKey("IsSlave"))
                {
                    unit.IsSlave = (bool)json["IsSlave"];
                }
                unit.Slaves = string.Empty;
                if (json.ContainsKey("Slaves"))
                {
                    unit.Slaves = json["Slaves"].ToString();
                }
                unit.IsDrug = false;
                if (json.ContainsKey("IsDrug"))
                {
                    unit.IsDrug = (bool)json["IsDrug"];
                }
                unit.DrugData = string.Empty;
                if (json.ContainsKey("DrugData"))
                {
                    unit.DrugData = (string)json["DrugData"];
                }
            }
            catch(Exception e)
            {
                Debug.LogWarningFormat("[LabObjData] LoadUnitConfig exception: {0}", e.Message);
            }
        }
    }
}
