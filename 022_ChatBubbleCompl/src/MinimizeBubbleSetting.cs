/*
 * Layout defaults for MinimizeBubble: font size, the per-row count passed to text formatting, and
 * the minimum size, margins and padding that ShowContent adds around the text.
 */
namespace ChatBubbleCompl
{
    public class MinimizeBubbleSetting : ChatBubbleSettingBase
    {

        public int fontSize = 18;
        public int fontCountPerRow = 10;
        public float minHeight = 150f;
        public float minWidth = 150f;
        public float marginPortrait = 10f;
        public float marginTextTopBottom = 16f;
        public float marginTextLeft = 32f;
        public float bubblePaddingHor = 15f;

        public MinimizeBubbleSetting(BubbleType bubbleType, string resUrl) : base(bubbleType, resUrl)
        {
           
        }

    }
}
