/*
 * Lists the kinds of view; none comes first, so it is the default zero value.
 */
namespace ViewComponent
{
    public enum ViewEnum
    {
        none,
        DivContainer,
        RichPanel,
        ScrollContainer,
        Text,
        LiItem,
        Background,
        Feedback,
        AnimationPanel,
        AnimationItem,
        GestureIcon,
        ClickEffect,
    }

}
