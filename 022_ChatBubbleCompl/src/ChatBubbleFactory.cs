/*
 * Builds a concrete bubble for a BubbleType and pairs it with a setting object that carries the
 * type and the resource path.
 */
using UnityEngine;
using HtmlAgilityPack;


namespace ChatBubbleCompl
{
    public static class ChatBubbleFactory
    {
        /// <summary>
        /// SeniorExecutiveBubble and Bubble99U share one bubble class, and Rich99uBubble gets the
        /// plain base setting. Any other type returns null, so callers must check the result before
        /// using it.
        /// </summary>
        public static ChatBubbleBase CreateBubble(BubbleType bubbleType, string resUrl)
        {
            ChatBubbleBase chatBubble = null;
            switch (bubbleType)
            {
                case BubbleType.SimpleBubble:
                    SimpleBubbleSetting simpleBubbleSetting = new SimpleBubbleSetting(bubbleType, resUrl);
                    chatBubble = new SimpleChatBubble(simpleBubbleSetting);
                    break;
                case BubbleType.SeniorExecutiveBubble:
                case BubbleType.Bubble99U:
                    SeniorExecutiveBubbleSetting SEBubbleSetting = new SeniorExecutiveBubbleSetting(bubbleType, resUrl);
                    chatBubble = new SeniorExecutiveChatBubble(SEBubbleSetting);
                    break;
                case BubbleType.MinimizeBubble:
                    MinimizeBubbleSetting mBubbleSetting = new MinimizeBubbleSetting(bubbleType, resUrl);
                    chatBubble = new MinimizeBubble(mBubbleSetting);
                    break;
                case BubbleType.MeetingBubble:
                    MeetingBubbleSetting mbBubbleSetting = new MeetingBubbleSetting(bubbleType, resUrl);
                    chatBubble = new MeetingChatBubble(mbBubbleSetting);
                    break;
                case BubbleType.Rich99uBubble:
                    ChatBubbleSettingBase rich99uBubbleStting = new ChatBubbleSettingBase(bubbleType, resUrl);
                    chatBubble = new Rich99uChatBubble(rich99uBubbleStting);
                    break;
                default:
                    break;
            }
            return chatBubble;
        }

    }
}
