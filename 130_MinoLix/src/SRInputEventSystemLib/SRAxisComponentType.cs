/*
 * Mouse, touch and VR component kinds take their numbers from SRAxisType, so casting between the
 * two enums keeps the same value; joystick and touch click have no entry here.
 */
namespace SRInputEventSystemLib
{
    public enum SRAxisComponentType
    {

        // 鼠标
        AxisClick = (int)SRAxisType.kAxis_click,//左中右键
        AxisMove = (int)SRAxisType.kAxis_move,//xy方向的移动

        AxisScroll = (int)SRAxisType.kAxis_scroll,//滚轮中键的滚动

        // 多点触控(也得考虑是一根手指，还是两根，这个有影响）
        AxisTouchMove = (int)SRAxisType.kAxixTouch_move,             //（单手指）
        AxisTouchScale = (int)SRAxisType.kAxixTouch_scale,          //双手指缩放(可调节放大倍数)
        AxisTouchRotation = (int)SRAxisType.kAxixTouch_rotation,//双手指旋转（可调节旋转速度）
        AxisTouchCombine = (int)SRAxisType.kAxixTouch_combine,  //双手指（缩放+旋转）
        /// <summary>
        /// With no initializer this takes 15, one past AxisTouchCombine's 14, a value no SRAxisType
        /// member uses.
        /// </summary>
        AxisCustom,//自定义？
        
        // VR
        AxisVRClick = (int)SRAxisType.kAxisVR_click,//左中右键
        AxisVRMove = (int)SRAxisType.kAxisVR_move,  // xyz的移动

    }
}
