using Autofac;
using RalvoRo;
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

    /// <summary>
    /// The lab's run control, registered for the parts that follow the lab's run (147's force engine): a change is
    /// kept in the lab's time-control setting (SettingModelInstance.RunningState, saved with the lab) and told to the
    /// listeners.
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class RunningStateControl : IRunningStateControl
    {
        private UnityAction<int> onChangeRunState, onChangeSpeedRate;

        public void AddListenerOnChangeRunState(UnityAction<int> callback) { onChangeRunState += callback; }
        public void AddListenerOnChangeSpeedRate(UnityAction<int> callback) { onChangeSpeedRate += callback; }

        public void ChangeRunState(LabRunningState state)
        {
            LabModelInstance.Instance.settingModelInstance.RunningState.runningState = (int)state;
            onChangeRunState?.Invoke((int)state);
        }

        public void ChangeSpeedRate(int speedRate)
        {
            LabModelInstance.Instance.settingModelInstance.RunningState.speedRate = speedRate;
            onChangeSpeedRate?.Invoke(speedRate);
        }
    }
}
