/*
 * Common bubble configuration: the type and the resource path its UI is loaded from.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ChatBubbleCompl
{
    public class ChatBubbleSettingBase
    {
        public BubbleType bubbleType;
        public string resUrl;

        public ChatBubbleSettingBase(BubbleType bubbleType, string resUrl)
        {
            this.bubbleType = bubbleType;
            this.resUrl = resUrl;
        }
    }
}
