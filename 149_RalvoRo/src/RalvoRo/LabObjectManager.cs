/*
 * Keeps one registry of lab objects for the single shared instance reached through Singleton, with
 * each guid mapped to a scene GameObject and its JSON description. Objects enter through
 * AddLabObj, change through the ReplaceLabObj overloads or AddLabObjStructs, and leave through the
 * delete and reset calls. The other methods look entries up by guid, type, number name or Unity
 * instance id, or show and hide every object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LabFramework;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
    public class LabObjectManager : Singleton<LabObjectManager>
    {
        /// <summary>
        /// Each value pairs a GameObject with its JsonData, and either half may be null because
        /// AddLabObj takes null JSON by default.
        /// </summary>
        private Dictionary<string, LabObjectStruct> labObjDict = new Dictionary<string, LabObjectStruct>(); //实验对象管理
        #region object Management

        public void AddLabObj(string guid, GameObject labObject, JsonData jsonData = null)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // A guid that is already present is ignored, so the first object added wins; use
            // ReplaceLabObj to change an entry.
            if (!labObjDict.ContainsKey(guid))
            {
                labObjDict.Add(guid, new LabObjectStruct(labObject, jsonData));
            }
        }

        public GameObject GetLabObjGoByID(string guid)
        {
            // An empty or unknown guid returns null instead of throwing.
            if (!string.IsNullOrEmpty(guid) && labObjDict.ContainsKey(guid))
            {
                return labObjDict[guid].labObj;
            }
            return null;
        }

        public JsonData GetLabObjJsonDataByID(string guid)
        {
            if (!string.IsNullOrEmpty(guid) && labObjDict.ContainsKey(guid))
            {
                return labObjDict[guid].labObjJD;
            }
            return null;
        }

        public void DelLabObjByID(string guid)
        {
            if (!string.IsNullOrEmpty(guid) && labObjDict.ContainsKey(guid))
            {
                labObjDict.Remove(guid);
            }
        }

        /// <summary>
        /// This deletes each guid in turn, and the single-guid overload skips unknown or empty
        /// ones. A null array throws on Length.
        /// </summary>
        public void DelLabObjByID(string[] guids)
        {
            for (int i = 0; i < guids.Length; i++)
            {
                DelLabObjByID(guids[i]);
            }
        }

        /// <summary>
        /// Only existing guids are replaced, and this overload keeps the stored JSON while swapping
        /// the GameObject. A two-argument call with a GameObject binds here, not to the overload
        /// with the optional JSON.
        /// </summary>
        public void ReplaceLabObj(string guid, GameObject labObject)
        {
            if (!string.IsNullOrEmpty(guid) && labObjDict.ContainsKey(guid))
            {
                labObjDict[guid] = new LabObjectStruct(labObject, labObjDict[guid].labObjJD);
            }
        }

        /// <summary>
        /// Keeps the stored GameObject and swaps only the JSON.
        /// </summary>
        public void ReplaceLabObj(string guid, JsonData labObjJD)
        {
            if (!string.IsNullOrEmpty(guid) && labObjDict.ContainsKey(guid))
            {
                labObjDict[guid] = new LabObjectStruct(labObjDict[guid].labObj, labObjJD);
            }
        }

        /// <summary>
        /// Replaces both halves, so leaving out labObjJD stores null JSON.
        /// </summary>
        public void ReplaceLabObj(string guid, GameObject labObject, JsonData labObjJD = null)
        {
            if (!string.IsNullOrEmpty(guid) && labObjDict.ContainsKey(guid))
            {
                labObjDict[guid] = new LabObjectStruct(labObject, labObjJD);
            }
        }

        public void ResetLabObjDict()
        {
            // This only drops the references, and the GameObjects stay in the scene.
            labObjDict.Clear();
        }

        /// <summary>
        /// 获取所有版子
        /// </summary>
        /// <returns></returns>
        public GameObject[] GetAllGameObjects()
        {
            // Null GameObjects are copied into the array as they are, in the dictionary's
            // enumeration order.
            List<GameObject> gameObjList = new List<GameObject>();
            foreach (var shiyan in labObjDict)
            {
                gameObjList.Add(shiyan.Value.labObj);
            }
            return gameObjList.ToArray();
        }

        /// <summary>
        /// 拿到实验信息Struct列表
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, LabObjectStruct> GetLabObjDict()
        {
            // This returns the live dictionary, so a caller's changes alter the registry directly.
            return labObjDict;
        }

        /// <summary>
        /// 显示所有的实验对象
        /// </summary>
        public void ShowAll()
        {
            Show(true);
        }

        public void HideAll()
        {
            Show(false);
        }

        /// <summary>
        /// 显示或者隐藏
        /// </summary>
        /// <param name="visibility">false:不可见，true:可见</param>
        private void Show(bool visibility)
        {
            foreach (var shiyan in labObjDict)
            {
                shiyan.Value.labObj.SetActive(visibility);
            }
        }

        public int GetLabObjectCount(bool containsSlave = true)
        {
            int count = 0;
            foreach (var iter in labObjDict)
            {
                // Unity's null check also skips destroyed objects. When containsSlave is false,
                // entries that the group model reports as slaves are left out.
                if (null != iter.Value.labObj)
                {
                    if (containsSlave || !Singleton<LabModelInstance>.Instance.sceneModelInstance.equipObjectModelInstance.IsSlaveOfGroup(iter.Key))
                    {
                        ++count;
                    }
                }
            }
            return count;
        }

        public List<JsonData> FindJsonDatas(Predicate<JsonData> filter)
        {
            // Passes the JSON of every entry, null ones included, to the filter and returns the
            // accepted ones in a new list.
            return labObjDict.Select((x, y) => x.Value.labObjJD).Where(x => filter(x)).ToList();
        }

        public JsonData[] GetAllJsonDatas(string numberName = "")
        {
            List<JsonData> jdList = new List<JsonData>();
            foreach (var shiyan in labObjDict)
            {
                // An empty numberName returns every JSON. Otherwise only entries whose NumberName
                // text equals it are returned, e.g. "R" matches NumberName "R" but not "R1".
                if (!string.IsNullOrEmpty(numberName))
                {
                    if (shiyan.Value.labObjJD.ContainsKey("NumberName"))
                    {
                        if (shiyan.Value.labObjJD["NumberName"].ToString() == numberName)
                        {
                            jdList.Add(shiyan.Value.labObjJD);
                        }
                    }
                }
                else
                {
                    jdList.Add(shiyan.Value.labObjJD);
                }
            }
            return jdList.ToArray();
        }

        public JsonData GetJsonData(int labObjType)
        {
            foreach (var shiyan in labObjDict)
            {
                if (shiyan.Value.labObjJD != null)
                {
                    if (shiyan.Value.labObjJD.ContainsKey("LabObjectType"))
                    {
                        // Type codes are compared as text, so 3 matches a stored 3 or "3". The
                        // first match in enumeration order is returned, or null if none matches.
                        if (shiyan.Value.labObjJD["LabObjectType"].ToString() == labObjType.ToString())
                        {
                            return shiyan.Value.labObjJD;
                        }
                    }
                }
            }
            return null;
        }

        public Dictionary<string, GameObject> GetLabObjGos(List<string> guids)
        {
            Dictionary<string, GameObject> dictionary = new Dictionary<string, GameObject>();
            foreach (string id in guids)
            {
                // Unknown guids are skipped, and a guid listed twice is added once.
                if (labObjDict.ContainsKey(id) && !dictionary.ContainsKey(id))
                {
                    dictionary.Add(id, labObjDict[id].labObj);
                }
            }
            return dictionary;
        }

        public Dictionary<string, JsonData> GetLabObjJsonDatas(List<string> guids)
        {
            Dictionary<string, JsonData> dictionary = new Dictionary<string, JsonData>();
            foreach (string id in guids)
            {
                // The guids list must not name an existing guid twice, because Add throws on the
                // second.
                if (labObjDict.Keys.Contains(id))
                {
                    dictionary.Add(id, labObjDict[id].labObjJD);
                }
            }
            return dictionary;
        }

        public JsonData GetLabObjJsonData(string guid)
        {
            if (labObjDict.Keys.Contains(guid))
            {
                return labObjDict[guid].labObjJD;
            }
            return null;
        }

        public void AddLabObjStructs(Dictionary<string, LabObjectStruct> labObjDict, bool replaceExisted = true)
        {
            foreach (var kv in labObjDict)
            {
                // Only keys already present are touched, and only when replaceExisted is true; new
                // keys are not added. The old GameObject is destroyed at once before its entry is
                // overwritten.
                if (this.labObjDict.ContainsKey(kv.Key) & replaceExisted)
                {
                    GameObject.DestroyImmediate(this.labObjDict[kv.Key].labObj);
                    this.labObjDict[kv.Key] = kv.Value;
                }
            }
        }

        public Dictionary<string, LabObjectStruct> GetLabObjStructs(List<string> guids)
        {
            Dictionary<string, LabObjectStruct> dictionary = new Dictionary<string, LabObjectStruct>();
            foreach (string id in guids)
            {
                // Same rule as GetLabObjJsonDatas: if an existing guid is listed twice, Add
                // throws.
                if (labObjDict.Keys.Contains(id))
                {
                    dictionary.Add(id, labObjDict[id]);
                }
            }
            return dictionary;
        }

        public string GetLabObjGuidByInstanceId(int instanceID)
        {
            // A linear scan that skips null GameObjects and returns an empty string, not null,
            // when no entry matches.
            foreach (var var in labObjDict)
            {
                if (var.Value.labObj != null)
                {
                    if (var.Value.labObj.GetInstanceID() == instanceID)
                    {
                        return var.Key;
                    }
                }
            }
            return "";
        }

        public List<string> GetAllKeys()
        {
            // This returns a copy of the keys, so the list stays valid while entries are added or
            // removed.
            return labObjDict.Keys.ToList();
        }
        #endregion
    }
}
