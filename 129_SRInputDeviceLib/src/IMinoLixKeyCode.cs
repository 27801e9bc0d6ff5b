/*
 * Keyboard-style device part with an Init step. It answers held, pressed and released queries by
 * key name or by VLKeyCode. It also exposes any-key flags, composition text, the gyroscope, mouse
 * presence and the scroll delta.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRInputDeviceLib
{
    public interface IMinoLixKeyCode : IMinoLixPart
    {
        void Init();
        bool anyKeyDown { get; }

        List<VLKeyCode> keyCodes { get; }

        bool anyKey { get; }

        string compositionString { get; }

        Gyroscope gyro { get; }

        bool mousePresent { get; }

        Vector2 mouseScrollDelta { get; }

        bool GetKey(string keyName);
        bool GetKey(VLKeyCode key);

        bool GetKeyDown(string keyName);
        bool GetKeyDown(VLKeyCode key);

        bool GetKeyUp(string keyName);
        bool GetKeyUp(VLKeyCode key);
    }
}
