/*
 * Describes a group of camera actions bound to one camera rig. Actions are added by name and type
 * or as an instance and receive a nullable id, which lookup and one removal overload use; the
 * other removal overload takes the instance.
 */
namespace SRRpgCameraControlLib
{
    public interface ISRCameraControl
    {
        bool enable { get; set; }
        // 当前相机的状态
        SRCameraBehaviourState cameraBehaviourState { get; }
        
        // 这组行为使用的相机
        ISRCameraRig cameraRig { get; }

        // 指定这组行为使用哪个相机
        void SetCameraRig(ISRCameraRig isrCamera);
        // 添加一个行为控件
        T AddCameraAction<T>(string actionName, out int? index) where T : class, ISRCameraAction;

        int? AddCameraAction(ISRCameraAction action);

        bool RemoveCameraAction(int actionID);

        bool RemoveCameraAction(ISRCameraAction action);

        T GetCameraAction<T>(int actionID) where T : class, ISRCameraAction;
        void Destroy();
    }
}
