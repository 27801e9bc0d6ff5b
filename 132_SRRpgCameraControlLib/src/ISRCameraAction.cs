namespace SRRpgCameraControlLib
{
	public interface ISRCameraAction
    {
        bool enable { get; set; }
        /// <summary>
        /// 表示这个行为相机的状态
        /// </summary>
        SRCameraBehaviourState behaviourState { get; }
        /// <summary>
        /// SetCamera设置的Id
        /// </summary>
        int? actionID { get; }
        /// <summary>
        /// 每个行为必须设置使用哪个相机
        /// </summary>
        void SetCamera(ISRCameraRig camera);
        /// <summary>
        /// 执行行为
        /// </summary>
        void Process();
    }
}
