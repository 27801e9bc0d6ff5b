/*
 * Playback input module contract. StartSystem's device defaults to SRUnityInput, and modules are
 * added by InputModuleType with a bool result.
 */
namespace SRInputEventSystemLib
{
    using MinoLix.VLEventSystems;

    public interface ISRPlaybackInputModule
    {
        bool AddInputModule(InputModuleType type);
        void ChangeDevice(string device);
        void StartSystem(string device = "SRUnityInput", string resdirPath = "");
        void StopSystem();
    }
}
