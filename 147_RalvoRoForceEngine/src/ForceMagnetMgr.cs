/*
 * Keeps two lists of records keyed by string ids, one for magnets and one for iron objects. Each
 * record holds a static flag and an enabled flag. Most queries return only enabled entries and
 * split them into static and non-static ids. First access to Instance also creates a persistent
 * GameObject carrying ForceMagnetHelper. AddMagnetObject leaves IsMagnetObject at MagnetObject's
 * own initial value, so a new magnet is found and listed only once that flag is true, e.g. after
 * setIsMagnetObject(id, true).
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class ForceMagnetMgr
    {
        private static ForceMagnetMgr _instance; // 单例
        /// <summary>
        /// Records stay in insertion order; nothing prevents several records with the same id.
        /// </summary>
        private readonly List<MagnetObject> MagnetObjectList = new List<MagnetObject>();
        private readonly List<IronObject> IronObjectList = new List<IronObject>();

        private ForceMagnetMgr()
        {
            var go = new GameObject("ForceMagnet");
            go.AddComponent<ForceMagnetHelper>();
            Object.DontDestroyOnLoad(go);
        }

        public static ForceMagnetMgr Instance => _instance ?? (_instance = new ForceMagnetMgr());

        /// <summary>
        /// No duplicate check: adding the same id twice gives two records.
        /// </summary>
        public void AddMagnetObject(string objectId,bool isStatic)
        {
            var tmpMagnetObject = new MagnetObject();
            tmpMagnetObject.ObjectId = objectId;
            tmpMagnetObject.Isstatic = isStatic;
            MagnetObjectList.Add(tmpMagnetObject);
        }

        /// <summary>
        /// Only entries whose IsMagnetObject is true match, and the last match wins. Entries with
        /// the flag off are invisible to Remove and isExistMagnetObject.
        /// </summary>
        private MagnetObject FindMagnetObject(string objectId)
        {
            MagnetObject targetMagnetObject = null;

            foreach(var magnetObj in MagnetObjectList)
            {
                if (magnetObj.IsMagnetObject == true && magnetObj.ObjectId == objectId)
                {
                    targetMagnetObject = magnetObj;
                }
            }
            return targetMagnetObject;
        }

        /// <summary>
        /// Removes only the last enabled record with this id; other records with the same id
        /// remain.
        /// </summary>
        public void RemoveMagnetObject(string objectId)
        {
            MagnetObject targetMagnetObject = FindMagnetObject(objectId);
            if (targetMagnetObject != null)
            {
                MagnetObjectList.Remove(targetMagnetObject);
            }
        }

        public bool isExistMagnetObject(string objectId)
        {
            if (FindMagnetObject(objectId) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every enabled record contributes its id, so a duplicated id appears once per record.
        /// </summary>
        public string[] GetAllMagnetEntityIds()
        {
            List<string> tmpList = new List<string>();

            foreach (var magnetObj in MagnetObjectList)
            {
                if(magnetObj.IsMagnetObject == true)
                {
                    tmpList.Add(magnetObj.ObjectId);
                }
            }
            return tmpList.ToArray();
        }

        /// <summary>
        /// Static and enabled records only; GetMagnetEntityIds returns the non-static counterpart.
        /// </summary>
        public string[] GetStaticMagnetEntityIds()
        {
            List<string> tmpList = new List<string>();

            foreach (var magnetObj in MagnetObjectList)
            {
                if (magnetObj.Isstatic == true && magnetObj.IsMagnetObject == true)
                {
                    tmpList.Add(magnetObj.ObjectId);
                }
            }
            return tmpList.ToArray();
        }

        public string[] GetMagnetEntityIds()
        {
            List<string> tmpList = new List<string>();

            foreach (var magnetObj in MagnetObjectList)
            {
                if (magnetObj.Isstatic == false && magnetObj.IsMagnetObject == true)
                {
                    tmpList.Add(magnetObj.ObjectId);
                }
            }
            return tmpList.ToArray();
        }

        /// <summary>
        /// Matches the last record with this id whatever its flag, unlike FindMagnetObject. The
        /// record is replaced by a new one appended at the end, so [A, B] becomes [B, A']. Only
        /// ObjectId, Isstatic and the new flag carry over. An unknown id is ignored.
        /// </summary>
        public void setIsMagnetObject(string objectId,bool isMagnetObject)
        {
            MagnetObject targetMagnetObject = MagnetObjectList.FindLast(magnetObj => magnetObj.ObjectId == objectId);
            if (targetMagnetObject != null)
            {
                MagnetObjectList.Remove(targetMagnetObject);

                MagnetObject tmpMagnetObject = new MagnetObject();
                tmpMagnetObject.ObjectId = targetMagnetObject.ObjectId;
                tmpMagnetObject.Isstatic = targetMagnetObject.Isstatic;
                tmpMagnetObject.IsMagnetObject = isMagnetObject;

                MagnetObjectList.Add(tmpMagnetObject);
            }
        }


        /// <summary>
        /// Like AddMagnetObject, IsIronObject is left at IronObject's own initial value and
        /// duplicate ids are allowed.
        /// </summary>
        public void AddIronObject(string objectId, bool isStatic)
        {
            var tmpIronObject = new IronObject();
            tmpIronObject.ObjectId = objectId;
            tmpIronObject.Isstatic = isStatic;
            IronObjectList.Add(tmpIronObject);
        }

        /// <summary>
        /// Returns the first matching index, or -1 when none exists.
        /// </summary>
        private int FindIronObjectIndex(string objectId)
        {
            //遍历List找到{PropertyName1=Value1,PropertyName2=Value2}的元素
            return IronObjectList.FindIndex(ironObj => ironObj.ObjectId == objectId);
        }

        /// <summary>
        /// Removes only the first record with this id.
        /// </summary>
        public void RemoveIronObject(string objectId)
        {
            int index = FindIronObjectIndex(objectId);
            if (index <= -1)
                return;

            IronObjectList.RemoveAt(index);
        }

        /// <summary>
        /// Checks the id only and ignores IsIronObject, unlike isExistMagnetObject.
        /// </summary>
        public bool ExistsIronObject(string objectId)
        {
            return IronObjectList.Exists(ironObj => ironObj.ObjectId == objectId);
        }

        public string[] GetAllIronEntityIds()
        {
            List<string> tmpList = new List<string>();

            foreach (var ironObj in IronObjectList)
            {
                if (ironObj.IsIronObject == true)
                {
                    tmpList.Add(ironObj.ObjectId);
                }
            }
            return tmpList.ToArray();
        }

        public string[] GetStaticIronEntityIds()
        {
            List<string> tmpList = new List<string>();

            foreach (var ironObj in IronObjectList)
            {
                if (ironObj.Isstatic == true && ironObj.IsIronObject == true)
                {
                    tmpList.Add(ironObj.ObjectId);
                }
            }
            return tmpList.ToArray();
        }

        public string[] GetIronEntityIds()
        {
            List<string> tmpList = new List<string>();

            foreach (var ironObj in IronObjectList)
            {
                if (ironObj.Isstatic == false && ironObj.IsIronObject == true)
                {
                    tmpList.Add(ironObj.ObjectId);
                }
            }
            return tmpList.ToArray();
        }

        /// <summary>
        /// Changes the first matching record in place, so its list position is kept.
        /// setIsMagnetObject, by contrast, moves the record to the end.
        /// </summary>
        public void SetIronObjectEnable(string objectId,bool isIronObject)
        {
            int index = FindIronObjectIndex(objectId);
            if (index <= -1)
                return;

            IronObjectList[index].IsIronObject = isIronObject;
        }

        /// <summary>
        /// Empties both lists; the helper GameObject made by the constructor remains.
        /// </summary>
        public void ClearAllObjects()
        {
            MagnetObjectList.Clear();
            IronObjectList.Clear();
        }
    }
}
