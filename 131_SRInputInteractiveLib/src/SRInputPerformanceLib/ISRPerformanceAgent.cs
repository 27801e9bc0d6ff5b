/*
 * Declares a single setter that takes the list of supported platform names.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace SRInputPerformanceLib
{
    public interface ISRPerformanceAgent
    {
        void SetSupportPlatform(List<string> platformList);
    }
}
