/*
 * Base for manipulate types, which receive their ISRPerformance agent through SetAgent.
 */
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    public interface ISRBaseManipulate
    {
        void SetAgent(ISRPerformance agent); 
    }
}
