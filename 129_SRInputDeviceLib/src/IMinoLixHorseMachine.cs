/*
 * Port-bound device part with init, activate, speed, stop and type-keyed info queries.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
    public interface IMinoLixHorseMachine : IMinoLixPart
    {
        int portID { get; }
        string currentMode { get; }
        bool Init();
        bool Active();
        string GetDeviceInfo(int nType);
        bool SetSpeed(int speed);
        bool Stop();
    }
}
