/*
 * A context-menu check for the project's own RectOffset type. It builds one from 1, 2, 3 and 4,
 * logs its four sides and its Horizontal and Vertical values, then logs what Add and Remove return
 * for a zero-size rectangle at the origin.
 */
using UnityEngine;
using Inspector.Layout;
using RectOffset = Inspector.Layout.RectOffset;

namespace Inspector.Tests
{
    public class RectOffsetTests : MonoBehaviour
    {

        [ContextMenu("Test")]
        void Test()
        {
            RectOffset rectOffset = new RectOffset(1, 2, 3, 4);
            Info(rectOffset);

            Rect rect = Rect.MinMaxRect(0, 0, 0, 0);
            Rect result = rectOffset.Add(rect);
            Debug.Log("add rect:" + result);


            // rect is reset before the second call so Remove starts from the same zero rectangle
            // as Add, independent of the first result.
            rect = Rect.MinMaxRect(0, 0, 0, 0);
            result = rectOffset.Remove(rect);
            Debug.Log("remove rect:" + result);
        }

        /// <summary>
        /// Reads each property once. This shows how the four constructor arguments map onto Left,
        /// Right, Top and Bottom and what Horizontal and Vertical report for them.
        /// </summary>
        void Info(RectOffset rectOffset)
        {
            Debug.Log("Left:" + rectOffset.Left);
            Debug.Log("Right:" + rectOffset.Right);
            Debug.Log("Top:" + rectOffset.Top);
            Debug.Log("Bottom:" + rectOffset.Bottom);
            Debug.Log("Horizontal:" + rectOffset.Horizontal);
            Debug.Log("Vertical:" + rectOffset.Vertical);
        }
    }
}
