/*
 * Holds the position and size of one tree row and applies them to a bound RectTransform.
 * VLTreeViewLayoutGroup computes Position and the shared width, then calls Fit and SetWidth.
 * SetContent binds a RectTransform, pushing the cached size onto it first and the position next
 * through Fit, while ReleaseContent only drops the reference.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewLayout
    {
        private int index = -1;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public Vector2 Position = Vector2.zero;
        public Vector2 RectSizeOffset = Vector2.zero;

        private float height = 0;

        private RectTransform content = null;

        private bool isExpandShow = true;

        private Vector2 rectSize = Vector2.zero;

        public bool IsExpandShow
        {
            get
            {
                return isExpandShow;
            }
            set
            {
                isExpandShow = value;
            }
        }
        /// <summary>
        /// When a transform is bound, its live sizeDelta is read back into the cache; a row with
        /// IsExpandShow false reports zero, so the group's height sum skips it.
        /// </summary>
        public Vector2 RectSize
        {
            get
            {
                if (content)
                {
                    rectSize = content.sizeDelta;
                }

                if (!isExpandShow)
                {
                    return Vector2.zero;
                }

                return rectSize;
            }
            set
            {
                if (rectSize == Vector2.zero)
                {
                    rectSize = value;
                }
                else
                {
                    rectSize.x = value.x;
                }

                if (content)
                {
                    content.sizeDelta = value;
                }
                rectSize = value;
            }
        }
        /// <summary>
        /// When non-zero, the layout group uses this instead of RectSize to find the widest row.
        /// </summary>
        public Vector2 RealSize { get; set; }

        public void SetContent(RectTransform pContent)
        {
            pContent.sizeDelta = rectSize;
            content = pContent;
            Fit();
        }

        public void ReleaseContent()
        {
            content = null;
        }

        public void Fit()
        {
            if (content)
            {
                content.anchoredPosition = Position;
            }
        }

        public bool IsHasContent()
        {
            if (content == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only x changes; the cached height is kept and reapplied to a bound transform.
        /// </summary>
        public void SetWidth(float width)
        {
            rectSize.x = width;
            if (content)
            {
                content.sizeDelta = rectSize;
            }
        }
    }
}
