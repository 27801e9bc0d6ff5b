/*
 * Describes a running animation: its duration, a settable progress T, whether it is still running,
 * and a way to abort it. Callbacks receive the object, the value, T and a completion flag.
 */
using UnityEngine;


namespace Battlehub.Utils
{
    public delegate void AnimationCallback<TObj, TValue>(TObj obj, TValue value, float t, bool completed);

    public interface IAnimationInfo
    {
        float Duration
        {
            get;
        }

        float T
        {
            get;
            set;
        }

        bool InProgress
        {
            get;
        }

        void Abort();
    }
}
