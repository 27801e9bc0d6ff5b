/*
 * Meeting bubble settings, passing type and resource URL to the base.
 */
namespace ChatBubbleCompl
{
    public class MeetingBubbleSetting:ChatBubbleSettingBase
    {
        public MeetingBubbleSetting(BubbleType bubbleType, string resUrl) : base(bubbleType, resUrl)
        {
        }
    }
}
