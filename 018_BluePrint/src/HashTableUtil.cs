/*
 * Exposes HashList operations as client blueprint nodes: add, remove, clear, lookup by key, key
 * and value tests, and count. Each method checks its inputs first and reports any rejection by
 * broadcasting a warning text under "Debug_PrintWarning2Console". It then returns a neutral value
 * (nothing, null, false or 0) rather than throwing. Unlike ArrayListUtil, no type check is made,
 * so a table may mix key and value types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BluePrint;
using Welrazo.MessageHelper;

/// <summary>
/// HashTable工具类
/// </summary>
public class HashTableUtil :IBluePrintCom
{ 
        public string bpMngGuid { get; set; }
    /// <summary>
    /// hashTable新增节点
    /// </summary>
    [BluePrintAttribute("HashTableAdd", "c1a0704e-cb6c-444c-af3a-859f07c2e5d9",BPContextType.ClientType, "工具类/HashTable操作/Add", "增加节点")]
    public void HashTableAdd(HashList target, object key, object value)
    {
        // Null values are refused, so a key stored through this node always maps to a non-null
        // value.
        if (target == null || key == null || value == null)
        {
            string log = "The param is null.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

        // A repeated key is reported and skipped rather than overwriting the stored entry: adding
        // ("a", 1) and then ("a", 2) leaves 1 in place.
        if (target.Contains(key))
        {
            string log = "Add duplicate key.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }
        target.Add(key, value);
    }

    /// <summary>
    /// hashTable删除节点
    /// </summary>
    [BluePrintAttribute("HashTableRemove", "2a9e88d5-bfb0-4372-afee-b33ab656c6eb",BPContextType.ClientType, "工具类/HashTable操作/Remove", "删除节点")]
    public void HashTableRemove(HashList target, object key)
    {
        if (target == null || key == null)
        {
            string log = "The param is null";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

        // Checking Contains first lets a missing key produce a warning instead of passing
        // silently.
        if (target.Contains(key))
        {
            target.Remove(key);
        }
        else
        {
            string log = "Do not contain the key.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

    }

    /// <summary>
    /// hashTable清空
    /// </summary>
    [BluePrintAttribute("HashTableClear", "ad75e566-273d-4c85-82a9-908bdf2d9369",BPContextType.ClientType, "工具类/HashTable操作/Clear", "清空容器")]
    public void HashTableClear(HashList target)
    {
        // An empty table is rejected along with a null one, so clearing it broadcasts a warning
        // and changes nothing.
        if (target == null || target.Count == 0)
        {
            string log = "The param is null";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return;
        }

        target.Clear();
    }
    /// <summary>
    /// 根据key获取值
    /// </summary>
    [BluePrintAttribute("HashTableGainer", "cb7807b9-cbab-4618-bc69-af348944c27e",BPContextType.ClientType, "Utilities/GetTable/GetValueByKey" , "获取key对应的值")]
    public object HashTabelGainer(HashList target, object key)
    {
        if (target == null || key == null)
        {
            string log = "The param is null";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return null;
        }

        // Contains guards the indexer so that a missing key is reported. Values added through
        // HashTableAdd are never null, so for them a null return means a rejected or missing key.
        if (target.Contains(key))
        {
            return target[key];
        }
        else
        {
            string log = "Do not contain the key.";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return null;
        }
    }

    /// <summary>
    /// 查询是否有这个key
    /// </summary>
    [BluePrintAttribute("HashTableContains", "dce63929-a3f3-4e32-afee-ae17a897ee62",BPContextType.ClientType, "Utilities/GetTable/Contains" , "查询容器是否包含此key")]
    public bool HashTableContains(HashList target , object key)
    {
        if (target == null || key == null)
        {
            string log = "The param is null";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return false;
        }

        // A missing key is not warned about here; false is the normal answer.
        return target.Contains(key);
    }
    /// <summary>
    /// 查询是否有这个值
    /// </summary>
    [BluePrintAttribute("HashTableContainValue", "8746ed5b-5aa2-4f48-a393-1e4ce0ea031c",BPContextType.ClientType, "Utilities/GetTable/ContainsValue" , "查询容器是否包含此value")]
    public bool HashTableContainValue (HashList target , object value)
    {
        if (target == null || value == null)
        {
            string log = "The param is null";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return false;
        }

        // A null value is turned away before the search, so asking about null returns false with a
        // warning.
        return target.ContainsValue(value);
    }
    /// <summary>
    /// 获取容器大小
    /// </summary>
    [BluePrintAttribute("HashTableCount", "745e2728-643f-4b7b-acc5-67f7295ca49b",BPContextType.ClientType, "Utilities/GetTable/Count" , "获取容器大小")]
    public int HashTableCount(HashList target)
    {
        // Only null is rejected; an empty table returns 0 with no warning, unlike ArrayListCount,
        // which warns on an empty list.
        if (target == null)
        {
            string log = "The param is null";
            MessageHelper.BroadcastMsg("Debug_PrintWarning2Console", log);
            return 0;
        }

        return target.Count;
    }
}
