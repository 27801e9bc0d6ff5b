/*
 * Single parameterless late-update callback, OnLateUpdate.
 */
namespace SRInputEventSystemLib
{
    public interface ISREventLateUpdateHandler
    {
        void OnLateUpdate();
    }
}
