/*
 * Describes one kind of lab object: name, resource name, numeric type, description,
 * classification, Lua agent, and slave, hidden and drug settings; it is serializable, sorts by
 * name and can copy all its fields from another unit.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using UnityEngine;
using RalvoRo;
using RalvoRo.LabFramework;

[Serializable]
public class LabObjUnit : IComparable<LabObjUnit>
{
    public string Name = "";//对象名称
    public string ResourceName = "";//资源名称
    public int type;//对象类型
    public string Introduce = "";//物体简介
    public string Classificate = String.Empty;
    public string LuaAgent = "";// lua代理类
    public string NumberName = String.Empty;
    public bool IsSlave = false;
    public string Slaves = String.Empty;
    public bool IsHidden = false;
    public string Status = String.Empty;
    public bool IsDrug = false;
    //DrugData
    public string DrugData = String.Empty;
    public DrugData DrugInfo
    {
        get
        {
            // Parses DrugData anew on every read, and only when IsDrug is set; otherwise the
            // result is null.
            if (this.IsDrug)
            {
                return RalvoRo.DrugData.ToObject(this.DrugData);
            }
            return null;
        }
    }

    /// <summary>
    /// 排序比较
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public int CompareTo(LabObjUnit unit)
    {
        // Sorting uses Name alone, so units of different types with equal names compare as equal;
        // a null Name on this unit throws.
        return this.Name.CompareTo(unit.Name);
    }

    /// <summary>
    /// 复制拷贝
    /// </summary>
    /// <param name="other"></param>
    public void Copy(LabObjUnit other)
    {
        // Copies every public field, including type and the raw DrugData string; DrugInfo is not
        // stored and follows from the copied values.
        this.Name = other.Name;
        this.ResourceName = other.ResourceName;
        this.type = other.type;
        this.Introduce = other.Introduce;
        this.Classificate = other.Classificate;
        this.LuaAgent = other.LuaAgent;
        this.NumberName = other.NumberName;
        this.IsSlave = other.IsSlave;
        this.Slaves = other.Slaves;
        this.IsHidden = other.IsHidden;
        this.Status = other.Status;
        this.IsDrug = other.IsDrug;
        this.DrugData = other.DrugData;
    }
}
