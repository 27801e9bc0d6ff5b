namespace MeldeLor.UI
{
    /// <summary>
    /// The look of a SliderExtension: a plain track, or a track with round or square nodes.
    /// </summary>
    public enum SliderStyle
    {
        Normal = 0,
        CircleNode = 1,
        RectangleNode = 2,
    }

    /// <summary>
    /// The style object a SliderExtension loads; both node looks share the Node style.
    /// </summary>
    public enum SliderStyleEnum
    {
        Normal = 0,
        Node = 1,
    }

    /// <summary>
    /// The shape of the nodes of a node-style slider.
    /// </summary>
    public enum NodeTypeEnum
    {
        Circle = 0,
        Rectangle = 1,
    }

    /// <summary>
    /// Which value labels a slider shows: none, the minimum and maximum, or every node value.
    /// </summary>
    public enum ShowEnum
    {
        Hide = 0,
        ShowExtremum = 1,
        ShowAll = 2,
    }
}
