/*
 * Keeps a ScrollRect and the GridLayoutGroup on its content in step. Setting ScrollGridViewType
 * turns on only the axis the grid grows along and picks the matching grid constraint. The other
 * properties pass straight through to the ScrollRect or the grid. Both are looked up on every
 * access, so the ScrollRect's content must carry a GridLayoutGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Which way a grid scroll view grows and scrolls: more rows (vertically) or more columns
    /// (horizontally).
    /// </summary>
    public enum ScrollGridViewType
    {
        MultiLine = 0,
        MultiColumn = 1,
    }

    /// <summary>
    /// A scroll view whose content is a grid: the type sets the scroll axis and the grid's
    /// constraint.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class MultiLineColumnScrollView : MonoBehaviour
    {
        /// <summary>
        /// Only the property setter applies the type to the ScrollRect and grid; a serialized value
        /// alone changes neither.
        /// </summary>
        [SerializeField]
        private ScrollGridViewType _scrollGridViewType = ScrollGridViewType.MultiLine;

        private ScrollRect ScrollRect { get { return GetComponent<ScrollRect>(); } }

        private GridLayoutGroup Grid { get { return ScrollRect.content.GetComponent<GridLayoutGroup>(); } }

        public ScrollGridViewType ScrollGridViewType
        {
            get { return _scrollGridViewType; }
            set
            {
                _scrollGridViewType = value;
                var multiLine = value == ScrollGridViewType.MultiLine;
                ScrollRect.vertical = multiLine;
                ScrollRect.horizontal = !multiLine;
                // MultiLine scrolls vertically with a fixed column count: a count of 3 gives rows
                // of three items that grow downward.
                Grid.constraint = multiLine ? GridLayoutGroup.Constraint.FixedColumnCount : GridLayoutGroup.Constraint.FixedRowCount;
            }
        }

        public GridLayoutGroup.Constraint Constraint
        {
            get { return Grid.constraint; }
            // This overrides the constraint ScrollGridViewType chose; the stored type is left as
            // it was.
            set { Grid.constraint = value; }
        }

        public int ConstraintCount
        {
            get { return Grid.constraintCount; }
            set { Grid.constraintCount = value; }
        }

        public float HorizontalScrollbarSpacing
        {
            get { return ScrollRect.horizontalScrollbarSpacing; }
            set { ScrollRect.horizontalScrollbarSpacing = value; }
        }

        public float VerticalScrollbarSpacing
        {
            get { return ScrollRect.verticalScrollbarSpacing; }
            set { ScrollRect.verticalScrollbarSpacing = value; }
        }
    }
}
