using System;

namespace AgentAttributeInCSharp
{
    /// <summary>Marks an agent component's property; isreplicate: its value is replicated to the other ends of the link (012's components mark their ids so).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class AgentAttriInProperty : AgentAttribute
    {
        public bool isreplicate;
    }
}
