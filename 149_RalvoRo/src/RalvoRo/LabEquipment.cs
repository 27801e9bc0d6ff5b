/*
 * Keeps one shared lookup from a lab-object id to a group name and an array of component names,
 * plus two small data holders for equipment counts and cached scene objects. Callers register
 * entries with AddLabObj, where the first write for an id wins, or with ReplaceLabAssemblage and
 * AddLabAssemblageStructs, which overwrite or keep existing entries. Entries are read back one at
 * a time or as dictionaries filtered by a key list, and removed singly or all at once. Reads check
 * the key first and return null or leave the key out, so a missing id never throws.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace RalvoRo
{
    /// <summary>
    /// 试验器材在数字化器材栏中的数量/是否可限制数量
    /// </summary>
    public class LabEquipment
    {
        public int labObjType;
        public int count;
        public bool isNotLimit;
        public string guid;
    }


   /// <summary>
   /// 元组类型struct，两个string成员：group问题类型名称
   /// component数字化器材名称数组
   /// </summary>
    public struct LabAssemblageStruct
   {
       /// <summary>
       /// Many ids may share one group name, so group values are not unique across entries.
       /// </summary>
       public string group;
       /// <summary>
       /// The array is kept by reference. The getters below hand out this same array, so editing it
       /// changes the stored entry.
       /// </summary>
       public string[] component;

       public LabAssemblageStruct(string group, string[] component)
       {
           this.group = group;
           this.component = component;
       }
   }

    /// <summary>
    /// 问题装配管理者类型
    /// </summary>
    public class LabAssemblageManger : Singleton<LabAssemblageManger>
    {
        //存储LabObject设备的字段，key:LabObject设备名称，value:问题类型名称
        private Dictionary<string, LabAssemblageStruct> _labAssemblageDict = new Dictionary<string, LabAssemblageStruct>();

        public Dictionary<string, UnityEngine.GameObject> LabAssemblageDict { get;}
        /// <summary>
        /// 向Dict中添加数字化器材信息
        /// </summary>
        /// <param name="id">器材名称</param>
        /// <param name="group">题目类型名称</param>
        /// <param name="component">元件名称数组</param>
        public void AddLabObj(string id, string group, string[] component)
        {
            // For a duplicate id the existing entry is kept and the new group and components are
            // dropped without notice. Use ReplaceLabAssemblage to overwrite.
            if (!_labAssemblageDict.ContainsKey(id))
            {
                _labAssemblageDict.Add(id, new LabAssemblageStruct(group, component));
            }
        }

        /// <summary>
        /// 根据元件查询题目类型名称
        /// </summary>
        /// <param name="id">元件名称</param>
        /// <returns>元件组类型</returns>
        public string GetLabAssemblageGroupByID(string id)
        {
            // An unknown id gives null instead of an exception, so callers must check the result.
            if (_labAssemblageDict.Keys.Contains(id))
            {
                return _labAssemblageDict[id].group;
            }
            return null;
        }

        /// <summary>
        /// 根据元件名称获取元件名称数组
        /// </summary>
        /// <param name="id">元件名称</param>
        /// <returns>元件名称数组</returns>
        public string[] GetLabAssemblageComponentByID(string id)
        {
            if (_labAssemblageDict.Keys.Contains(id))
            {
                // Returns the stored array itself, not a copy.
                return _labAssemblageDict[id].component;
            }

            return null;
        }

        /// <summary>
        /// 根据元件名称删除dict中此元件信息
        /// </summary>
        /// <param name="id"></param>
        public void DelLabAssemblageByID(string id)
        {
            // Removing an id that is not present does nothing.
            _labAssemblageDict.Remove(id);
        }
        /// <summary>
        /// 替换装配信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="group"></param>
        /// <param name="component"></param>
        public void ReplaceLabAssemblage(string id, string group, string[] component)
        {
            // The indexer adds the entry when the id is new and overwrites it otherwise, unlike
            // AddLabObj.
            _labAssemblageDict[id] = new LabAssemblageStruct(group, component);
        }
        /// <summary>
        /// 重置dict为空
        /// </summary>
        public void ResetLabAssemblageDict()
        {
            _labAssemblageDict.Clear();
        }

        /// <summary>
        /// 获得题目类型名称的字符串数组
        /// </summary>
        /// <returns></returns>
        public string[] GetAllGroup()
        {
            // Collects one group per entry in dictionary enumeration order, with duplicates kept.
            // For example, a→"optics" and b→"optics" give ["optics","optics"], and an empty lookup
            // gives an empty array.
            List<string> group = new List<string> { };
            var enumerator = _labAssemblageDict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                group.Add(enumerator.Current.Value.group);
            }

            return group.ToArray();
        }

        public Dictionary<string, string[]> GetLabComponts(List<string> keys)
        {
            var dic = new Dictionary<string, string[]>();
            foreach (var key in keys)
            {
                // Keys that are not registered are skipped, so the result can be smaller than the
                // list. A key that appears twice in the list makes dic.Add throw
                // ArgumentException.
                if (_labAssemblageDict.Keys.Contains(key))
                {
                    dic.Add(key, _labAssemblageDict[key].component);
                }
            }
            return dic;
        }

        public Dictionary<string, string> GetLabGroups(List<string> keys)
        {
            // Same filtering as GetLabComponts, but it returns group names.
            var dic = new Dictionary<string, string>();
            foreach (var key in keys)
            {
                if (_labAssemblageDict.Keys.Contains(key))
                {
                    dic.Add(key, _labAssemblageDict[key].group);
                }
            }
            return dic;
        }

        public void AddLabAssemblageStructs(Dictionary<string, LabAssemblageStruct> labAssemblageDict,bool replaceExisted=true)
        {
            var enumerator = labAssemblageDict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // With replaceExisted true (the default), incoming entries overwrite stored ones.
                // With false, existing ids keep their entry and only new ids are added.
                if (replaceExisted)
                {
                    _labAssemblageDict[enumerator.Current.Key] = enumerator.Current.Value;
                }
                else if (!_labAssemblageDict.ContainsKey(enumerator.Current.Key))
                {
                    _labAssemblageDict.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
            }
            
        }
        public Dictionary<string, LabAssemblageStruct> GetLabAssemblageStructs(List<string> keys)
        {
            // The values are struct copies, but the component arrays inside them are still shared
            // with the stored entries.
            var dic = new Dictionary<string, LabAssemblageStruct>();
            foreach (var key in keys)
            {
                if (_labAssemblageDict.Keys.Contains(key))
                {
                    dic.Add(key, _labAssemblageDict[key]);
                }
            }
            return dic;
        }
    }
    
    

    /// <summary>
    /// LabObject对象缓存
    /// </summary>
    public struct LabObjectStruct
    {
        public GameObject labObj;
        public LitJson.JsonData labObjJD;//标准Json数据格式
        /// <summary>
        /// labObjJD defaults to null, so a cache entry may hold only the GameObject.
        /// </summary>
        public LabObjectStruct(GameObject labObj, LitJson.JsonData labObjJD=null)
        {
            this.labObj = labObj;
            this.labObjJD = labObjJD;
        }
    }
}
