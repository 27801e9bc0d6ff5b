/*
 * Touch device part: support flag, touch array and count, indexed lookup, multi-touch toggle,
 * Update.
 */
using System;

namespace SRInputDeviceLib
{
    public interface IMinoLixTouch : IMinoLixPart
    {
        Boolean touchSupported { get; }

        SRTouch[] touches { get; }

        Int32 touchCount { get; }

        bool multiTouchEnabled { get; set; }

        SRTouch GetTouch(int index);


        void Update();

    }

}
