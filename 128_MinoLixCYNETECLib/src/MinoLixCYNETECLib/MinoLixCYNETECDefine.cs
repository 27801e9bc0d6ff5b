namespace MinoLixCYNETECLib
{
    /// <summary>
    /// ZTVR设备定义
    /// </summary>
    class MinoLixCYNETECDefine
    {
        #region 字符串定义
        /// <summary>
        /// Kept as a named constant so every lookup of this SDK version name uses the same exact
        /// string instead of a repeated literal.
        /// </summary>
        public const string THREED_VERSION_SDK_NAME = "stereo";

        public const string MinoLixCYNETECInput = "MinoLixCYNETECInput";
        /// <summary>
        /// SR根节点名称
        /// </summary>
        public const string ROOT = "[SRCameraRoot]";               // 场景中Camera的父级节点

        /// <summary>
        /// Matched by exact string, so this must equal the camera object's name in the scene,
        /// including the space and capitals.
        /// </summary>
        public const string CAMERA_NAME = "Main Camera";                // 场景中主相机

        /***********************VR修改位置***********************/
        /// <summary>
        ///  旋转控制器 主相机的父节点
        /// </summary>
        public const string ROTATER = "Rotater";
        /// <summary>
        ///  滑动控制器 旋转控制器的父节点
        /// </summary>
        public const string SLIDER = "Slider";
        /// <summary>
        /// 左控制器名称
        /// </summary>
        public const string LEFT_CTRL = "LeftController";
        /// <summary>
        /// 右控制器名称
        /// </summary>
        public const string RIGHT_CTRL = "RightController";
        /// <summary>
        /// 控制器
        /// </summary>
        public const string NOLO_CTRLLER = "NOLO_Controller";
        /// <summary>
        /// HMD节点
        /// </summary>
        public const string HMD = "Hmd(camera)";
        /// <summary>
        /// 基站节点
        /// </summary>
        public const string BASESTATION = "Basestation";
        /// <summary>
        /// Distinct from BASESTATION; the two names differ in case and wording, so they cannot
        /// stand in for each other in lookups.
        /// </summary>
        public const string BASE = "base";

        /// <summary>
        /// 边界敏感区域管理
        /// </summary>
        public const string BOUNDDARY_REGION_MANAGER = "BoundaryRegionManager";
        public const string DeFAULT_CYNETEC_ASSETLOADER = "SRDefaultCYNETECAssetLoader";

        /// <summary>
        /// Spelling must match the scene object names exactly; correcting it here alone would break
        /// lookups.
        /// </summary>
        public const string TRAKERED_OBJECT_LEFTPAD = "Nolo_LeftPad_TrakeredObject";
        public const string TRAKERED_OBJECT_RIGHTTPAD = "Nolo_RightPad_TrakeredObject";
        #endregion
    }
}
