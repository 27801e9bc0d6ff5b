/*
 * Static layout helpers for chat bubbles, with no shared state. One inserts line breaks so each
 * row fits the width of a fixed number of reference glyphs in a Text's font. The other two place a
 * bubble RectTransform from its size and pivot, either pushing it back inside the screen or
 * putting it beside a character on whichever side has more room.
 */
using UnityEngine;
using HtmlAgilityPack;
using UnityEngine.UI;
using UnityEngine.Events;
using UIFramework;
using ViewComponent;
using ResourceComponent;
using Common;

namespace ChatBubbleCompl
{
    public class AlgrithomUtility
    {
        /// <summary>
        /// Returns originStr unchanged when it has no more characters than characterCountPerRow.
        /// Otherwise it rebuilds the string one character at a time and starts a new row whenever
        /// the next glyph's advance would push the running row width past the wrap width.
        /// </summary>
        public static string GetFormatText(int characterCountPerRow, string originStr, Text textCompl)
        {
            string formatStr = originStr;
            if (originStr.Length > characterCountPerRow)
            {
                formatStr = string.Empty;
                Font font = textCompl.font;
                font.RequestCharactersInTexture("一", textCompl.fontSize, textCompl.fontStyle);
                CharacterInfo characterInfo;
                font.GetCharacterInfo('一', out characterInfo, textCompl.fontSize);

                // The wrap width is the reference glyph's advance times the row count. With 10 per
                // row and an advance of 24 it is 240, so twenty 24-wide glyphs break after the
                // tenth, because 240 + 24 > 240.
                float contentWrapWidth = characterCountPerRow * characterInfo.advance;
                // Glyphs have to be requested into the font texture before GetCharacterInfo can
                // report their advance.
                font.RequestCharactersInTexture(originStr, textCompl.fontSize, textCompl.fontStyle);
                float sumCharWidth = 0;
                for (int i = 0; i < originStr.Length; i++)
                {
                    font.GetCharacterInfo(originStr[i], out characterInfo, textCompl.fontSize);
                    if (sumCharWidth + characterInfo.advance > contentWrapWidth)
                    {
                        sumCharWidth = characterInfo.advance;
                        formatStr += "\n" + originStr[i].ToString();
                    }
                    else
                    {
                        sumCharWidth += characterInfo.advance;
                        formatStr += originStr[i].ToString();
                    }
                }
            }
            return formatStr;

        }

        /// <summary>
        /// Moves the point up by height times pivot.y so the bubble's bottom edge sits on
        /// characterScreenPoint, then shifts it so the padded edges stay on screen. With a screen
        /// width of 1000 and a padded right edge of 1030, x drops by 55, which leaves a 50-pixel
        /// gap. Only one horizontal side is corrected, and bCenter skips both sides; the top check
        /// always runs.
        /// </summary>
        public static Vector2 GetBubbleScreenPoint(Vector2 characterScreenPoint, RectTransform targetRect, bool bCenter = false)
        {
            float offsetV = 15;
            float offsetH = 25;
            //转换点为targetRect中心点
            Vector2 show_screen_point = characterScreenPoint + new Vector2(0, targetRect.sizeDelta.y * targetRect.pivot.y);
            //气泡最上面的Y坐标
            float topY = show_screen_point.y + targetRect.sizeDelta.y * (1 - targetRect.pivot.y) + offsetV;
            //水平左右两侧坐标
            float leftX = show_screen_point.x - targetRect.sizeDelta.x * targetRect.pivot.x - offsetH;
            float rightX = show_screen_point.x + targetRect.sizeDelta.x * (1 - targetRect.pivot.x) + offsetH;
            if (!bCenter)
            {
                //溢出当前屏幕
                if (rightX > Screen.width)
                {
                    show_screen_point.x = show_screen_point.x - (rightX - Screen.width + offsetH);
                }
                else if (leftX < 0)
                {
                    show_screen_point.x += -leftX + offsetH;
                }
            }
            if (topY > Screen.height)
            {
                show_screen_point.y = show_screen_point.y - (topY - Screen.height + offsetV);
            }
            return show_screen_point;
        }

        /// <summary>
        /// Puts the bubble's top at the midpoint of left.y and right.y. isLeft is true when the
        /// room left of the head, minus the bubble width, is at least the room on the right. On the
        /// left side the bubble's right edge lands on left.x; otherwise its left edge lands on
        /// right.x. A null targetTrans returns the head x, the midpoint y and isLeft true.
        /// </summary>
        public static Vector2 GetBubblePointTwoSide(Vector2 characterHeadPoint, Vector2 left, Vector2 right, RectTransform targetTrans, out bool isLeft)
        {
            isLeft = true;
            Vector2 gap = new Vector2(0, 0);
            Vector2 bubblePoint = characterHeadPoint + gap;
            bubblePoint.y = (left.y + right.y) * 0.5f;
            Vector2 result = bubblePoint;
            if (targetTrans != null)
            {
                float targetWidth = targetTrans.sizeDelta.x;
                float targetHeight = targetTrans.sizeDelta.y;
                //气泡最上面的Y坐标
                result.y = bubblePoint.y - targetHeight * (1 - targetTrans.pivot.y);
                //水平左右两侧坐标
                float leftX = bubblePoint.x - targetWidth;
                float rightX = Screen.width - bubblePoint.x - targetWidth;
                isLeft = leftX >= rightX;
                if (isLeft)
                {
                    result.x = left.x - targetWidth * (1 - targetTrans.pivot.x);
                }
                else
                {
                    result.x = right.x + targetWidth * targetTrans.pivot.x;
                }
            }
            return result;
        }
    }
}
