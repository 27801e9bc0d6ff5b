using UnityEngine;

namespace RichText.Core.Metadata
{
    /// <summary>
    /// The default style of a text (what its characters have outside any tag), passed to and from the tag parser.
    /// SharedMeta is one reusable instance, filled anew before each use.
    /// </summary>
    public class Meta
    {
        public static readonly Meta SharedMeta = new Meta();

        public Color Col;
        public string FontName;
        public int Size;
        public bool Bold;
        public bool Italic;
    }
}
