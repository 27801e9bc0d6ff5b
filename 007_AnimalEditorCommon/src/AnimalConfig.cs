using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AnimalEditor.Common.Utils;

namespace AnimalEditor.Common
{
    /// <summary>
    /// One animal as saved and loaded: its skeleton, species resource, chosen skins, decals, slots,
    /// body adjustments and animations (XML; `AnimalResourceConfig.ToAnimalConfig` builds the default
    /// one of a species, `Combine` lays a saved one over it).
    /// </summary>
    [Serializable]
    [XmlRoot("AnimalConfig")]
    public class AnimalConfig
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Version = Format.VersionStr;
        [XmlAttribute] public string SkeletonGuid;
        [XmlAttribute] public string AnimalResourceGuid;
        [XmlAttribute] public string FsmConfigGuid;

        [XmlArrayItem("Tag")] public List<string> TagList = new List<string>();

        [XmlArrayItem("Adjust")] public AdjustData[] AdjustDataList;

        public AnimationConfig AnimationConfig;

        [XmlArray("IndependentAudios"), XmlArrayItem("IndependentAudio")]
        public AudioInfo[] IndependentAudios;

        [XmlArrayItem("SkinPart")] public AnimalSkinPart[] SkinPartList;

        [XmlArrayItem("Decal")] public DecalInfo[] DecalLayers;

        [XmlArrayItem("SlotPart")] public SlotPartSetting[] SlotParts;

        /// <summary>The species resource this animal was made from, when it is at hand (not saved).</summary>
        [XmlIgnore] public AnimalResourceConfig ResourceCfg;

        /// <summary>Reads a config from its XML text, or from the XML file at that path.</summary>
        public static AnimalConfig LoadFromXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml) && !xml.TrimStart().StartsWith("<") && File.Exists(xml))
            {
                xml = File.ReadAllText(xml);
            }
            return XmlUtils.LoadFromXml<AnimalConfig>(xml);
        }

        public string ToXml()
        {
            return XmlUtils.ToXml(this);
        }

        /// <summary>A deep copy (through XML); the species resource is shared.</summary>
        public AnimalConfig Copy()
        {
            var copy = LoadFromXml(ToXml());
            copy.ResourceCfg = ResourceCfg;
            return copy;
        }

        /// <summary>
        /// This config laid over other (the species' defaults): this one's choices and values win,
        /// the option lists of both are merged by name.
        /// </summary>
        public AnimalConfig Combine(AnimalConfig other)
        {
            if (other == null) return Copy();
            var result = new AnimalConfig
            {
                Name = Name ?? other.Name,
                Version = Version,
                SkeletonGuid = string.IsNullOrEmpty(SkeletonGuid) ? other.SkeletonGuid : SkeletonGuid,
                AnimalResourceGuid = string.IsNullOrEmpty(AnimalResourceGuid) ? other.AnimalResourceGuid : AnimalResourceGuid,
                FsmConfigGuid = FsmConfigGuid ?? other.FsmConfigGuid,
                TagList = (TagList ?? new List<string>()).Union(other.TagList ?? new List<string>()).ToList(),
                IndependentAudios = IndependentAudios ?? other.IndependentAudios,
                ResourceCfg = ResourceCfg ?? other.ResourceCfg,
            };

            // Adjust values: this config's rate for each name, the others' defaults for the rest.
            var adjusts = new List<AdjustData>(AdjustDataList ?? new AdjustData[0]);
            foreach (var adjust in other.AdjustDataList ?? new AdjustData[0])
            {
                if (!adjusts.Any(a => a.AdjustName == adjust.AdjustName)) adjusts.Add(adjust);
            }
            result.AdjustDataList = adjusts.ToArray();

            if (AnimationConfig == null) result.AnimationConfig = other.AnimationConfig;
            else if (other.AnimationConfig == null) result.AnimationConfig = AnimationConfig;
            else result.AnimationConfig = AnimationConfig.Combine(other.AnimationConfig);
            if (result.AnimationConfig != null && string.IsNullOrEmpty(result.AnimationConfig.DefaultState) && other.AnimationConfig != null)
                result.AnimationConfig.DefaultState = other.AnimationConfig.DefaultState;

            result.SkinPartList = (SkinPartList ?? new AnimalSkinPart[0]).CombineSame(other.SkinPartList).ToArray();
            result.DecalLayers = DecalLayers ?? other.DecalLayers;
            result.SlotParts = (SlotParts ?? new SlotPartSetting[0]).CombineSame(other.SlotParts).ToArray();
            return result;
        }

        /// <summary>The skin part of that name and its index, or -1 and null.</summary>
        public int GetPartByName(string partName, out AnimalSkinPart skinPart)
        {
            skinPart = null;
            if (SkinPartList == null) return -1;
            for (int i = 0; i < SkinPartList.Length; i++)
            {
                if (SkinPartList[i] != null && SkinPartList[i].Name == partName)
                {
                    skinPart = SkinPartList[i];
                    return i;
                }
            }
            return -1;
        }

        /// <summary>True when other chooses other skins (models) than this config.</summary>
        public bool CompareSkin(AnimalConfig other)
        {
            return Differ(SkinPartList, other?.SkinPartList, p => p.Name + "=" + (p.Current == null ? "" : p.Current.SkinModelGuid + "|" + p.Current.DMapThin + "|" + p.Current.DMapFat));
        }

        /// <summary>True when other's skins carry other materials than this config's.</summary>
        public bool CompareMaterial(AnimalConfig other)
        {
            return Differ(SkinPartList, other?.SkinPartList, p => p.Name + "=" + (p.Current == null || p.Current.MaterialSet == null ? "" : XmlUtils.ToXml(p.Current.MaterialSet)));
        }

        /// <summary>True when other's decal layers differ from this config's.</summary>
        public bool CompareDecal(AnimalConfig other)
        {
            return Differ(DecalLayers, other?.DecalLayers, d => XmlUtils.ToXml(d));
        }

        /// <summary>True when other's slot settings differ from this config's.</summary>
        public bool CompareSlot(AnimalConfig other)
        {
            return Differ(SlotParts, other?.SlotParts, s => XmlUtils.ToXml(s));
        }

        static bool Differ<T>(T[] a, T[] b, Func<T, string> key) where T : class
        {
            a = a ?? new T[0];
            b = b ?? new T[0];
            if (a.Length != b.Length) return true;
            for (int i = 0; i < a.Length; i++)
            {
                if ((a[i] == null) != (b[i] == null)) return true;
                if (a[i] != null && key(a[i]) != key(b[i])) return true;
            }
            return false;
        }
    }
}
