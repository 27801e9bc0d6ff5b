/*
 * Describes an animal skin and its selectable materials for XML. A skin material keeps a list of
 * options and an index into it, and reads and writes them through Current. A skin carries a model
 * Guid, DMap settings and a set of such materials. Combine on each type builds a new object whose
 * lists are merged through CombineSame. CombineSelf returns the instance unchanged.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;
using AnimalEditor.Common.Utils;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    /// <summary>
    /// 皮肤材质
    /// </summary>
    [Serializable]
    public class AnimalSkinMaterial : NameableConfig<AnimalSkinMaterial>,
        ICombineableConfig<AnimalSkinMaterial>
    {
        /// <summary>
        /// 当前选择皮肤材质的索引
        /// </summary>
        [XmlAttribute(AttributeName = "Index")]
        public int Index;

        /// <summary>
        /// 皮肤选项
        /// </summary>
        [XmlArray(ElementName = "Options")]
        [XmlArrayItem(ElementName = "Material")]
        public List<MaterialData> Options;

        /// <summary>
        /// 动物皮肤材质名称
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public override string Name { get; set; }

        /// <summary>
        /// 获取当前皮肤材质
        /// </summary>
        [XmlIgnore]
        public MaterialData Current
        {
            get
            {
                // An index at or past the end gives null rather than throwing; for example, with
                // three options an Index of 3 returns null.
                if (Options == null || Options.Count <= Index)
                {
                    return null;
                }
                return Options[Index];
            }
            set
            {
                // A write is dropped without notice when there is no slot at Index, so the list
                // never grows here.
                if (Options == null || Options.Count <= Index)
                {
                    return;
                }
                Options[Index] = value;
            }
        }

        /// <summary>
        /// Options is copied by reference, so afterwards both objects share and change the same
        /// list.
        /// </summary>
        public void CopyFormOther(AnimalSkinMaterial other)
        {
            Name = other.Name;
            Index = other.Index;
            Options = other.Options;
        }

        public AnimalSkinMaterial Combine(AnimalSkinMaterial other)
        {
            // Name and Index stay from this object. When this object has a list, Options is merged
            // with the other's through CombineSame. Otherwise the other's list is taken as is,
            // shared and possibly null.
            return new AnimalSkinMaterial()
            {
                Name = Name,
                Index = Index,
                Options = Options != null ? (Options.CombineSame(other.Options).ToList()) : other.Options
            };
        }


        public AnimalSkinMaterial CombineSelf()
        {
            return this;
        }
    }

    /// <summary>
    /// 动物皮肤
    /// </summary>
    [Serializable]
    public class AnimalSkin : NameableConfig<AnimalSkin>, ICombineableConfig<AnimalSkin>
    {
        /// <summary>
        /// 皮肤模型guid
        /// </summary>
        [XmlAttribute(AttributeName = "SkinModelGuid")]
        [Guid]
        public string SkinModelGuid;

        /// <summary>
        /// DMap图类型
        /// </summary>
        [XmlAttribute(AttributeName = "DMapType")]
        public DmapType DMapType;

        /// <summary>
        /// 瘦身DMap图guid
        /// </summary>
        [XmlAttribute(AttributeName = "DMapThin")]
        [Guid]
        public string DMapThin;

        /// <summary>
        /// 肥胖DMap图guid
        /// </summary>
        [XmlAttribute(AttributeName = "DMapFat")]
        [Guid]
        public string DMapFat;

        /// <summary>
        /// 皮肤材质集
        /// </summary>
        [XmlArray(ElementName = "MaterialSet")]
        [XmlArrayItem(ElementName = "MaterialItem")]
        public AnimalSkinMaterial[] MaterialSet;

        /// <summary>
        /// 动物皮肤名字
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public override string Name { get; set; }

        public AnimalSkin Combine(AnimalSkin other)
        {
            // Name comes from this skin, while the model Guid and all DMap fields come from the
            // other. MaterialSet is merged through CombineSame and turned into a new array.
            return new AnimalSkin()
            {
                Name = Name,
                DMapFat = other.DMapFat,
                DMapThin = other.DMapThin,
                DMapType = other.DMapType,
                SkinModelGuid = other.SkinModelGuid,
                MaterialSet = MaterialSet.CombineSame(other.MaterialSet).ToArray()
            };
        }

        public AnimalSkin CombineSelf()
        {
            return this;
        }
    }
}
