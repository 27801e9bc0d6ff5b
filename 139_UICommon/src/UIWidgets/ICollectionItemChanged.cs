namespace UIWidgets
{
    /// <summary>
    /// Interface for collection item changed event.
    /// </summary>
    public interface ICollectionItemChanged
    {
        /// <summary>
        /// Occurs when collection item changed.
        /// </summary>
        event OnChange OnCollectionItemChange;
    }
}
