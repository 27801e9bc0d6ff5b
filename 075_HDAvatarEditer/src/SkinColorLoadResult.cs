/*
 * Loaded skin-colour state that is stored on, and restored from, a character's data as a nullable
 * value. Because this is a struct, saving and loading copy the fields, but the two lists remain
 * shared references.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HDAvatarEditer
{
    public struct  SkinColorLoadResult: ILoadedData, IResIdInfo
    {
        public MODIFIER_TYPE Type { get { return MODIFIER_TYPE.SkinColor; } }
        string name;
        public string Name { get { return name; } set { name = value; } }

        public List<ResId> RelativeResIdList { get; set; }


        public bool isDarken;
        public float modDegree;
        public Color modCol;
        public List< SkinTemplateInfo> SkinTemplatelist;



        #region ILoadedData

        public void SaveToCharacterData(CharacterBase C) {
            C.Data.SkinColor = this;
        }
        /// <summary>
        /// Replaces every field of this struct with the stored copy; with no stored value the
        /// struct is left as it was.
        /// </summary>
        public void LoadFromCharacterData(CharacterBase C)
        {
            if (C.Data.SkinColor.HasValue)
            {
                this = C.Data.SkinColor.Value;
            }
        }

        #endregion

        public List<ResId> GetRelativeIds()
        {
            return RelativeResIdList;
        }
    }
}
