/*
 * Single parameterless per-frame callback, OnUpdate. ISRAxisComponentBase extends this interface.
 */
namespace SRInputEventSystemLib
{
    public interface ISREventUpdateHandler
    {
        void OnUpdate();
    }
}
