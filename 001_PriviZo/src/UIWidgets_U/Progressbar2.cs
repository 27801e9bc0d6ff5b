namespace UIWidgets_U
{
    /// <summary>
    /// Progress bar direction.
    /// </summary>
    public enum ProgressbarDirection
    {
        /// <summary>
        /// Horizontal.
        /// </summary>
        Horizontal,

        /// <summary>
        /// Vertical.
        /// </summary>
        Vertical,
    }

    /// <summary>
    /// Progress bar text types.
    /// </summary>
    public enum ProgressbarTextTypes
    {
        /// <summary>
        /// none.
        /// </summary>
        None,

        /// <summary>
        /// Percent.
        /// </summary>
        Percent,

        /// <summary>
        /// Range.
        /// </summary>
        Range


    }

    /// <summary>
    /// Progress bar types.
    /// </summary>
    public enum ProgressbarTypes
    {
        /// <summary>
        /// Determinate.
        /// </summary>
        Determinate,

        /// <summary>
        /// Indeterminate.
        /// </summary>
        Indeterminate
    }
}
