using Autofac;
using Common.Events;
using Tomato.Events;

namespace Common
{
    /// <summary>
    /// A control's action (its Lua function Method): Fire publishes ActionTriggerFiredEvent for the script host to
    /// call it; a trigger without a method fires nothing.
    /// </summary>
    public class ActionTrigger : IActionTrigger
    {
        public string Method { get; set; }

        public void Fire()
        {
            if (string.IsNullOrEmpty(Method)) return;
            DependencyInjection.Container.Resolve<IEventAggregator>().GetEvent<ActionTriggerFiredEvent>().Publish(this);
        }
    }
}
