using Common._3dpControl;
using Tomato.Events;

namespace UICommon.Editor
{
    /// <summary>
    /// Published when the designer returns to edit mode and a control that run mode had hidden shows again, with
    /// that control.
    /// </summary>
    public class ActiveControlEditableOnEnterEditEvent : PubSubEvent<IControl>
    {
    }
}
