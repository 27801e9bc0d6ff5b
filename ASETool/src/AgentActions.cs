using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AgentSystem;
using Autofac;

namespace ASETool
{
    /// <summary>
    /// The actions behind an agent's components: one instance of each action service an agent, resolved from
    /// DependencyInjection.Container on first use and shared by the agent's components.
    /// </summary>
    public static class AgentActions
    {
        private static readonly ConditionalWeakTable<Agent, Dictionary<System.Type, object>> actions =
            new ConditionalWeakTable<Agent, Dictionary<System.Type, object>>();

        /// <summary>The agent's action of service T, or null when the component has no agent or T is not registered.</summary>
        public static T GetAction<T>(this AgentComponentBase component) where T : class
        {
            if (component.Owner == null || DependencyInjection.Container == null)
                return null;
            var byType = actions.GetOrCreateValue(component.Owner);
            object action;
            if (!byType.TryGetValue(typeof(T), out action))
            {
                if (!DependencyInjection.Container.TryResolve(out T resolved))
                    return null;
                byType[typeof(T)] = action = resolved;
            }
            return (T)action;
        }
    }
}
