/*
 * Wraps Unity's Time values behind a switch. When IsUseTimeOfUnscale is false, the four GetCurType
 * methods return scaled time; when it is true, they return the unscaled counterparts. Frame
 * counts, real time and the time scale pass straight through.
 */
using Autofac;
using UnityEngine;

namespace SRInputEventSystemLib
{
    [Register(Singleton = true)]
    public class SRTimeManager : ISRTimeManager
    {
        private bool _isUseTimeOfUnscale;
        public bool IsUseTimeOfUnscale
        {
            get
            {
                return _isUseTimeOfUnscale;
            }
            set
            {
                _isUseTimeOfUnscale = value;
            }
        }

        public float GetCurTypeDeletaTime()
        {
            // With timeScale 0.5 and a 20 ms frame, deltaTime is 0.01 s while unscaledDeltaTime
            // stays at 0.02 s.
            if (!_isUseTimeOfUnscale)
            {
                return UnityEngine.Time.deltaTime;
            }
            return UnityEngine.Time.unscaledDeltaTime;
        }
        public float GetCurTypeFixedTime()
        {
            if (!_isUseTimeOfUnscale)
            {
                return UnityEngine.Time.fixedTime;
            }
            return UnityEngine.Time.fixedUnscaledTime;
        }
        public float GetCurTypeTime()
        {
            if (!_isUseTimeOfUnscale)
            {
                return UnityEngine.Time.time;
            }
            return UnityEngine.Time.unscaledTime;
        }
        public float GetCurTypeFixedDeletaTime()
        {
            if (!_isUseTimeOfUnscale)
            {
                return UnityEngine.Time.fixedDeltaTime;
            }
            return UnityEngine.Time.fixedUnscaledDeltaTime;
        }
        public int GetFrameCount()
        {
            return Time.frameCount;
        }
        public float GetRealtimeSinceStartup()
        {
            return Time.realtimeSinceStartup;
        }
        public int GetRenderedFrameCount()
        {
            return Time.renderedFrameCount;
        }
        public float GetTimeScale()
        {
            return UnityEngine.Time.timeScale;
        }
        public void SetTimeScale(float scale)
        {
            // Changes Unity's global time scale, which affects the scaled values above for every
            // reader and not only for this manager.
            Time.timeScale = scale;
        }
    }
}
