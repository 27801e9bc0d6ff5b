/*
 * Key set manager. It adds single VLKeyCode values or params arrays of them with a bool result,
 * removes them, and returns the current codes.
 */
namespace SRInputEventSystemLib
{
    using SRInputDeviceLib;

    public interface ISRKeyEventMgr
    {
        bool AddKey(VLKeyCode keyCode);
        bool AddKeys(params VLKeyCode[] keyCodes);
        VLKeyCode[] GetKeyCodes();
        void RemoveKey(VLKeyCode keyCode);
        void RemoveKeys(params VLKeyCode[] keyCodes);
    }
}
