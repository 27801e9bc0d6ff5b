/*
 * Exposes ArrayList operations as blueprint nodes for the client context: add, insert, remove,
 * clear, read by index, membership test and count. Every method validates its inputs first. On
 * rejection it broadcasts a warning text under "Debug_PrintWarning2Console" and returns a neutral
 * value instead of throwing. The add, insert, remove and contains methods treat the type of
 * element 0 as the list's element type and accept a value only when its runtime type matches
 * exactly. A list must therefore already hold one element before anything can be added to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BluePrint;
using Welrazo.MessageHelper;

/// <summary>
/// ArrayList工具类
/// </summary>
public class ArrayListUtil : IBluePrintCom
{ 
        public string bpMngGuid { get; set; }
    /// <summary>
    /// list增加节点
    /// </summary>
    [BluePrintAttribute("ArrayListAdd", "1b281f13-86f9-4e6a-82c8-ba90b790c0bb",BPContextType.ClientType, "工具类/ArrayList操作/Add", "在list尾部增加节点")]
    public void ArrayListAdd(ArrayList target, object value)
    {
        // An empty list is refused as well as a null one, because the element type is read from
        // target[0]; an empty list therefore can never receive its first element through this
        // node.
        if (target == null || target.Count == 0 || value == null)
        {
            string log = "List or param is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

        Type installType = target[0].GetType();
        Type paramType = value.GetType();
        // Exact type equality, not assignability: a list holding the int 3 rejects the value 3L
        // because Int32 and Int64 differ, and a subclass instance is rejected when element 0 is
        // its base type.
        if (paramType == installType)
        {
            target.Add(value);
        }
        else
        {
            string log = "The param type is not fit";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
        }
    }

    /// <summary>
    /// list指定位置插入节点
    /// </summary>
    [BluePrintAttribute("ArrayListInsert", "d414fa4c-bba7-41f6-8b07-e79c17586c28",BPContextType.ClientType, "工具类/ArrayList操作/Insert", "在索引位插入节点")]
    public void ArrayListInsert(ArrayList target,int index, object value)
    {
        if (target == null || target.Count == 0 || value == null)
        {
            string log = "List or param is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console",log);
            return;
        }

        Type installType = target[0].GetType();
        Type paramType = value.GetType();
        if(paramType == installType)
        {
            // Only indexes 0..Count-1 pass, so for a 3-item list index 3 (the end) is refused and
            // appending must go through ArrayListAdd; inserting at 0 shifts every existing item up
            // by one.
            if(index>=0 && index<target.Count)
            {
                target.Insert(index, value);
            }
            else
            {
                string log = "The index is out of bound";
                MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            }
        }
        else
        {
            string log = "The param type is not fit";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
        }
    }

    /// <summary>
    /// list删除节点
    /// </summary>
    [BluePrintAttribute("ArrayListRemove", "119837c0-e209-44ad-9675-02c04236c535",BPContextType.ClientType, "工具类/ArrayList操作/Remove", "删除节点")]
    public void ArrayListRemove(ArrayList target, object value)
    {
        if (target == null || target.Count == 0 || value == null)
        {
            string log = "List or param is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

        Type installType = target[0].GetType();
        Type paramType = value.GetType();
        if (paramType == installType)
        {
            // Contains and Remove compare with Equals, and Remove takes out only the first
            // matching item, so duplicates remain after one call.
            if(!target.Contains(value))
            {
                MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", "target do not contain this value");
            }
            else
                target.Remove(value);
        }
        else
        {
            string log = "The param type is not fit";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
        }
    }

    /// <summary>
    /// list清空
    /// </summary>
    [BluePrintAttribute("ArrayListClear", "84a59ef9-9469-4850-99fb-74ab5fdf5e23",BPContextType.ClientType, "工具类/ArrayList操作/Clear", "清空数据")]
    public void ArrayListClear(ArrayList target)
    {
        // An empty list takes the same warning path as a null one, so clearing an already empty
        // list broadcasts a warning and changes nothing.
        if (target == null || target.Count == 0 )
        {
            string log = "List is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

        target.Clear();
    }
    /// <summary>
    /// 获取节点
    /// </summary>
    [BluePrintAttribute("ArrayListGainer", "0571eb5c-1e84-452d-9d9f-54dea75c2f8c",BPContextType.ClientType, "Utilities/GetArray/GetValueByIndex", "根据index获取数据")]
    public object ArrayListGainer(ArrayList target, int index)
    {
        if (target == null || target.Count == 0)
        {
            string log = "List is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return null;
        }

        // Valid indexes are 0..Count-1; for a 3-item list both 3 and -1 return null after a
        // warning, which the caller cannot tell apart from a stored null element.
        if (index >= target.Count || index < 0)
        {
            string log = "The index is out of bound";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return null;
        }

        return target[index];
    }
    /// <summary>
    /// 查询list是否包含此值
    /// </summary>
    [BluePrintAttribute("ArrayListContians", "arraylistcontains",BPContextType.ClientType, "Utilities/GetArray/Contains" , "查询列表是否存在此数据")]
    public bool ArrayListContains(ArrayList target, object value)
    {
        if (target == null || target.Count == 0 || value == null)
        {
            string log = "List or param is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return false;
        }

        Type installType = target[0].GetType();
        // value has been null-checked above, so GetType is safe here.
        Type paramType = value.GetType();

        // A type mismatch returns false, the same answer as a genuine miss, but also broadcasts a
        // warning.
        if (paramType == installType)
        {
            return target.Contains(value);
        }
        else
        {
            string log = "The param type is not fit";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return false;
        }
    }
    /// <summary>
    /// 获取list大小
    /// </summary>
    [BluePrintAttribute("ArrayListCount", "97745e69-36ac-4076-9d6e-2e09d669c323",BPContextType.ClientType,"Utilities/GetArray/Count" ,"获取列表长度")]
    public int ArrayListCount(ArrayList target)
    {
        // An empty list returns 0, its true count, yet still broadcasts the warning text used for
        // a null list.
        if (target == null || target.Count == 0)
        {
            string log = "List is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return 0;
        }

        return target.Count;
    }

}
