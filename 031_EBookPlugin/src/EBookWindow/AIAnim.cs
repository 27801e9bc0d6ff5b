using UnityEngine;

namespace EBookWindow
{
    public delegate void OnPlayOnCountFinished();
    public delegate void OnPlayOnTimeFinished();

    /// <summary>
    /// The AI mentor character's animations (idle, enter, speak, exit; their resource ids in
    /// CharacterData): an animation plays a number of loops or for a time, then the callback runs
    /// and the character returns to idle.
    /// </summary>
    public class AIAnim : MonoBehaviour
    {
        /// <summary>The length of one loop of an animation, in seconds.</summary>
        public float LoopLength = 1f;

        private CharacterData _data;
        private float _remaining;
        private System.Action _finished;

        public AnimType Current { get; private set; }

        public void Init(CharacterData data)
        {
            _data = data;
            Current = AnimType.Idle;
        }

        /// <summary>The resource id of an animation in the character's data.</summary>
        public string GetAnimGuid(AnimType animType)
        {
            if (_data == null)
                return null;
            switch (animType)
            {
                case AnimType.Enter: return _data.EnterGuid;
                case AnimType.Speak: return _data.SpeakGuid;
                case AnimType.Exit: return _data.ExitGuid;
                default: return _data.IdleGuid;
            }
        }

        public void PlayAnimOnCount(AnimType animType, int count, OnPlayOnCountFinished callBack)
        {
            Play(animType, Mathf.Max(count, 1) * LoopLength, callBack == null ? (System.Action)null : () => callBack());
        }

        public void PlayAnimOnTime(AnimType animType, float time, OnPlayOnTimeFinished callBack)
        {
            Play(animType, time, callBack == null ? (System.Action)null : () => callBack());
        }

        private void Play(AnimType animType, float time, System.Action finished)
        {
            Current = animType;
            _remaining = time;
            _finished = finished;
        }

        private void Update()
        {
            if (Current == AnimType.Idle)
                return;
            _remaining -= Time.deltaTime;
            if (_remaining > 0)
                return;
            var finished = _finished;
            _finished = null;
            Current = AnimType.Idle;
            if (finished != null)
                finished();
        }
    }
}
