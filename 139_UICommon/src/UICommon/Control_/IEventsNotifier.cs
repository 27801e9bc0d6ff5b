/*
 * Splits control lifecycle notifications into two sides. On the public side, listeners subscribe
 * to control-created and tree add/remove events. On the internal INotifyEventPublish side, each of
 * the three methods matches one of those events and carries the affected IControl.
 */
using System;
using Common._3dpControl;

namespace UICommon.Control_
{
    public interface IEventsNotifier
    {
        /// <summary>
        /// 某个控件出现后
        /// </summary>
        event Action<IControl> OnControlCreateEvent;

        /// <summary>
        /// 当子控件被添加到Tree后
        /// </summary>
        event Action<IControl> OnTreeAddChildControlEvent;

        /// <summary>
        /// 当子控件从Tree删除后
        /// </summary>
        event Action<IControl> OnTreeRemoveChildControlEvent;
    }

    /// <summary>
    /// 3dp插件和组合插件内部通知调用接口，不开放给外
    /// </summary>
    interface INotifyEventPublish
    {
        void OnControlCreateEventPub(IControl control);

        void OnTreeAddChildControlEventPub(IControl control);

        void OnTreeRemoveChildControlEventPub(IControl control);
    }
}
