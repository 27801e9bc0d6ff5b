/*
 * Holds one body part's skin options as an array plus the selected index, mapped to XML with the
 * part type as its name. Current resolves the index to a skin. The two lookup methods find an
 * index by skin name or by model Guid. Combine merges two parts' options into a new part.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;
using AnimalEditor.Common.Utils;

namespace AnimalEditor.Common
{
    /// <summary>
    /// 动物皮肤部位
    /// </summary>
    public class AnimalSkinPart : NameableConfig<AnimalSkinPart>, ICombineableConfig<AnimalSkinPart>
    {
        /// <summary>
        /// 皮肤部位的名字，即部位类型
        /// </summary>
        [XmlAttribute(AttributeName = "PartType")]
        public override string Name { get; set; }

        /// <summary>
        /// 当前选中的皮肤索引
        /// </summary>
        [XmlAttribute(AttributeName = "Index")]
        public int CurrentIndex;

        /// <summary>
        /// 当前部位的皮肤选项
        /// </summary>
        [XmlArray(ElementName = "Options")]
        [XmlArrayItem(ElementName = "Skin")]
        public AnimalSkin[] Options;

        /// <summary>
        /// 获取当前模型皮肤
        /// </summary>
        public AnimalSkin Current
        {
            get
            {
                // Both ends are checked, so a negative index, a past-the-end index or a missing
                // array all yield null.
                if (Options == null || CurrentIndex < 0 || CurrentIndex >= Options.Length)
                {
                    return null;
                }
                else
                {
                    return Options[CurrentIndex];
                }
            }
        }

        /// <summary>
        /// 根据name取得对应的皮肤索引
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>对应的皮肤索引</returns>
        public int GetSkinIndexByName(string name)
        {
            // Returns the first match: with skins named A, B, A, a search for A gives 0. No match
            // or a null array gives -1.
            if (Options != null)
            {
                for (int i = 0; i < Options.Length; i++)
                {
                    if (Options[i].Name == name)
                    {
                        return i;
                    }
                }
            }
            
            return -1;
        }

        /// <summary>
        /// 根据guid取得对应的皮肤索引
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <returns>对应的皮肤索引</returns>
        public int GetSkinIndexByGuid(string guid)
        {
            // Runs the same scan as the name lookup but on SkinModelGuid, again returning the
            // first match or -1.
            if (Options != null)
            {
                for (int i = 0; i < Options.Length; i++)
                {
                    if (Options[i].SkinModelGuid == guid)
                    {
                        return i;
                    }
                }
            }
            
            return -1;
        }

        public AnimalSkinPart Combine(AnimalSkinPart other)
        {
            // CurrentIndex is copied unchanged and now indexes the merged array that CombineSame
            // builds from both parts' options; the other part's index is not used.
            return new AnimalSkinPart()
            {
                CurrentIndex = CurrentIndex,
                Name = Name,
                Options = Options.CombineSame(other.Options).ToArray(),
            };
        }

        public AnimalSkinPart CombineSelf()
        {
            return this;
        }
    }
}
