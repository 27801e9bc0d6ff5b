using System.Collections.Generic;

namespace EpubBase.Scripts
{
    /// <summary>
    /// For use after CSSParser completes its duty.
    /// </summary>
    public interface ICSSStyle:IEnumerable<ICSSStyleData>
    {
        #region Use to get data.
        /// <summary>
        /// Get the data by the selector, for example: "body".
        /// </summary>
        ICSSStyleData GetDataByKey(string key);
        /// <summary>
        /// Get the amount of data.
        /// </summary>
        int GetAmount();
        /// <summary>
        /// Get the data at a specific index.
        /// </summary>
        /// <param name="index">The index of the data.</param>
        ICSSStyleData GetDataByIndex(int index);
        #endregion
    }

    /// <summary>
    /// The data in the same selector.
    /// </summary>
    public interface ICSSStyleData:IEnumerable<ICSSStyleItem>
    {
        /// <summary>
        /// The selectors of the CSS, for example: "body".
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get the item with the key of the styles.
        /// </summary>
        /// <param name="key">The key input.</param>
        /// <returns>All things including key, value and other information.</returns>
        ICSSStyleItem GetItemByKey(string key);
        /// <summary>
        /// Get the amount of the data.
        /// </summary>
        /// <returns>The amount of data.</returns>
        int GetAmount();
        /// <summary>
        /// Get the item at a specific index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>All things including key, value and other information.</returns>
        ICSSStyleItem GetItemByIndex(int index);
    }

    /// <summary>
    /// To access the data.
    /// </summary>
    public interface ICSSStyleItem
    {
        /// <summary>
        /// The type of style, for example: "color".
        /// </summary>
        string Key { get; }
        /// <summary>
        /// The value of the style, for example: "rgb(0,0,0)".
        /// </summary>
        string Value { get; }
    }
}
