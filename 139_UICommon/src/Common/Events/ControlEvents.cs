using Common._3dpControl;
using Tomato.Events;

namespace Common.Events
{
    /// <summary>Published by a control whose size changed from its own settings, with the control.</summary>
    public class ControlSizeChangeEvent : PubSubEvent<IControl>
    {
    }

    /// <summary>Published when the designer's control tree selects a control, with the control.</summary>
    public class HierarchyControlTreeSelectChangeEvent : PubSubEvent<IControl>
    {
    }
}

namespace Common.Events
{
    /// <summary>Published when a control's action fires, with its trigger (whose Method the script host calls).</summary>
    public class ActionTriggerFiredEvent : PubSubEvent<IActionTrigger>
    {
    }
}
