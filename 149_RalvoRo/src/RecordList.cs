/*
 * Holds a lab's operation records: each RecordUnit has content, type, a modified flag and time
 * text, and LabRecord keeps them in one list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using RalvoRo.LabFramework;

public class RecordUnit
{
    public string Content;//操作
    public int Type;//类型
    public bool isModify;//是否有修改
    public string time;
}

public class LabRecord//从解析
{
    public List<RecordUnit> m_recordList = new List<RecordUnit>();
    public List<RecordUnit> GetLabRecordInfo()
    {
        // Returns the live list, so changes made through it alter this record.
        return m_recordList;
    }
    public void SetLabRecordInfo(List<RecordUnit> l)
    {
        m_recordList.Clear();
        m_recordList.AddRange(l);
    }
}
