/*
 * Channel kinds: none (zero, the default), control and agent.
 */
namespace AgentSystem
{
    public enum ChannelType
    {
        CHTYPE_NONE = 0,
        CHTYPE_CONTROL = 1,
        CHTYPE_AGENT = 2,
    }
}
