/*
 * Single parameterless fixed-update callback, OnFixedUpdate.
 */
namespace SRInputEventSystemLib
{
    public interface ISREventFixedUpdateHandler
    {
        void OnFixedUpdate();
    }
}
