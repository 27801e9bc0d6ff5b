/*
 * Stacks the tree's row layouts vertically and sizes their shared content RectTransform. Fit
 * orders the rows by Index, renumbers them from 0, gives each a top-down Position, widens every
 * row to the widest one and stores the total in Size, which it pushes to the bound content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewLayoutGroup
    {
        public float ItemOffset;

        public Vector2 LeftTopOffset = Vector2.zero;

        public Vector2 Size = Vector2.zero;

        private RectTransform layoutContent;

        private List<VLTreeViewLayout> layouts = null;

        public VLTreeViewLayoutGroup()
        {
            layouts = new List<VLTreeViewLayout>();
        }

        /// <summary>
        /// A zero Size adopts the content's current size; otherwise the stored Size is pushed onto
        /// the new content, so a rebound content keeps the size from the last Fit.
        /// </summary>
        public void SetContent(RectTransform pContent)
        {
            if (Size == Vector2.zero)
            {
                layoutContent = pContent;
                Size = layoutContent.sizeDelta;
            }
            else
            {
                layoutContent = pContent;
                layoutContent.sizeDelta = Size;
            }
        }

        public void ReleaseContent()
        {
            layoutContent = null;
        }

        public void Add(VLTreeViewLayout pLayout)
        {
            layouts.Add(pLayout);
        }

        public void Remove(VLTreeViewLayout pLayout)
        {
            if (layouts.Contains(pLayout))
                layouts.Remove(pLayout);
        }

        public void Fit()
        {
            float width = 0;
            float contentWidth = 0;
            float tempHeigth = 0;
            // Sorting before renumbering lets the Index values that callers set act as the order
            // key.
            SortLayout();
            for (int i = 0; i < layouts.Count; i++)
            {
                VLTreeViewLayout layout = layouts[i];
                layout.Index = i;

                // RealSize, when set, only replaces the width measure; the vertical step always
                // uses RectSize, which is zero for collapsed rows.
                Vector2 size = layout.RealSize != Vector2.zero ? layout.RealSize : layout.RectSize;
                Vector2 rectSize = layout.RectSize;
                Vector2 rectSizeOffset = layout.RectSizeOffset;

                if (size.x > width)
                {
                    width = size.x;
                }

                // Example: two rows 20 high, LeftTopOffset (4,3), no RectSizeOffset, ItemOffset 2:
                // positions (4,-3) and (4,-26), running height 46, plus 6 of margin and 2 of gap
                // gives 54.
                tempHeigth += LeftTopOffset.y;
                layout.Position = new Vector2(LeftTopOffset.x, -tempHeigth);

                tempHeigth += rectSize.y + rectSizeOffset.y;
            }

            tempHeigth += LeftTopOffset.y * 2;
            tempHeigth += ItemOffset * (layouts.Count - 1); 
            // The content width is the widest row plus both side
            // margins.
            contentWidth = width + LeftTopOffset.x * 2;
            Size = new Vector2(contentWidth, tempHeigth);

            if (layoutContent)
            {
                layoutContent.sizeDelta = Size;
            }

            for (int i = 0; i < layouts.Count; i++)
            {
                layouts[i].Fit();
                
                layouts[i].SetWidth(width); 
            }
        }

        public void ResizeChildrenToContentWidth()
        {
            // Reverses Fit's width formula: the content width minus both side margins.
            float width = Size.x - LeftTopOffset.x * 2;
            for (int i = 0; i < layouts.Count; i++)
            {
                layouts[i].SetWidth(width);
            }
        }

        public void Clear()
        {
            layouts.Clear();
        }

        private void SortLayout()
        {
            layouts.Sort((VLTreeViewLayout a,VLTreeViewLayout b) => {
                return a.Index.CompareTo(b.Index);
            });
        }

    }
}
