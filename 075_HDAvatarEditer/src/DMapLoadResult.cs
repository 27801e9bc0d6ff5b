/*
 * Holds the runtime state of one Dmap modifier after loading, and it is not saved to files. Name
 * has the form "id_flag": GetDmapType and Isfatty read the part after the first underscore, and
 * GetDmapNameByDmapId builds names in that form. Vertex infos are kept in a list with at most one
 * entry per body name and bodypart category pair. The struct is copied into and out of the
 * character's DMapDatas store, which looks entries up by Name.
 */
using System;
using System.Collections.Generic;
using ResInfo;
using CharacterModuleCommon;
using UnityEngine;
namespace HDAvatarEditer
{
    /// <summary>
    /// Dmap修改器加载后的数据，不需要保存
    /// </summary>
    public struct DMapLoadResult : ILoadedData
    {
        public string Name { get; set; }
        public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.Dmap; } }
        public string DMapID;
        public float Value;
        public List<DmapVerticesInfo> DmapInfos;
        public List<ModifierDataAdjustBone> AdjustBonesInDmap;

        public List<ResId> RelativeResIdList { get; set; }
        public string GetDMapFileTag()
        {
            string Result = "";
            // The suffix comes from GetDmapType, so a Name of "abc_1" gives DMapID + "_Positive"
            // and "abc_0" gives DMapID + "_Negative".
            string suffix = ChangeIntTagToStringTag(GetDmapType());
            Result = DMapID + suffix;
            return Result;
        }
        public string ChangeIntTagToStringTag(bool ispositive)
        {
            return GetDmapType() == true ? "_Positive" : "_Negative";
        }

        public bool GetDmapType()
        {
            if (string.IsNullOrEmpty(Name))
            {
                Debug.Log("Dmap  Name is empty!!!!");
                return false;
            }

            // Only the second segment is read: "x_1_y" still parses "1".
            string[] strs = Name.Split('_');
            if (strs == null || strs.Length < 2)
            {
                Debug.LogFormat("Dmap 的Name 格式有问题： DmapId 为 {0}", DMapID);
                return false;
            }
            int value = -1;
            int.TryParse(strs[1], out value);
            if (value == -1)
            {
                Debug.LogFormat("Dmap 的Name 格式有问题： DmapId 为 {0}", DMapID);
                return false;
            }
            // Zero maps to false and any other parsed number maps to true, so "abc_2" counts as
            // positive.
            int type = (value == 0 ? 0 : 1);
            return type == 1;
        }
       
        /// <summary>
        /// Every list is created here, so a constructed value never holds null lists, unlike a
        /// default(DMapLoadResult).
        /// </summary>
        public DMapLoadResult(string InDmapID = "", float InValue = 0f, string InName = "")
        {
            DMapID = InDmapID;
            Value = InValue;
            DmapInfos = new List<DmapVerticesInfo>();
            AdjustBonesInDmap = new List<ModifierDataAdjustBone>();
            Name = InName;
            RelativeResIdList = new List<ResId>();
        }

        /// <summary>
        /// Updates the entry whose BodyName and BodypartCate both match, or adds it when none
        /// matches. Because this is a struct, the change only reaches the copy this is called on.
        /// </summary>
        public void UpdateDmapVerticesInfo(DmapVerticesInfo info)
        {
            if (DmapInfos == null)
            {
                DmapInfos = new List<DmapVerticesInfo>();
                DmapInfos.Add(info);
            }
            else
            {
                int searchIndex = DmapInfos.FindIndex(data => data.BodyName == info.BodyName && data.BodypartCate == info.BodypartCate);
                if (searchIndex == -1)
                {
                    DmapInfos.Add(info);
                }
                else
                {
                    DmapInfos[searchIndex] = info;
                }
            }
        }

        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.DMapDatas.UpdateData(this);
        }

        public void LoadFromCharacterData(CharacterBase C)
        {
            // When the store has no entry for Name, the struct is left unchanged. Otherwise the
            // whole struct, lists included, is replaced.
            DMapLoadResult? result = C.Data.DMapDatas.GetData(Name);
            if (result != null)
                this = result.Value;
        }

        /// <summary>
        /// The bodypart argument comes first and BodyName second. The result is null when the list
        /// is missing or nothing matches.
        /// </summary>
        public DmapVerticesInfo? GetVerticesInfoByName(string bodypart,  string BodyName)
        {
            if (DmapInfos == null)
            {
                return default(DmapVerticesInfo?);
            }
            int searchIndex = DmapInfos.FindIndex(data => data.BodyName == BodyName && data.BodypartCate == bodypart);
            if (searchIndex == -1)
            {
                return default(DmapVerticesInfo?);
            }

            return DmapInfos[searchIndex];
        }
        public static string GetDmapNameByDmapId(string id, bool isfatty)
        {
            string IsfattyStr = isfatty ? "1" : "0";
            // For example, ("abc", true) gives "abc_1", which GetDmapType and Isfatty read back as
            // true.
            return id + "_" + IsfattyStr;
        }
        public bool Isfatty()
        {
            // Unlike GetDmapType, this has no guards: int.Parse throws when the second segment is
            // missing or not a number.
            string[] strs = Name.Split('_');
            int sexType = int.Parse(strs[1]);
            return (sexType == 0 ? 0 : 1) == 1;
        }
    }
}
