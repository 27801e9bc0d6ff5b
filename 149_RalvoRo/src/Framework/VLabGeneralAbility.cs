using UnityEngine.Events;

namespace VLabGeneralAbility
{
    /// <summary>The lab's run states (the value IRunningStateControl reports as an int).</summary>
    public enum LabRunningState
    {
        Running = 0,
        Paused = 1,
        Stopped = 2,
    }

    /// <summary>
    /// The lab's run control: listeners hear the run state (a LabRunningState as int) and the speed rate (n for n
    /// times, -n for 1/n).
    /// </summary>
    public interface IRunningStateControl
    {
        void AddListenerOnChangeRunState(UnityAction<int> callback);
        void AddListenerOnChangeSpeedRate(UnityAction<int> callback);
    }
}
