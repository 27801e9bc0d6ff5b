/*
 * Holds the loaded shoe-bone data: lift value, blend-shape name and count, changed bones and
 * related resource ids. It is saved to and restored from the character's ShoesBoneDatas store
 * under the fixed name ShoesInfo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// 装载鞋子骨骼数据返回
    /// </summary>
    public struct ShoesBoneLoadResult : ILoadedData
    {
        public float LiftValue;

        public string Name
        {
            get
            {
                return Type.ToString();
            }
            // Assignments are ignored, so Name always stays the ShoesInfo type text and every
            // instance maps to one store entry.
            set
            { }

        }
        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.ShoesInfo;
            }
        }

        public List<ResId> RelativeResIdList { get; set; }

        /// <summary>
        /// BlendShape名字，用于BM查找对应的BlendShape
        /// </summary>
        public string BSName;
        /// <summary>
        /// BlendShape数量
        /// </summary>
        public int BSCount;

        public List<ChangeBoneInfo> DeltaBoneInfos;

        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.ShoesBoneDatas.UpdateData(this);
        }
        public void LoadFromCharacterData(CharacterBase C)
        {
            // With no stored entry the struct keeps its current fields; otherwise it becomes the
            // stored copy.
            var r = C.Data.ShoesBoneDatas.GetData(Name);

            if (r != null)
                this = r.Value;
        }

        public List<ResId> GetRelativeIds()
        {
            return RelativeResIdList;
        }
    }
}
