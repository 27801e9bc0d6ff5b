namespace ISimulation
{
    /// <summary>The simulation's event filters (012's container, reaction and phenomenon filters derive from it).</summary>
    public interface IEventFilter
    {
    }
}
