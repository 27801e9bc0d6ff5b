using System;
using UnityEngine.Events;

namespace MeldeLor.UI
{
    /// <summary>
    /// A plain tip, or a tip with an icon and an OK button.
    /// </summary>
    public enum PopoverStyle
    {
        Default = 0,
        Modal = 1,
    }

    /// <summary>
    /// The edge of the popover its arrow sits on.
    /// </summary>
    public enum PositionType
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
    }

    [Serializable]
    public class PopoverStyleChangedEvent : UnityEvent<PopoverStyle>
    {
    }
}
