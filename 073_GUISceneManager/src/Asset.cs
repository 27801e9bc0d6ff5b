/*
 * Identifies an asset by its Guid, Lod, Style and Category, and counts two assets as equal only
 * when all four values match.
 */
using System;

namespace GUISceneManager
{
    public class Asset:IEquatable<Asset>
    {
        public bool Equals(Asset other)
        {
            // A null argument compares as not equal.
            if (other == null)
                return false;
            return Guid.Equals(other.Guid) && Lod == other.Lod && Style == other.Style && Category == other.Category;
        }

        public string Guid { get; set; }
        public int Lod { get; set; }
        public int Style { get; set; }
        public int Category { get; set; }
    }
}
