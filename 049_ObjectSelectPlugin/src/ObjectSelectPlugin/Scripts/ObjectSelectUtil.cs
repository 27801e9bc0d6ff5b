/*
 * Supplies the rectangle helpers the page selection uses, plus an in-place sort of UI objects into
 * reading order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ObjectSelectPlugin.Scripts
{
    public class ObjectSelectUtil
    {
        /// <summary>
        /// Normalizes two corners into a Rect made of the minimum corner and a non-negative size;
        /// for (5,2) and (1,6) it returns x 1, y 2, width 4, height 4.
        /// </summary>
        public static Rect GetRect(Vector2 m1, Vector2 m2)
        {
            float x, y, width, height;
            if (m1.x < m2.x)
            {
                x = m1.x;
                width = m2.x - m1.x;
            }
            else
            {
                x = m2.x;
                width = m1.x - m2.x;
            }
            if (m1.y < m2.y)
            {
                y = m1.y;
                height = m2.y - m1.y;
            }
            else
            {
                y = m2.y;
                height = m1.y - m2.y;
            }
            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Points on an edge count as inside.
        /// </summary>
        public static bool IsContainsPoint(Vector2 mPoint, Rect rc)
        {
            if (mPoint.x >= rc.xMin && mPoint.x <= rc.xMax && mPoint.y >= rc.yMin && mPoint.y <= rc.yMax)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses strict comparisons, so rectangles that only touch do not overlap: x spans of 0..10
        /// and 10..20 give 10 &gt; 10, which is false.
        /// </summary>
        public static bool IsOverlap(Rect rc1, Rect rc2)
        {
            if (rc1.x + rc1.width > rc2.x && rc2.x + rc2.width > rc1.x && rc1.y + rc1.height > rc2.y && rc2.y + rc2.height > rc1.y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the given list itself and returns that same list: higher anchoredPosition.y first,
        /// then smaller x first, so an item at y 50 comes before one at y 10, and ties go left to
        /// right. Every item needs a RectTransform.
        /// </summary>
        public static List<GameObject> SortGameObject(List<GameObject> mList)
        {
            mList.Sort((GameObject m1, GameObject m2) =>
            {
                if (m1.GetComponent<RectTransform>().anchoredPosition.y < (m2.GetComponent<RectTransform>().anchoredPosition.y)) return 1;
                else if (m1.GetComponent<RectTransform>().anchoredPosition.y > (m2.GetComponent<RectTransform>().anchoredPosition.y)) return -1;

                else
                {
                    if (m1.GetComponent<RectTransform>().anchoredPosition.x > (m2.GetComponent<RectTransform>().anchoredPosition.x)) return 1;
                    else if (m1.GetComponent<RectTransform>().anchoredPosition.x < (m2.GetComponent<RectTransform>().anchoredPosition.x)) return -1;
                    else return 0;
                }
            });
            return mList;
        }
    }
}
