/*
 * Holds one decal's placement and tint (offset, scale, rotation, alpha and RGB), serialized as XML
 * attributes, with copying and field-by-field Min and Max.
 */
using System;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    public class DecalTransform
    {
        [XmlAttribute(AttributeName = "X")] public float x;
        [XmlAttribute(AttributeName = "Y")] public float y;
        /// <summary>
        /// Scale, alpha and the colour channels start at 1. XmlSerializer keeps that value when the
        /// attribute is absent.
        /// </summary>
        [XmlAttribute(AttributeName = "Scale")] public float scale = 1;
        [XmlAttribute(AttributeName = "Rotate")] public float rotate;
        [XmlAttribute(AttributeName = "Alpha")] public float alpha = 1;
        [XmlAttribute(AttributeName = "Red")] public float red = 1;
        [XmlAttribute(AttributeName = "Green")] public float green = 1;
        [XmlAttribute(AttributeName = "Blue")] public float blue = 1;

        /// <summary>
        /// Returns a separate instance, so later edits to the copy don't change this one.
        /// </summary>
        public DecalTransform Copy()
        {
            return new DecalTransform
            {
                x = this.x,
                y = this.y,
                scale = this.scale,
                rotate = this.rotate,
                alpha = this.alpha,
                red = this.red,
                green = this.green,
                blue = this.blue
            };
        }

        /// <summary>
        /// Takes the larger value of each field independently, so the result can mix both inputs.
        /// For (x 0.2, scale 2) and (x 0.5, scale 1) it gives x 0.5 and scale 2.
        /// </summary>
        public static DecalTransform Max(DecalTransform transform1, DecalTransform transform2)
        {
            return new DecalTransform
            {
                x = Math.Max(transform1.x, transform2.x),
                y = Math.Max(transform1.y, transform2.y),
                scale = Math.Max(transform1.scale, transform2.scale),
                rotate = Math.Max(transform1.rotate, transform2.rotate),
                alpha = Math.Max(transform1.alpha, transform2.alpha),
                red = Math.Max(transform1.red, transform2.red),
                green = Math.Max(transform1.green, transform2.green),
                blue = Math.Max(transform1.blue, transform2.blue)
            };
        }

        /// <summary>
        /// Takes the smaller value of each field independently. Together with Max, this gives a
        /// per-field range.
        /// </summary>
        public static DecalTransform Min(DecalTransform transform1, DecalTransform transform2)
        {
            return new DecalTransform
            {
                x = Math.Min(transform1.x, transform2.x),
                y = Math.Min(transform1.y, transform2.y),
                scale = Math.Min(transform1.scale, transform2.scale),
                rotate = Math.Min(transform1.rotate, transform2.rotate),
                alpha = Math.Min(transform1.alpha, transform2.alpha),
                red = Math.Min(transform1.red, transform2.red),
                green = Math.Min(transform1.green, transform2.green),
                blue = Math.Min(transform1.blue, transform2.blue)
            };
        }
    }
}
