/*
 * Times named intervals with one Stopwatch per string key, held by a lazily created shared
 * instance. Start creates or reuses the key's stopwatch and restarts it from zero. Stop halts it,
 * and GetTimeSpan reports whole elapsed seconds and then forgets the key, so each Start gives one
 * reading. Stop ignores unknown keys, and GetTimeSpan returns an empty string for them.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace EBookPlugin.Scripts.Statistic
{
    public class EBookTimer
    {
        private static EBookTimer _instance;
        private Dictionary<string, Stopwatch> _stopwatches = new Dictionary<string, Stopwatch>();

        public static EBookTimer Instance()
        {
            if (_instance == null)
            {
                _instance = new EBookTimer();
            }

            return _instance;
        }

        public void Start(string key)
        {

            Stopwatch stopwatch = null;
            
            if (_stopwatches.ContainsKey(key) == false)
            {
                stopwatch = new Stopwatch();
                _stopwatches.Add(key, stopwatch);
            }

            stopwatch = _stopwatches[key];

            // Restart zeroes the elapsed time, so a second Start on the same key discards the
            // earlier interval.
            stopwatch.Restart();
        }


        public void Stop(string key)
        {
            if(_stopwatches.ContainsKey(key)==false)
            {
                return;
            }

            _stopwatches[key].Stop();
        }

        //获取开始统计的时间和结束时间的时间段
        public string GetTimeSpan(string key)
        {
            if (_stopwatches.ContainsKey(key)==false)
            {
                return string.Empty;
            }

            // The cast truncates, so 2.9 seconds gives "2". Calling this before Stop reads the
            // still running time.
            string ret= ((long)_stopwatches[key].Elapsed.TotalSeconds).ToString();
            // Removing the key makes a second call for it return an empty string until Start is
            // called again.
            _stopwatches.Remove(key);
            return ret;
        }


        //获取当前系统时间
        public static string GetCurrentDateTime()
        {
            // Local time, formatted with the current culture.
            return System.DateTime.Now.ToString();
        }
    }
}
