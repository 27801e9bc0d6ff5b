using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AgentAttributeInCSharp;
using NLua;

namespace AgentSystem
{
    /// <summary>
    /// A C# component of an agent, called from the agent's Lua script. A concrete subclass is found by the agent
    /// system when it has methods marked [AgentAttriInFunction]; each agent gets one of each, reached from Lua as
    /// self.NAME (the class name without "AgentComponent_", e.g. AgentComponent_GUI as self.GUI), whose functions
    /// are the marked methods only: self.GUI:Show(guid). How a call runs over the link is the method's FuncNetPro.
    /// </summary>
    public abstract class AgentComponentBase
    {
        public Agent Owner { get; internal set; }

        /// <summary>The name the agent's Lua script reaches the component by.</summary>
        public string Name { get; internal set; }

        public bool IsActive { get; private set; } = true;

        /// <summary>What the component's Lua table calls.</summary>
        internal ComponentCaller Caller { get; set; }

        /// <summary>A switched-off component is not updated (a player's component waiting for its reconnection).</summary>
        public virtual void SetActive(bool active)
        {
            IsActive = active;
        }

        public virtual void OnUpdate(double DeltaTime) { }

        public virtual void OnDestroy() { }

        /// <summary>The Lua name of a component type: its class name less "AgentComponent_".</summary>
        public static string LuaName(Type type)
        {
            const string prefix = "AgentComponent_";
            return type.Name.StartsWith(prefix) ? type.Name.Substring(prefix.Length) : type.Name;
        }

        /// <summary>
        /// The methods Lua may call on a component type, by name (overloads together): the public instance methods
        /// marked [AgentAttriInFunction].
        /// </summary>
        public static Dictionary<string, List<MethodInfo>> LuaMethods(Type type)
        {
            var methods = new Dictionary<string, List<MethodInfo>>();
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (AgentAttriInFunction.GetCustom(method) == null)
                    continue;
                List<MethodInfo> overloads;
                if (!methods.TryGetValue(method.Name, out overloads))
                    methods.Add(method.Name, overloads = new List<MethodInfo>());
                overloads.Add(method);
            }
            return methods;
        }
    }
}
