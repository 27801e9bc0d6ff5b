/*
 * Draws scene-view gizmos for a RichText while its debug flag is on. For each populated line it
 * draws the line's rect, then the overall extents in magenta, then a short stroke along each
 * character from its cursor position across its width. All coordinates come from the render
 * populator, are scaled by the inverse of PixelsPerUnit and are drawn in the object's local space.
 * RichText.ToggleDebug adds and enables this component.
 */
using System.Collections.Generic;
using RichText.Core.Generator;
using UnityEngine;

namespace RichText.Core
{
    [RequireComponent(typeof(RichText))]
    internal class RichTextDebug : MonoBehaviour
    {
        private RichText _richText;
        /// <summary>
        /// Six colours cycled by DrawColor so neighbouring lines and characters differ.
        /// </summary>
        private static readonly List<Color> DebugColors;

        static RichTextDebug()
        {
            var debugColors = new List<Color>();
            debugColors.Add(Color.green);
            debugColors.Add(Color.magenta);
            debugColors.Add(Color.black);
            debugColors.Add(Color.blue);
            debugColors.Add(Color.cyan);
            debugColors.Add(Color.yellow);
            DebugColors = debugColors;
        }

        private void OnDrawGizmos()
        {
            if (_richText == null)
                _richText = GetComponent<RichText>();
            if (!_richText.debug)
                return;

            var gen = _richText.CachedTextPopulator;
            Gizmos.matrix =  transform.localToWorldMatrix;
            // Inverse scale factor: at scale 2 a line rect 100 wide in populator units is drawn 50
            // wide.
            var offset = 1 / _richText.PixelsPerUnit;
            var extentRect = _richText.CachedTextPopulator.RectExtents;
            // draw line
            var lines = gen.Lines;
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                // Offsetting by 2 starts line colours at black, away from the first character
                // colours.
                Gizmos.color = DrawColor(i + 2);
                var lineRect = Rect.MinMaxRect(line.rect.xMin * offset, line.rect.yMin * offset, line.rect.xMax * offset, line.rect.yMax * offset);
                DrawRect(Vector3.zero, lineRect);
            }

            Gizmos.color = Color.magenta;

            var realExtent = Rect.MinMaxRect(extentRect.xMin * offset, extentRect.yMin * offset, extentRect.xMax * offset, extentRect.yMax * offset);
            DrawRect(Vector3.zero, realExtent);

            var characters = gen.Characters;

            for (int i = 0; i < characters.Count; i++)
            {
                var character = characters[i];

                Gizmos.color = DrawColor(i);
                // A horizontal stroke from the cursor position, charWidth long.
                var cursorPos = character.cursorPos * offset;
                var nextPos = (character.cursorPos + Vector2.right * character.charWidth) * offset;
                Gizmos.DrawLine(cursorPos, nextPos);
            }
        }

        /// <summary>
        /// Wraps the index over the six colours, so index 7 gives magenta.
        /// </summary>
        private static Color DrawColor(int index)
        {
            var i = index % DebugColors.Count;
            return DebugColors[i];
        }

        /// <summary>
        /// Draws the four edges of the rect in the z = 0 plane, shifted by offset.
        /// </summary>
        private static void DrawRect(Vector3 offset, Rect rect)
        {
            var topLeft = new Vector3(rect.xMin, rect.yMin, 0);
            var topRight = new Vector3(rect.xMax, rect.yMin, 0);
            var bottomLeft = new Vector3(rect.xMin, rect.yMax, 0);
            var bottomRight = new Vector3(rect.xMax, rect.yMax, 0);

            topLeft += offset;
            topRight += offset;
            bottomLeft += offset;
            bottomRight += offset;

            Gizmos.DrawLine(topLeft, topRight);
            Gizmos.DrawLine(topLeft, bottomLeft);
            Gizmos.DrawLine(topRight, bottomRight);
            Gizmos.DrawLine(bottomLeft, bottomRight);
        }
    }
}
