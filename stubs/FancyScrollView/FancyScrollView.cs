// Stand-in for FancyScrollView: the view that lays data out on cells by a scroll position. Written from 100's
// callers. The scroll position is in data indexes; the data at index i sits at (i - position) * cellInterval +
// cellOffset across the viewport, and only indexes that fall within 0..1 get a cell (made from cellBase under
// cellContainer, reused as the position moves). A cell is named after the data it shows (CELL#INDEX, CELL the
// prefab's name), so the player's click can reach each one.
using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollView
{
    public class FancyScrollView<TData, TContext> : MonoBehaviour where TContext : class, new()
    {
        /// <summary>Distance between neighbouring cells, as a share of the viewport.</summary>
        public float cellInterval = 0.2f;
        /// <summary>Where the cell at the scroll position sits (0.5: the middle).</summary>
        public float cellOffset = 0.5f;
        /// <summary>Whether the data repeats around the ends.</summary>
        public bool loop;
        /// <summary>The cell prefab (or a Resources path to it in a prefab's text).</summary>
        public GameObject cellBase;
        /// <summary>The parent of the cells.</summary>
        public Transform cellContainer;

        protected List<TData> cellData = new List<TData>();
        protected TContext context;

        private readonly List<FancyScrollViewCell<TData, TContext>> cells = new List<FancyScrollViewCell<TData, TContext>>();
        private float currentPosition;

        protected void SetContext(TContext context)
        {
            this.context = context;
            foreach (var cell in cells)
            {
                cell.SetContext(context);
            }
        }

        /// <summary>Shows cellData again at the current position, every visible cell's content refreshed.</summary>
        protected void UpdateContents()
        {
            Refresh(currentPosition, true);
        }

        /// <summary>Moves the view to a scroll position (in data indexes).</summary>
        protected void UpdatePosition(float position)
        {
            Refresh(position, false);
        }

        private void Refresh(float position, bool forceContent)
        {
            currentPosition = position;
            if (cellInterval <= 0f)
            {
                return;
            }
            // The data indexes whose place falls in the viewport 0..1.
            int first = Mathf.CeilToInt(position - cellOffset / cellInterval);
            int last = Mathf.FloorToInt(position + (1f - cellOffset) / cellInterval);
            int used = 0;
            for (int index = first; index <= last; index++)
            {
                int dataIndex = index;
                if (loop && cellData.Count > 0)
                {
                    dataIndex = ((index % cellData.Count) + cellData.Count) % cellData.Count;
                }
                if (dataIndex < 0 || dataIndex >= cellData.Count)
                {
                    continue;
                }
                var cell = GetCell(used++);
                if (cell == null)
                {
                    break;
                }
                bool changed = !cell.gameObject.activeSelf || cell.DataIndex != dataIndex;
                cell.SetVisible(true);
                cell.DataIndex = dataIndex;
                cell.gameObject.name = cellBase.name + "#" + dataIndex;
                if (changed || forceContent)
                {
                    cell.UpdateContent(cellData[dataIndex]);
                }
                cell.UpdatePosition((index - position) * cellInterval + cellOffset);
            }
            for (int i = used; i < cells.Count; i++)
            {
                if (cells[i])
                {
                    cells[i].SetVisible(false);
                }
            }
        }

        private FancyScrollViewCell<TData, TContext> GetCell(int i)
        {
            cells.RemoveAll(c => c == null);
            if (i < cells.Count)
            {
                return cells[i];
            }
            if (cellBase == null)
            {
                return null;
            }
            GameObject go = Instantiate(cellBase, cellContainer != null ? cellContainer : transform, false);
            go.name = cellBase.name;
            var cell = go.GetComponent<FancyScrollViewCell<TData, TContext>>();
            if (cell == null)
            {
                Destroy(go);
                return null;
            }
            cell.SetContext(context);
            cell.DataIndex = -1;
            cells.Add(cell);
            return cell;
        }
    }
}
