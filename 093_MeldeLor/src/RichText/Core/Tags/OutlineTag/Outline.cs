using System;
using UnityEngine;

namespace RichText.Core.Tags.OutlineTag
{
    /// <summary>
    /// A text outline: its width in pixels and colour. A border of 0 is no outline.
    /// </summary>
    [Serializable]
    public struct Outline : IEquatable<Outline>
    {
        public float Border;
        public Color Color;

        public bool Equals(Outline other) { return Border == other.Border && Color == other.Color; }
        public override bool Equals(object obj) { return obj is Outline && Equals((Outline) obj); }
        public override int GetHashCode() { return Border.GetHashCode() ^ Color.GetHashCode(); }
    }
}
