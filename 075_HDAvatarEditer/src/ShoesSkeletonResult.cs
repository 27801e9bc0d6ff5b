/*
 * Carries the loaded shoe skeleton data, holding the guid, the skeleton modify entries and the
 * related resource ids. It stores itself in, or restores itself from, the character's ShoeSkeleton
 * slot.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace HDAvatarEditer
{ 
    //鞋子加载结果
   public struct ShoesSkeletonResult:ILoadedData,IResIdInfo
    {
        public string ShoeSkeletonGuid;
        public List<SkeletonModifyInfo> SkeletonModifyInfos;

        /// <summary>
        /// Name always reads as the type's name; values set to it are discarded.
        /// </summary>
        public  string Name { get{return   Type.ToString();} set{} }
        public MODIFIER_TYPE Type {get{ return MODIFIER_TYPE.ShoesInfo;}}
        public List<ResId> RelativeResIdList {get;set;}
        public void SaveToCharacterData(CharacterBase C)
        {
            C.Data.ShoeSkeleton = this;
        }
        public void LoadFromCharacterData(CharacterBase C)
        {
            var res = C.Data.ShoeSkeleton;
            if (res == null)
                return;
            this = res.Value;
        }

        public List<ResId> GetRelativeIds()
        {
            return RelativeResIdList;
        }
    }
}
