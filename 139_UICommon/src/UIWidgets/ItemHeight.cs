namespace UIWidgets
{
    /// <summary>
    /// Item height interface.
    /// </summary>
    public interface IItemHeight
    {
        /// <summary>
        /// Gets or sets the height of the item.
        /// </summary>
        /// <value>The height of the item.</value>
        float Height { get; set; }
    }

    /// <summary>
    /// Item height interface for list view.
    /// Use it when you want to change height of the item in the multiline ListView.
    /// </summary>
    public interface IListViewItemHeight
    {
        /// <summary>
        /// Gets the height of the item.
        /// </summary>
        /// <value>The height of the item.</value>
        float Height { get; }
    }
}
