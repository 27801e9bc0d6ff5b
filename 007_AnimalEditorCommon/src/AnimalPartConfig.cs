using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// The body-shape parts of a skeleton (the skeleton XML's `RoleEditPartConfig`): bone parts, each
    /// moving, turning or scaling bones between a min and a max, and at most one D-map (fat/thin)
    /// part. Every part's value runs 0..1 and starts at 0.5, the shape as modelled.
    /// </summary>
    public class AnimalPartConfig
    {
        public const float DefaultRate = 0.5f;

        public BonePartInfo[] BoneParts = new BonePartInfo[0];
        public DMapPartInfo DMapPart;

        /// <summary>Every part: the bone parts, then the D-map part.</summary>
        public PartInfo[] PartInfos
        {
            get
            {
                var parts = new List<PartInfo>(BoneParts ?? new BonePartInfo[0]);
                if (DMapPart != null) parts.Add(DMapPart);
                return parts.ToArray();
            }
            set
            {
                BoneParts = (value ?? new PartInfo[0]).OfType<BonePartInfo>().ToArray();
                DMapPart = (value ?? new PartInfo[0]).OfType<DMapPartInfo>().FirstOrDefault();
            }
        }

        /// <summary>Reads the parts out of a skeleton XML (no `RoleEditPartConfig`: no parts).</summary>
        public static AnimalPartConfig LoadFormXml(string xml)
        {
            var cfg = new AnimalPartConfig();
            var root = XDocument.Parse(xml).Root;
            var partRoot = root.Name.LocalName == "RoleEditPartConfig" ? root : root.Descendants("RoleEditPartConfig").FirstOrDefault();
            if (partRoot == null) return cfg;
            var boneParts = new List<BonePartInfo>();
            foreach (var info in partRoot.Elements("EditPartInfo"))
            {
                var partName = (string)info.Attribute("PartName");
                var belongPart = (string)info.Attribute("BelongPart");
                var texture = info.Element("BoneTextureInfo");
                if (texture != null)
                {
                    cfg.DMapPart = new DMapPartInfo
                    {
                        PartName = partName,
                        BelongPart = belongPart,
                        MinValue = ReadFloat(texture, "MinValue"),
                        MaxValue = ReadFloat(texture, "MaxValue")
                    };
                    continue;
                }
                boneParts.Add(new BonePartInfo
                {
                    PartName = partName,
                    BelongPart = belongPart,
                    BoneInfos = info.Elements("Boneinfo").Select(b => new BoneInfo
                    {
                        BoneName = (string)b.Attribute("BoneName"),
                        BoneEditType = (SkeletonBoneEditType)System.Enum.Parse(typeof(SkeletonBoneEditType), (string)b.Attribute("BoneEditType") ?? "Position"),
                        BoneMinValue = ReadVector(b.Element("BoneMinValue")),
                        BoneMaxValue = ReadVector(b.Element("BoneMaxValue"))
                    }).ToArray()
                });
            }
            cfg.BoneParts = boneParts.ToArray();
            return cfg;
        }

        /// <summary>Each part at its starting value.</summary>
        public AdjustData[] GetDefaultAdjustData()
        {
            return PartInfos.Select(p => new AdjustData { AdjustName = p.PartName, Rate = DefaultRate }).ToArray();
        }

        static float ReadFloat(XElement e, string name)
        {
            var a = e?.Attribute(name);
            return a == null ? 0f : float.Parse(a.Value, CultureInfo.InvariantCulture);
        }

        static Vector3 ReadVector(XElement e)
        {
            return new Vector3(ReadFloat(e, "x"), ReadFloat(e, "y"), ReadFloat(e, "z"));
        }
    }
}
