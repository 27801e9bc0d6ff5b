/*
 * Tracks a current state and fires enter, update and leave callbacks as it changes, keeping one
 * shared State object per StateEnum value. Switch and Reset look up or create that object, so
 * UpdateState can detect a change by comparing references. UpdateState is meant to be called
 * repeatedly: it fires enter on a change or a pending interrupt, then update, then leave for the
 * previous state. PlayStateQueue steps through queued types in order, moving on when outside code
 * marks the current one done through SetStateDone.
 */
using System.Collections;
using System.Collections.Generic;

namespace StateMachineComponent
{
    public enum StateEnum
    {
        STATE_NONE                      =   -1,
        STATE_SORRY                     =   1,
        STATE_SCALE                     =   2,
        STATE_ONEHAND_INTRO             =   3,
        STATE_SLICE                     =   4,
        STATE_SWITCH_PAGE               =   5,
        STATE_LISTEN                    =   6,
        STATE_OUTDOOR_WELCOME           =   7,
        STATE_DOUBLEHAND_INTRO          =   8,
        STATE_ANSWER                    =   9,
        STATE_GREETING                  =   10,
        STATE_IDLE                      =   11,
        STATE_INDOOR_WELCOME            =   12,
        STATE_OPEN_FILE                 =   13,
        STATE_LIKE                      =   14,
        STATE_READ_POEM                 =   15,
        STATE_CLAP                      =   16,
        STATE_WRITE                     =   17,
        STATE_WAVEHAND                  =   18,
        STATE_ENDORSE                   =   19,
        STATE_HELLO                     =   20,
        STATE_SPEAK                     =   21,
        STATE_SIT_IDLE                  =   22,
        STATE_TAKE_EARTH                =   23,
        STATE_TAKE_DRAGONEHORSE         =   24,
        STATE_TAKE_LOGO                 =   25,
        STATE_TURN_AROUND               =   26,
    }


    public class State
    {
        public StateEnum Type = StateEnum.STATE_NONE;
        /// <summary>
        /// Set only through SetStateDone; because State objects are reused, a state switched to
        /// again keeps its earlier IsDone value.
        /// </summary>
        public bool IsDone = false;
        public State(StateEnum type)
        {
            Type = type;
        }
    }


    public class StateMachine
    {
        /// <summary>
        /// Holds at most one State per type; CreateState adds entries and nothing removes them, not
        /// even Reset.
        /// </summary>
        private List<State> _stateSet = new List<State>();

        public State CurState;
        public State LastState;

        public delegate void EnterStateDelegate(StateEnum state);
        public delegate void LeaveStateDelegate(StateEnum state);
        public delegate void UpdateStateDelegate(StateEnum state);

        public EnterStateDelegate EnterEvent;
        public LeaveStateDelegate LeaveEvent;
        public UpdateStateDelegate UpdateEvent;

        /// <summary>
        /// Set by Switch so that switching to the state that is already current still fires
        /// EnterEvent once; the next UpdateState clears it.
        /// </summary>
        bool _bInterupt = false;
        private Queue<StateEnum> _stateQueue = new Queue<StateEnum>();
        public StateMachine(StateEnum st = StateEnum.STATE_NONE)
        {
            CurState = CreateState(st);
            // LastState is a fresh object outside the registry, so the first UpdateState always
            // sees a change and fires enter for CurState and leave for STATE_NONE.
            LastState = new State(StateEnum.STATE_NONE);
        }

        public void Reset(StateEnum st = StateEnum.STATE_NONE)
        {
            CurState = CreateState(st);
            LastState = new State(StateEnum.STATE_NONE);
        }

        public void Switch(StateEnum state, bool bInterupt = false)
        {
            // Example: Switch(STATE_CLAP, true) while CLAP is current returns the same instance,
            // so only the interrupt flag makes EnterEvent fire again.
            CurState = CreateState(state);
            _bInterupt = bInterupt;
        }


        /// <summary>
        /// Requires a non-empty queue, and every queued type must already exist through Switch or
        /// Reset. Otherwise Dequeue throws or FindState returns null. Waits a frame at a time until
        /// the current state is done, then moves to the next queued state, ending once the queue is empty.
        /// </summary>
        public IEnumerator PlayStateQueue()
        {
            var stateType = _stateQueue.Dequeue();
            CurState = FindState(stateType);
            // Keeps yielding while the current state is unfinished or more are queued; after the
            // last dequeue it ends once that state is done.
            while (!CurState.IsDone || _stateQueue.Count > 0)
            {
                yield return null;
                if (CurState.IsDone && _stateQueue.Count > 0)
                {
                    stateType = _stateQueue.Dequeue();
                    CurState = FindState(stateType);
                }
            }
        }

        public void UpdateState()
        {
            if (CurState == null || LastState == null)
                return;

            // Reference comparison, which is valid because CreateState hands back the same
            // instance for the same type.
            if (CurState != LastState)
            {
                if (EnterEvent != null)
                    EnterEvent(CurState.Type);
                _bInterupt = false;
            }
            else
            {
                if (_bInterupt)
                {
                    if (EnterEvent != null)
                        EnterEvent(CurState.Type);
                    _bInterupt = false;
                }
            }

            if (UpdateEvent != null)
                UpdateEvent(CurState.Type);

            // Leave runs after the new state's update, so a change fires enter(new), update(new),
            // leave(old), and only then is LastState moved forward.
            if (CurState != LastState)
            {
                if (LeaveEvent != null)
                    LeaveEvent(LastState.Type);

                LastState = CurState;
            }
        }

        private bool IsContainState(StateEnum st)
        {
            bool bContain = false;
            if (_stateSet != null)
            {
                var state = _stateSet.Find(x => x.Type == st);
                if (state != null)
                {
                    bContain = true;
                }
            }
            return bContain;
        }

        private State FindState(StateEnum st)
        {
            State state = null;
            if (_stateSet != null)
            {
                state = _stateSet.Find(x => x.Type == st);
            }

            return state;
        }

        private State CreateState(StateEnum st)
        {
            State state = null;
            // Reuses a registered instance; only unknown types get a new State added to the
            // registry.
            if (_stateSet != null && IsContainState(st))
            {
                state = FindState(st);
            }
            else
            {
                state = new State(st);
                _stateSet.Add(state);
            }

            return state;
        }

        public void SetStateDone(StateEnum st, bool isDone)
        {
            // Types that were never created through Switch or Reset are ignored without error.
            State state = FindState(st);
            if (state != null)
            {
                state.IsDone = isDone;
            }
        }

        public void AddState(StateEnum st)
        {
            if(_stateQueue != null)
            {
                // Enqueuing does not register the state, so PlayStateQueue can find it only if
                // Switch or Reset created it earlier.
                _stateQueue.Enqueue(st);
            }
        }
    }
}
