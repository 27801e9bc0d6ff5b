using System;

namespace RichText.Core.Tags.PlaceHolderTag
{
    /// <summary>
    /// Marks a virtual character: Valid when the character stands for an inline object (an emoji, an image) named by Data.
    /// </summary>
    [Serializable]
    public struct Placeholder : IEquatable<Placeholder>
    {
        public bool Valid;
        public string Data;

        public bool Equals(Placeholder other) { return Valid == other.Valid && Data == other.Data; }
        public override bool Equals(object obj) { return obj is Placeholder && Equals((Placeholder) obj); }
        public override int GetHashCode() { return Valid ? (Data ?? string.Empty).GetHashCode() : 0; }
    }
}
