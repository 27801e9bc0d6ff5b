/*
 * Axis component whose value is set directly by axis name through SetValue. Its sensitivity
 * defaults to 3.
 */
namespace SRInputEventSystemLib
{
    using MinoLix;
    using UnityEngine;

    public interface ISRAxisCustomComponent : ISRAxisComponentBase
    {
        void SetAxisInfo(string AxisName, float sensitivity = 3f);
        void SetValue(string AxisName, float value);
    }
}
