using System;
using System.Collections.Generic;

namespace EpubBase.Scripts
{
    /// <summary>
    /// Read-only view of the parsed font declarations; enumeration yields the same ICSSFontData
    /// items that GetDataByIndex reaches.
    /// </summary>
    public interface ICSSFont:IEnumerable<ICSSFontData>
    {
        #region Use to get data.
        /// <summary>
        /// Get the amount of ICSSFontData.
        /// </summary>
        int GetAmount();
        /// <summary>
        /// Get Data by "Family" for example: "Papyrus", NOT "font-family".
        /// </summary>
        ICSSFontData GetDataByKey(string key);
        /// <summary>
        /// Get ICSSFontData by index.
        /// </summary>
        ICSSFontData GetDataByIndex(int index);
        #endregion
    }

    /// <summary>
    /// One parsed font declaration; each property holds its descriptor value as a raw string.
    /// </summary>
    public interface ICSSFontData
    {
        /// <summary>
        /// Attribute: "Family".
        /// </summary>
        string Family { get; }
        /// <summary>
        /// Attribute: "Src".
        /// </summary>
        string Src { get; }
        /// <summary>
        /// Attribute: "Style".
        /// </summary>
        string Style { get; }
        /// <summary>
        /// Attribute: "Weight".
        /// </summary>
        string Weight { get; }
        /// <summary>
        /// Attribute: "Stretch".
        /// </summary>
        string Stretch { get; }
        /// <summary>
        /// Attribute: "Range".
        /// </summary>
        string Range { get; }
        /// <summary>
        /// Attribute: "Variant".
        /// </summary>
        string Variant { get; }
        /// <summary>
        /// Attribute: "Features".
        /// </summary>
        string Features { get; }
    }
}
