/*
 * Holds gesture components in a dictionary keyed by string name, with generic add, removal by
 * name, and a settable Reset flag.
 */
using System.Collections.Generic;

namespace MinoLix.InputModule
{
    public interface ISRGesturesRegisterManager
    {
        bool Reset { get; set; }
        Dictionary<string, ISRFGComponent> Gestures { get; }

        void AddGesture<T>(string gestureName,T component) where T:ISRFGComponent;
        void RemoveGestureByName(string name);
    }
}
