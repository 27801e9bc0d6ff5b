/*
 * Describes XML-serializable population settings: named categories of features, each feature
 * carrying a list of modify infos that bound the allowed values for adjustments, materials,
 * material colors, textures and floats, animations and skins. The config and category classes
 * merge by building new objects, using CombineSame for name-matched merging, AppendSame or Concat
 * for appending, and delegating the formation part to FormationConfig. Each modify info's Combine
 * works differently: it narrows this instance in place by raising the minimum, lowering the
 * maximum without letting it fall below the minimum, and intersecting Values, then returns the
 * surviving infos, or null when the two are not the same kind. Copy makes a new instance with its
 * own Values list, while CopyOther assigns the other's list reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Append and Combine both return a new config built from this one and other; other must not be
    /// null.
    /// </summary>
    public class PopulationConfig : ICombineableConfig<PopulationConfig>, IAppendableConfig<PopulationConfig>
    {
        [XmlArrayItem("Category")]
        public List<PopulationFeatureCategory> Categorys = new List<PopulationFeatureCategory>();
        public FormationConfig FormationConfig = new FormationConfig();

        public PopulationConfig Append(PopulationConfig other)
        {
            return new PopulationConfig()
            {
                Categorys = Categorys.AppendSame(other.Categorys).ToList(),
                FormationConfig = FormationConfig.Append(other.FormationConfig)
            };
        }

        public PopulationConfig Combine(PopulationConfig other)
        {
            return new PopulationConfig() {
                Categorys = Categorys.CombineSame(other.Categorys).ToList(),
                FormationConfig =FormationConfig.Combine(other.FormationConfig)
            };
        }

        /// <summary>
        /// Merges the config's own categories with CombineSame taking no argument, and passes null
        /// to FormationConfig.Combine.
        /// </summary>
        public PopulationConfig CombineSelf()
        {
            return new PopulationConfig()
            {
                Categorys = Categorys.CombineSame().ToList(),
                FormationConfig = FormationConfig.Combine(null)
                };
        }
    }

    /// <summary>
    /// Pairs an option name with a count; the code shown here does not read it.
    /// </summary>
    [System.Serializable]
    public class LimitInfo
    {
        public string OptionName;
        public int LimitCount;
    }

    public class PopulationFeatureCategory : NameableConfig<PopulationFeatureCategory>, ICombineableConfig<PopulationFeatureCategory>,IAppendableConfig<PopulationFeatureCategory>
    {
        [XmlAttribute]
        public override string Name { get; set; }
        /// <summary>
        /// Type defaults to Appearance when the XML omits the attribute.
        /// </summary>
        [XmlAttribute]
        public FeatureCategoryType Type { get; set; } = FeatureCategoryType.Appearance;
        [XmlArrayItem("Option")]
        public List<PopulationFeature> Options = new List<PopulationFeature>();
        [XmlArrayItem("Limit")]
        public List<LimitInfo> LimitInfos = new List<LimitInfo>();

        /// <summary>
        /// The new category gets only Name and the merged Options, so its Type is back to
        /// Appearance and LimitInfos is empty.
        /// </summary>
        public PopulationFeatureCategory Combine(PopulationFeatureCategory other)
        {
            return new PopulationFeatureCategory()
            {
                Name = Name,
                Options = Options.CombineSame(other.Options).ToList()
            };
        }

        /// <summary>
        /// Unlike Combine, options are concatenated without name matching: [A, B] appended with [B]
        /// gives [A, B, B].
        /// </summary>
        public PopulationFeatureCategory Append(PopulationFeatureCategory other)
        {
            return new PopulationFeatureCategory()
            {
                Name = Name,
                Options = Options.Concat(other.Options).ToList()
            };
        }

        /// <summary>
        /// Rebuilds the category with its own Options passed through CombineSame, again carrying
        /// only Name.
        /// </summary>
        public PopulationFeatureCategory CombineSelf()
        {
            return new PopulationFeatureCategory()
            {
                Name = Name,
                Options = Options.CombineSame().ToList()
            };
        }
    }

    public class PopulationFeature : NameableConfig<PopulationFeature>, ICombineableConfig<PopulationFeature>
    {
        [XmlArray("ModifyInfos")]
        [XmlArrayItem("Info")]
        public List<PopulationModifyInfo> Infos = new List<PopulationModifyInfo>();

        [XmlAttribute]
        public override string Name { get; set; }

        /// <summary>
        /// The other feature replaces this one as a whole; the two Infos lists are not merged.
        /// </summary>
        public PopulationFeature Combine(PopulationFeature other)
        {
            return other;
        }

        public PopulationFeature CombineSelf()
        {
            return this;
        }
    }

    /// <summary>
    /// These XmlInclude entries let XmlSerializer write and read the concrete subclasses stored in
    /// a List of the abstract type, each under its XmlType name.
    /// </summary>
    [XmlInclude(typeof(PopulationAdjustModifyInfo))]
    [XmlInclude(typeof(PopulationMaterialModifyInfo))]
    [XmlInclude(typeof(PopulationMaterialColorModifyInfo))]
    [XmlInclude(typeof(PopulationMaterialTextureModifyInfo))]
    [XmlInclude(typeof(PopulationMaterialFloatModifyInfo))]
    [XmlInclude(typeof(PopulationAnimationModifyInfo))]
    [XmlInclude(typeof(PopulationSkinModifyInfo))]
    [XmlInclude(typeof(PopulationDecalModifyInfo))]
    public abstract class PopulationModifyInfo
    {
        /// <summary>
        /// Fixed per subclass and not serialized; Combine compares it before casting.
        /// </summary>
        [XmlIgnore]
        public abstract PopulationModifyItemType Type { get; }
        /// <summary>
        /// In every subclass here, Combine returns null when the argument is null or of another
        /// Type, otherwise a list that ends with this narrowed instance.
        /// </summary>
        public abstract List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo);
        public abstract PopulationModifyInfo Copy();
        /// <summary>
        /// The argument must be the same subclass, since each implementation casts with as and
        /// reads its fields right away.
        /// </summary>
        public abstract void CopyOther(PopulationModifyInfo modifyInfo);
    }

    [XmlType("Adjust")]
    public class PopulationAdjustModifyInfo : PopulationModifyInfo
    {
        public string AdjustName;
        public float MinValue;
        /// <summary>
        /// Default range is 0 to 1.
        /// </summary>
        public float MaxValue = 1;
        public List<float> Values = new List<float>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.Adjust;
            }
        }

        /// <summary>
        /// Example: this Min 0 Max 1 with other Min 0.2 Max 0.8 gives Min 0.2, Max 0.8; if other
        /// Max were 0.1, Max becomes max(min(1, 0.1), 0.2) = 0.2, so Max never ends below Min. With
        /// a different AdjustName nothing changes and the result is [other, this].
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var adjustInfo = (modifyInfo) as PopulationAdjustModifyInfo;
                if (adjustInfo.AdjustName == AdjustName)
                {
                    MinValue = Mathf.Max(MinValue, adjustInfo.MinValue);
                    MaxValue = Math.Max(Mathf.Min(MaxValue, adjustInfo.MaxValue), MinValue);
                    // Keeps only values present in both lists using exact float equality; [0.1,
                    // 0.5] with [0.5] gives [0.5].
                    Values = Values.FindAll(value => adjustInfo.Values.Exists(value2 => value == value2));
                }
                else {
                    result.Add(modifyInfo);
                }
            }
            else
            {
                // Null tells the caller the two infos cannot be combined.
                return null;
            }

            result.Add(this);

            return result;
        }

        /// <summary>
        /// The new Values list means later edits to the copy's list do not reach the original.
        /// </summary>
        public override PopulationModifyInfo Copy()
        {
            return new PopulationAdjustModifyInfo()
            {
                AdjustName = AdjustName,
                MinValue = MinValue,
                MaxValue = MaxValue,
                Values = new List<float>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationAdjustModifyInfo;
            AdjustName = target.AdjustName;
            MinValue = target.MinValue;
            MaxValue = target.MaxValue;
            // Assigns the list reference, so both infos then share one Values list.
            Values = target.Values;
        }
    }

    [XmlType("Material")]
    public class PopulationMaterialModifyInfo : PopulationModifyInfo
    {
        public List<int> Values = new List<int>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.Material;
            }
        }

        /// <summary>
        /// No key is compared, so any two Material infos combine: Values [1, 2, 3] with [2, 3, 4]
        /// leaves [2, 3], and the result is always this one instance.
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var materialInfo = (modifyInfo) as PopulationMaterialModifyInfo;
                Values = Values.FindAll(value => materialInfo.Values.Exists(value2 => value == value2));
            }
            else
            {
                return null;
            }

            result.Add(this);

            return result;
        }

        public override PopulationModifyInfo Copy()
        {
            return new PopulationMaterialModifyInfo()
            {
                Values = new List<int>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationMaterialModifyInfo;
            Values = target.Values;
        }
    }

    [XmlType("MaterialColor")]
    public class PopulationMaterialColorModifyInfo : PopulationModifyInfo
    {
        public int MaterialIndex;
        public string PropertyName;
        /// <summary>
        /// Defaults start with Min white and Max black, so every channel's minimum is above its
        /// maximum until set.
        /// </summary>
        public UnityEngine.Color MinValue = UnityEngine.Color.white;
        public UnityEngine.Color MaxValue = UnityEngine.Color.black;
        public List<UnityEngine.Color> Values = new List<UnityEngine.Color>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.MaterialColor;
            }
        }

        /// <summary>
        /// Only PropertyName decides a match; MaterialIndex is not compared. Each channel is
        /// narrowed on its own: with Min r 0.2 and 0.4 and Max r 0.9 and 0.3, the result is Min r
        /// 0.4 and Max r max(0.3, 0.4) = 0.4.
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var colorInfo = (modifyInfo) as PopulationMaterialColorModifyInfo;
                if (colorInfo.PropertyName == PropertyName)
                {
                    MinValue.a = Mathf.Max(MinValue.a, colorInfo.MinValue.a);
                    MinValue.r = Mathf.Max(MinValue.r, colorInfo.MinValue.r);
                    MinValue.g = Mathf.Max(MinValue.g, colorInfo.MinValue.g);
                    MinValue.b = Mathf.Max(MinValue.b, colorInfo.MinValue.b);

                    MaxValue.a = Math.Max(Mathf.Min(MaxValue.a, colorInfo.MaxValue.a), MinValue.a);
                    MaxValue.r = Math.Max(Mathf.Min(MaxValue.r, colorInfo.MaxValue.r), MinValue.r);
                    MaxValue.g = Math.Max(Mathf.Min(MaxValue.g, colorInfo.MaxValue.g), MinValue.g);
                    MaxValue.b = Math.Max(Mathf.Min(MaxValue.b, colorInfo.MaxValue.b), MinValue.b);

                    // Values match through Color's == operator.
                    Values = Values.FindAll(value => colorInfo.Values.Exists(value2 => value == value2));
                }
                else {
                    result.Add(modifyInfo);
                }
            }
            else
            {
                return null;
            }

            result.Add(this);

            return result;
        }

        public override PopulationModifyInfo Copy()
        {
            return new PopulationMaterialColorModifyInfo()
            {
                MaterialIndex = MaterialIndex,
                PropertyName = PropertyName,
                MinValue = MinValue,
                MaxValue = MaxValue,
                Values = new List<UnityEngine.Color>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationMaterialColorModifyInfo;
            MaterialIndex = target.MaterialIndex;
            PropertyName = target.PropertyName;
            MinValue = target.MinValue;
            MaxValue = target.MaxValue;
            Values = target.Values;
        }
    }

    [XmlType("MaterialTexture")]
    public class PopulationMaterialTextureModifyInfo : PopulationModifyInfo
    {
        public int MaterialIndex;
        public string PropertyName;
        public int MinValue;
        /// <summary>
        /// Integer range 0 to 1 by default.
        /// </summary>
        public int MaxValue = 1;
        public List<int> Values = new List<int>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.MaterialTexture;
            }
        }

        /// <summary>
        /// Same scheme with ints: Min 1 and 3 with Max 5 and 2 give Min 3 and Max max(2, 3) = 3.
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var textureInfo = (modifyInfo) as PopulationMaterialTextureModifyInfo;
                if (textureInfo.PropertyName == PropertyName)
                {
                    MinValue = UnityEngine.Mathf.Max(MinValue, textureInfo.MinValue);
                    MaxValue = Math.Max(UnityEngine.Mathf.Min(MaxValue, textureInfo.MaxValue), MinValue);
                    Values = Values.FindAll(value => textureInfo.Values.Exists(value2 => value == value2));
                }
                else {
                    result.Add(modifyInfo);
                }
            }
            else
            {
                return null;
            }

            result.Add(this);

            return result;
        }

        public override PopulationModifyInfo Copy()
        {
            return new PopulationMaterialTextureModifyInfo()
            {
                MaterialIndex = MaterialIndex,
                PropertyName = PropertyName,
                MinValue = MinValue,
                MaxValue = MaxValue,
                Values = new List<int>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationMaterialTextureModifyInfo;
            MaterialIndex = target.MaterialIndex;
            PropertyName = target.PropertyName;
            MinValue = target.MinValue;
            MaxValue = target.MaxValue;
            Values = target.Values;
        }
    }

    [XmlType("MaterialFloat")]
    public class PopulationMaterialFloatModifyInfo : PopulationModifyInfo
    {
        public int MaterialIndex;
        public string PropertyName;
        public float MinValue;
        /// <summary>
        /// Float range 0 to 1 by default.
        /// </summary>
        public float MaxValue = 1;
        public List<float> Values = new List<float>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.MaterialFloat;
            }
        }

        /// <summary>
        /// Same narrowing as the adjust info, matched on PropertyName; MaterialIndex is kept from
        /// this instance.
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var floatInfo = (modifyInfo) as PopulationMaterialFloatModifyInfo;
                if (floatInfo.PropertyName == PropertyName)
                {
                    MinValue = Mathf.Max(MinValue, floatInfo.MinValue);
                    MaxValue = Math.Max(Mathf.Min(MaxValue, floatInfo.MaxValue), MinValue);
                    Values = Values.FindAll(value => floatInfo.Values.Exists(value2 => value == value2));
                }
                else {
                    result.Add(modifyInfo);
                }
            }
            else
            {
                return null;
            }

            result.Add(this);

            return result;
        }

        public override PopulationModifyInfo Copy()
        {
            return new PopulationMaterialFloatModifyInfo()
            {
                MaterialIndex = MaterialIndex,
                PropertyName = PropertyName,
                MinValue = MinValue,
                MaxValue = MaxValue,
                Values = new List<float>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationMaterialFloatModifyInfo;
            MaterialIndex = target.MaterialIndex;
            PropertyName = target.PropertyName;
            MinValue = target.MinValue;
            MaxValue = target.MaxValue;
            Values = target.Values;
        }
    }

    [XmlType("Animation")]
    public class PopulationAnimationModifyInfo : PopulationModifyInfo
    {
        public List<string> Values = new List<string>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.Animation;
            }
        }

        /// <summary>
        /// Any two Animation infos combine, keeping names found in both lists with ordinal string
        /// equality: ["Walk", "Run"] with ["Run"] gives ["Run"].
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var animationInfo = (modifyInfo) as PopulationAnimationModifyInfo;
                Values = Values.FindAll(value => animationInfo.Values.Exists(value2 => value == value2));
            }
            else
            {
                return null;
            }

            result.Add(this);

            return result;
        }

        public override PopulationModifyInfo Copy()
        {
            return new PopulationAnimationModifyInfo()
            {
                Values = new List<string>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationAnimationModifyInfo;
            Values = target.Values;
        }
    }


    [XmlType("Skin")]
    public class PopulationSkinModifyInfo : PopulationModifyInfo
    {
        public List<int> Values = new List<int>();

        public override PopulationModifyItemType Type
        {
            get
            {
                return PopulationModifyItemType.Skin;
            }
        }

        /// <summary>
        /// Any two Skin infos combine into this one, whose Values become the intersection of both
        /// int lists.
        /// </summary>
        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            var result = new List<PopulationModifyInfo>();
            if (modifyInfo != null && modifyInfo.Type == this.Type)
            {
                var skinInfo = (modifyInfo) as PopulationSkinModifyInfo;
                Values = Values.FindAll(value => skinInfo.Values.Exists(value2 => value == value2));
            }
            else
            {
                return null;
            }

            result.Add(this);

            return result;
        }

        public override PopulationModifyInfo Copy()
        {
            return new PopulationSkinModifyInfo()
            {
                Values = new List<int>(Values),
            };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            var target = modifyInfo as PopulationSkinModifyInfo;
            // Shares the other's list rather than copying it, unlike Copy.
            Values = target.Values;
        }
    }
}
