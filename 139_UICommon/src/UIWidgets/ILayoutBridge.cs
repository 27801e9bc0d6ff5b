using UnityEngine;

namespace UIWidgets
{
    /// <summary>
    /// Layout bridge interface.
    /// </summary>
    public interface ILayoutBridge
    {
        /// <summary>
        /// Gets or sets a value indicating whether the layout is horizontal.
        /// </summary>
        /// <value><c>true</c> if is horizontal; otherwise, <c>false</c>.</value>
        bool IsHorizontal { get; set; }

        /// <summary>
        /// Update layout.
        /// </summary>
        void UpdateLayout();

        /// <summary>
        /// Gets or sets a value indicating whether the content size fitter enabled.
        /// </summary>
        /// <value><c>true</c> if content size fitter enabled; otherwise, <c>false</c>.</value>
        bool UpdateContentSizeFitter { get; set; }

        /// <summary>
        /// Sets the filler.
        /// </summary>
        /// <param name="first">First.</param>
        /// <param name="last">Last.</param>
        void SetFiller(float first, float last);

        /// <summary>
        /// Gets the item size.
        /// </summary>
        /// <returns>The item size.</returns>
        Vector2 GetItemSize();

        /// <summary>
        /// Gets the margin.
        /// </summary>
        /// <returns>The margin.</returns>
        float GetMargin();

        /// <summary>
        /// Gets the full margin.
        /// </summary>
        /// <returns>The full margin.</returns>
        float GetFullMargin();

        /// <summary>
        /// Gets the margin size.
        /// </summary>
        /// <returns>The margin size.</returns>
        Vector4 GetMarginSize();

        /// <summary>
        /// Gets the spacing.
        /// </summary>
        /// <returns>The spacing.</returns>
        float GetSpacing();

        /// <summary>
        /// Gets the spacing x.
        /// </summary>
        /// <returns>The spacing x.</returns>
        float GetSpacingX();

        /// <summary>
        /// Gets the spacing y.
        /// </summary>
        /// <returns>The spacing y.</returns>
        float GetSpacingY();

        /// <summary>
        /// Set layout columns.
        /// </summary>
        /// <param name="columns">Columns count.</param>
        /// <returns>Real columns count.</returns>
        int ColumnsConstraint(int columns);

        /// <summary>
        /// Set layout rows.
        /// </summary>
        /// <param name="rows">Rows count.</param>
        /// <returns>Real rows count.</returns>
        int RowsConstraint(int rows);
    }
}
