/*
 * Settings for the SeniorExecutiveBubble kind: size limits, a vertical offset, scroll sensitivity
 * and wave-effect values, passed with the bubble type and resource url to the base constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using Common;
using HtmlAgilityPack;
using Resource;

namespace ChatBubbleCompl
{   
    public class SeniorExecutiveBubbleSetting : ChatBubbleSettingBase
    {
        public float maxBubbleHeight = 0;
        public float maxBubbleWidth = 0;
        public float posOffsetY = 0;
        public float scrollSensitivity = 1;

        public string volumnWaveEffect = string.Empty;

        /// <summary>
        /// Stored as one comma-separated string with three entries by default, in the same form as
        /// the next field.
        /// </summary>
        public string volumnWaveResCountArr = "50,50,50";

        public string volumWaveResFPSArr = "25,25,25";

        public SeniorExecutiveBubbleSetting(BubbleType bubbleType, string resUrl):base(bubbleType, resUrl)
        {

        }
    }
}
