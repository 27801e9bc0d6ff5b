using System;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Static event hooks; subscribers must unsubscribe since these references outlive scenes.
    /// </summary>
    public static class MinoLixInputListener
    {
        /// <summary>
        /// 3D模型创建成功回调
        /// </summary>
        public static Action OnCreate3DInputModelFinish;

        /// <summary>
        /// 设备关闭
        /// </summary>
        public static Action OnDisactiveDeviceInput;


        /// <summary>
        /// 手柄创建前触发
        /// </summary>
        public static Action<int> OnPreCreateGamePadFinish;



        /// <summary>
        /// 手柄创建后触发
        /// </summary>
        public static Action<int> OnAfterCreateGamePadFinish;


        /// <summary>
        /// 设备初始化完成
        /// </summary>
        public static Action OnDeviceInitFinish;

        /// <summary>
        /// 眼睛可视状态
        /// </summary>
        public static Action<bool> OnHelmetState;

        /// <summary>
        /// Raised after tracker pose is reset.
        /// </summary>
        public static Action OnTrackerReset;
    }
}
