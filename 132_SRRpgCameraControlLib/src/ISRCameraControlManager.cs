/*
 * Creates named camera controls (the name defaults to "Default"), activates, deactivates and
 * removes them, and exposes a current control.
 */
namespace SRRpgCameraControlLib
{
    public interface ISRCameraControlManager
    {
        void Init();
        ISRCameraControl Create(string cameraCtrlName = "Default");
        // 完全移除一个相机，慎用
        bool Remove(ISRCameraControl cameraControl);

        ISRCameraControl curCameraControl { get; }

        bool ActiveCameraControl(ISRCameraControl cameraControl);

        bool DisActiveCameraControl(ISRCameraControl cameraControl);

        void Clear();

        void Destroy();
    }
}
