/*
 * Holds one loaded body part as a value type: its guid, rough part info, the sub-parts to combine,
 * and per-part bone, colour, morph and relative-family data. It is saved to and restored from the
 * character's BodyPartDatas store under Name, so a result written by SaveToCharacterData can later
 * be read back by LoadFromCharacterData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XmlPropertyClass;
using XmlPropertyDataClass;

namespace HDAvatarEditer
{
    /// <summary>
    /// 装载BodyPart返回
    /// </summary>
    public struct LoadBodyPartResult : ILoadedData
    {
        public string Name { get; set; }

        public MODIFIER_TYPE Type
        {
            // The type tag is the same for every instance, whatever else the result holds.
            get { return MODIFIER_TYPE.BodyPart; }
        }

        /// <summary>
        /// 零件GUID
        /// </summary>
        public string partguid;
        /// <summary>
        /// 零件粗略信息
        /// </summary>
        public RolePartObj part;
        /// <summary>
        /// 子零件装载信息数据
        /// </summary>
        public List<LoadSubpartResult> SubPartsForCombine;

        /// <summary>
        /// 针对每个零件的变形器相关信息
        /// </summary>
        public List<BoneInfo> DeltaBoneModifierInfos;

        /// <summary>
        /// 零件颜色信息
        /// </summary>
        public List<ColorRangeInfo> colorInfos;

        public List<ResId> RelativeResIdList { get; set; }

        public List<BoneInfo> OverriderSkeletonInfo;
        public List<MorphBSInfo> MorphForModifierShape;

        /// <summary>
        /// 相对族信息
        /// </summary>
        public ReletiveModifierInfo? ReletiveInfo;

        /// <summary>
        /// 额外信息
        /// </summary>
        public string ExtraDeltialInfo;
        public void LoadFromCharacterData(CharacterBase C)
        {
            var r = C.Data.BodyPartDatas.GetData(Name);

            // When no stored entry matches Name the struct keeps its current fields; otherwise
            // every field, Name included, is replaced by the stored copy.
            if (r != null)
                this = r.Value;
        }

        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.BodyPartDatas.UpdateData(this);
        }
    }
}
