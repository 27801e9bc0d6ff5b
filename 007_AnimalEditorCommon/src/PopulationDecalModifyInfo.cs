/*
 * Describes a decal modifier for a population as a range of transforms, a range of integer values
 * and a list of allowed value strings. RandomTransform samples each transform component between
 * its minimum and maximum. Combine narrows these ranges in place by intersecting them with another
 * decal modifier. Copy and CopyOther duplicate the settings or take them over.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    [XmlTypeAttribute("Decal")]
    public class PopulationDecalModifyInfo : PopulationModifyInfo
    {
        [XmlElement(ElementName = "MinTransform")]
        public DecalTransform MinTransform = new DecalTransform
        {
            x = 0,
            y = 0,
            scale = 0,
            rotate = 0,
            alpha = 0,
            red = 0,
            blue = 0,
            green = 0,
        };
        /// <summary>
        /// The defaults span 0 to 1 for every component except rotate, whose upper bound is 6.28.
        /// </summary>
        [XmlElement(ElementName = "MaxTransform")]
        public DecalTransform MaxTransform = new DecalTransform
        {
            x = 1,
            y = 1,
            scale = 1,
            rotate = 6.28f,
            alpha = 1,
            red = 1,
            blue = 1,
            green = 1,
        };
        public List<String> Values = new List<string>();
        public int MinValue;
        public int MaxValue;

        public override PopulationModifyItemType Type
        {
            get { return PopulationModifyItemType.Decal; }
        }

        public DecalTransform RandomTransform()
        {
            // Each component is drawn independently with UnityEngine.Random.Range, so, for
            // example, alpha and scale do not vary together.
            return new DecalTransform
            {
                x = UnityEngine.Random.Range(MinTransform.x, MaxTransform.x),
                y = UnityEngine.Random.Range(MinTransform.y, MaxTransform.y),
                scale = UnityEngine.Random.Range(MinTransform.scale, MaxTransform.scale),
                rotate = UnityEngine.Random.Range(MinTransform.rotate, MaxTransform.rotate),
                alpha = UnityEngine.Random.Range(MinTransform.alpha, MaxTransform.alpha),
                red = UnityEngine.Random.Range(MinTransform.red, MaxTransform.red),
                blue = UnityEngine.Random.Range(MinTransform.blue, MaxTransform.blue),
                green = UnityEngine.Random.Range(MinTransform.green, MaxTransform.green),
            };
        }

        public override List<PopulationModifyInfo> Combine(PopulationModifyInfo modifyInfo)
        {
            List<PopulationModifyInfo> result = new List<PopulationModifyInfo>();
            // A modifier that is null or of another type gives null instead of a list. Otherwise
            // this object is changed in place and returned in a one-item list.
            if (modifyInfo != null && modifyInfo.Type == Type)
            {
                PopulationDecalModifyInfo decalModifyInfo = modifyInfo as PopulationDecalModifyInfo;
                MinValue = Mathf.Max(MinValue, decalModifyInfo.MinValue);
                // The maximum is clamped up to the new minimum, so the range never inverts. For
                // example, this 2..10 with other 4..8 becomes 4..8, while with other 12..15 it
                // becomes 12..12.
                MaxValue = Math.Max(Mathf.Min(MaxValue, decalModifyInfo.MaxValue), MinValue);
                MinTransform = DecalTransform.Max(MinTransform, decalModifyInfo.MinTransform);
                MaxTransform = DecalTransform.Max(DecalTransform.Min(MaxTransform, decalModifyInfo.MaxTransform), MinTransform);
                // Keeps only the strings found in both lists, in this object's order.
                Values = Values.FindAll(value => decalModifyInfo.Values.Exists(value2 => value == value2));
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
            // The transforms are copied through Copy and Values goes into a new list, so the copy
            // can change without touching this object.
            return new PopulationDecalModifyInfo() { MinValue = MinValue, MaxValue = MaxValue, MinTransform = MinTransform.Copy(), MaxTransform = MaxTransform.Copy(), Values = new List<String>(Values) };
        }

        public override void CopyOther(PopulationModifyInfo modifyInfo)
        {
            // Expects a decal modifier: any other type leaves other null, and the first field read
            // throws. The transforms and the list are taken by reference.
            PopulationDecalModifyInfo other = modifyInfo as PopulationDecalModifyInfo;
            MinValue = other.MinValue;
            MaxValue = other.MaxValue;
            MinTransform = other.MinTransform;
            MaxTransform = other.MaxTransform;
            Values = other.Values;
        }
    }
}
