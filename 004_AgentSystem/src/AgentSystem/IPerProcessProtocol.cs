namespace AgentSystem
{
    /// <summary>
    /// A message of the agent link (ControlProtocol, RPCProtocol, ValueProtocol): its bytes as sent between the
    /// processes; each type reads itself back with its static FromBytes.
    /// </summary>
    public interface IPerProcessProtocol
    {
        byte[] ToBytes();
    }
}
