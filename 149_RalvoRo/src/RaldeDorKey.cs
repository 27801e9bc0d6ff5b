/*
 * Names the JSON keys of a lab file's top-level sections (title, timestamp, exam id, object, step,
 * record and global setting blocks) and of recording start and stop messages.
 */
using System;

/// <summary>
/// 导出key
/// </summary>
public class RaldeDorKey
{
    //lab数据str
    public const string LabTitle = "LabTitle";
    public const string FileTimeStamp = "FileTimeStamp";
    /// <summary>
    /// Lowercase "examId", unlike the capitalised keys around it.
    /// </summary>
    public const string ExamId = "examId";
    //json->labobject
    public const string LabObject = "m_LabObject";
    //json->labstep
    public const string LabStepObj = "m_LabStepObj";
    //json->record
    public const string LabRecord = "m_LabRecord";
    //json->record
    public const string GlobalSetting = "m_GlobalSetting";

    //录像start
    public const string Type = "type";
    public const string Value = "value";
    public const string Start = "start";
    public const string Files = "files";
    public const string Url = "url";
    public const string Data = "data";
    public const string Stop = "stop";
    /// <summary>
    /// Holds "url", the same string as Url, so both constants address one entry.
    /// </summary>
    public const string stopTimestamp = "url";
}
