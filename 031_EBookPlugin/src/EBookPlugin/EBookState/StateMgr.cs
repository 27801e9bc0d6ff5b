using UnityEngine;

namespace EBookPlugin.EBookState
{
    /// <summary>
    /// The reader's state machine: one state at a time (LoadingState, LobbyState, ReadState);
    /// entering a state exits the current one first.
    /// </summary>
    public class StateMgr
    {
        private static StateMgr _instance;
        public static StateMgr Instance
        {
            get { return _instance ?? (_instance = new StateMgr()); }
        }

        public IState CurrentState { get; private set; }

        /// <summary>Starts with no state.</summary>
        public void Init()
        {
            CurrentState = null;
        }

        public bool EnterState<T>() where T : IState, new()
        {
            if (CurrentState != null && !CurrentState.ExitState())
            {
                Debug.LogError("StateMgr: cannot leave " + CurrentState.GetType().Name);
                return false;
            }
            var state = new T();
            CurrentState = state;
            return state.EnterState();
        }
    }
}
