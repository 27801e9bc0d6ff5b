using System;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 交互组件支持使用的设备类型
    /// </summary>
    public enum SupportDevice
    {
        PC,
        VR,
        ALL,
        // No device: the VR manipulates then do nothing.
        None,
    }

    /// <summary>
    /// 放大镜组件支持的平面类型
    /// </summary>
    public enum PlaneType
    {
        PLANEXY,            //水平
        PLANEXZ,            //垂直
        PLANEZY,            //垂直
        /// <summary>
        /// CUSTOM is the only plane not tied to a fixed pair of axes.
        /// </summary>
        CUSTOM              //自定义
    }

    /// <summary>
    /// slider类型的滑块，根据相对坐标轴的正方向
    /// </summary>
    public enum SliderType
    {
        X,
        Y,
        Z,
        // The name the part slider agent starts from: index 0 of the sliders' direction tables ("0：XZ").
        XZ = X
    }

    /// <summary>
    /// None is last, so its value is 3, not 0; a default RotateType reads as XY.
    /// </summary>
    public enum RotateType
    {
        XY,
        XZ,
        YZ,
        None,
        // The names 011 gives the rotation types: about X (the YZ plane), Y (XZ) and Z (XY); Camera turns freely
        // about the camera's axes (no axis limit, as None).
        Rotate_X = YZ,
        Rotate_Y = XZ,
        Rotate_Z = XY,
        Camera = None,
    }

    public enum RotateMode
    {
        Mode1,
        Mode2
    }

    /// <summary>
    /// 交互流程可变换属性
    /// </summary>
    [Flags]
    public enum SRTransformProperty
    {
        Position = 4,
        Rotation = 1,
        Scale,
    }

    /// <summary>
    /// None is value 0, so a default-initialized field reads as no cursor event.
    /// </summary>
    public enum ViewModelCursorType
    {
        None,
        BeginDrag,
        Draging,
        ExitDrag,
        PointerClick,
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp
    }
}
