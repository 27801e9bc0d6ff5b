using System;
using UnityEngine;
/// <summary>
/// Range of a highlighted passage inside one UI Text, identified by that Text's guid; serialized
/// into the notes JSON through NoteInfo.
/// </summary>
[Serializable]
public class UITextInfo
{
    // text的guid
    public string guidUIText;
    // 当前Text节点下，标注文字的索引开始和结束
    public int nBegin;
    public int nEnd;
}
