/*
 * Holds one lab document's data in public fields: object, step, UI and scene lists, title, record,
 * global settings text, current scene ID and mm-to-Unity scale.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using NSLog;
using RalvoRo.LabFramework;

public class CircuitData
{
    public string FileTimeStamp = "";
    public string examId = "";
    public List<string> m_LabObject = new List<string>();
    public List<string> m_LabStepObj = new List<string>();
    public List<string> m_LabUIObject = new List<string>();
    public List<string> m_labScenes = new List<string>();
    public string LabTitle = "";
    public LabRecord m_LabRecord = new LabRecord();
    public string m_GlobalSetting = "";
    public string m_currentLabSceneID = "";//当前场景ID
    public float m_Scale = 0;//mm 转换为 unity坐标的系数
    /// <summary>
    /// Empties only the object, step and scene lists; the UI list, the record and the string and
    /// scale fields keep their values.
    /// </summary>
    public void Clear()
    {
        m_LabObject.Clear();
        m_LabStepObj.Clear();
        m_labScenes.Clear();
    }
}
