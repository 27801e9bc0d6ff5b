using System;
using UnityEngine;

namespace MicrophoneCompl
{
    public class VolumnReceiver : MonoBehaviour
    {
        internal AudioClip micRecord;
        internal string curDevice;
        /// <summary>
        /// Seconds between events; zero or less raises the event on every frame while running.
        /// </summary>
        internal float interval = 0;

        private float _timer = 0;
        private bool _running = false;

        internal event Action<float> OnGetVolumnEvent;

        private void Update()
        {
            if (_running)
            {
                bool flag = false;
                if (interval <= 0)
                {
                    flag = true;
                }
                else
                {
                    _timer += Time.deltaTime;
                    if (_timer > interval)
                    {
                        // Subtracting keeps the leftover time instead of dropping it: with
                        // interval 0.1 and timer 0.13, the timer becomes 0.03.
                        _timer -= interval;
                        flag = true;
                    }
                }
                if (flag)
                {
                    if (OnGetVolumnEvent != null)
                    {
                        OnGetVolumnEvent(GetMaxVolume());
                    }
                }
            }
        }

        public void StartReceive()
        {
            _timer = 0;
            _running = true;
        }

        public void StopReceive()
        {
            _timer = 0;
            _running = false;
            // This removes every subscriber, so handlers must be attached again after stopping.
            OnGetVolumnEvent = null;
        }

        private float GetMaxVolume()
        {
            float maxVolume = 0.0f; //允许音量的最大值
            if (micRecord != null)
            {
                float[] volumeData = new float[128];    //128采样
                // Start index of the 128 samples ending at the current recording position; a
                // position of 200 gives 73.
                int offset = Microphone.GetPosition(curDevice) - 128 + 1;
                if (offset < 0)
                {
                    // Below 128 recorded samples the window would start before the clip, so 0 is
                    // reported.
                    return 0;
                }
                micRecord.GetData(volumeData, offset);
                // The largest signed sample is kept, so negative samples never lift the result
                // above 0.
                for (int i = 0; i < 128; ++i)
                {
                    float tempMax = volumeData[i];
                    if (maxVolume < tempMax)
                    {
                        maxVolume = tempMax;
                    }
                }
            }
            return maxVolume;
        }

        public void DestorySelf()
        {
            _timer = 0;
            _running = false;
            micRecord = null;
            OnGetVolumnEvent = null;
        }
    }
}
