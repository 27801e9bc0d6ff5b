/*
 * Enumerations for the bubble kinds and the layout and wave options that the bubble settings read.
 * SimpleBubbleShowType is obtained by casting the integer bubbleStyle, so its values must stay 0
 * and 1.
 */
using UnityEngine;

namespace ChatBubbleCompl
{
    public enum BubbleType
    {
        SimpleBubble = 0,
        SeniorExecutiveBubble = 1,
        Bubble99U = 2,
        MinimizeBubble = 3,
        MeetingBubble = 4,
        Rich99uBubble = 5,
    }

    public enum SimpleBubbleShowType
    {
        TopLeft = 0,
        TwoSide = 1
    }

    public enum SeniorContentNodeType
    {
        None = 0,
        TextOnly = 1,
        TextBackground = 2,
    }

    public enum SeniorBubbleWaveType{
        None = 0,
        VolumnWave = 1,
    }
    public enum SeniorBubbleVolumnWaveType{
        Before = 0,
        Processing = 1,
        After = 2,
    }
}
