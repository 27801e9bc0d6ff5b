namespace UIWidgets
{
    /// <summary>
    /// Interface for collection changed event.
    /// </summary>
    public interface ICollectionChanged
    {
        /// <summary>
        /// Occurs when collection changed.
        /// </summary>
        event OnChange OnCollectionChange;
    }
}
