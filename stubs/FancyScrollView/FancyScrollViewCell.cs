// Stand-in for FancyScrollView: a cell of a FancyScrollView. Written from 100's callers: the view hands each cell its
// context, the index of the data it shows and the data, and its place in the view (0..1 across the viewport).
using UnityEngine;

namespace FancyScrollView
{
    public class FancyScrollViewCell<TData, TContext> : MonoBehaviour where TContext : class
    {
        /// <summary>The context the view shares with all its cells.</summary>
        protected TContext Context { get; private set; }

        /// <summary>The index of the data this cell shows.</summary>
        public int DataIndex { get; set; }

        public virtual void SetContext(TContext context)
        {
            Context = context;
        }

        /// <summary>A cell outside the viewport, or without data, is hidden.</summary>
        public virtual void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        /// <summary>Shows the data (called when the cell's data index changes or the view refreshes).</summary>
        public virtual void UpdateContent(TData itemData)
        {
        }

        /// <summary>The cell's place in the view: 0 at one end of the viewport, 1 at the other.</summary>
        public virtual void UpdatePosition(float position)
        {
        }
    }
}
