/*
 * Timing helpers. Init starts a shared clock and enables LogUtil. Each Stop logs, in red, the
 * frame, the event text, when the span began relative to Init, and the span's length.
 */
using System.Diagnostics;
using UnityEngine;

namespace UIEditor
{
    public static class Stopwatcher
    {    
        public static void Init()
        {
            SwHelper.Start();
            LogUtil.active = true;
        }

        public static System.Diagnostics.Stopwatch Start()
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            return sw;
        }

        public static void Stop(System.Diagnostics.Stopwatch sw, string eventInfo)
        {
            sw.Stop();
            // Example: shared clock at 5000 ms and a 200 ms span give Start:4800 Summary:200.
            LogUtil.Info(string.Format("<color=#FF0000>{0} {1} >> Start:{2} Summary:{3}</color>",
                                       Time.frameCount, eventInfo, SwHelper.ElapsedMilliseconds - sw.ElapsedMilliseconds, sw.ElapsedMilliseconds));
        }

        private static readonly System.Diagnostics.Stopwatch SwHelper = new System.Diagnostics.Stopwatch();
    }
}
