/*
 * Tunable values for the simple bubble, filled from JSON by SimpleChatBubble.ParseSetting and read
 * when it formats text, offsets the background and places the bubble.
 */
using UIFramework;
using UnityEngine;
using HtmlAgilityPack;
using Common;
using Resource;


namespace ChatBubbleCompl
{
    /// <summary>
    /// 简单气泡参数配置
    /// </summary>
    public class SimpleBubbleSetting : ChatBubbleSettingBase
    {
       /// <summary>
       /// 文本大小
       /// </summary>
       public int fontSize = 18;

       /// <summary>
       /// 气泡样式
       /// </summary>
       public int bubbleStyle = 1;

       /// <summary>
       /// 一行文本太长带换行个数
       /// </summary>
       public int fontCountPerRow = 10;

       /// <summary>
       /// SimpleChatBubble.SetPosition uses this fraction of half the given width to spread the
       /// left and right points; with size.x 200 and 0.5, each point lies 50 pixels from the head
       /// point.
       /// </summary>
       public float offsetX = 0.5f;

       /// <summary>
       /// Fraction of size.y by which both side points are lowered; a height of 100 with 0.1 lowers
       /// them by 10.
       /// </summary>
       public float offsetY = 0.1f;

       /// <summary>
       /// ApplySetting repositions the background image only when this field and backImgOffset are
       /// both non-empty.
       /// </summary>
       public string backImgRes = string.Empty;

        /// <summary>
        /// 背景图偏移
        /// </summary>
        public string backImgOffset = string.Empty;

       public SimpleBubbleSetting(BubbleType bubbleType, string resUrl):base(bubbleType, resUrl)
       {
       }

    }


}
