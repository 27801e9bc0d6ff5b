/*
 * An ILog sink whose LogInfo discards every message it receives.
 */
using UnityEngine;

namespace AudioFactory
{
    internal class CustomLog : ILog
    {
        public void LogInfo(string msg)
        {
        }
    }
}
