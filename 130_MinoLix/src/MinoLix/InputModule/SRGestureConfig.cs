/*
 * Holds gesture settings: an on/off switch, whether selection needs several hands, a drag distance
 * in pixels, a cancel delay and a minimum pinch dot product. The setters keep values in range,
 * clamping some inputs and ignoring others.
 */
using Autofac;
using MinoLix.VLEventSystems;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    [RegisterAttribute(typeof(ISRGrestureConfig), "SRGrestureConfig")]
    public class SRGestureConfig:ISRGrestureConfig
    {
        /// <summary>
        /// 手势开关 关闭后无法获取手势事件
        /// </summary>
        public bool GestureEnable { get; set; } = true;
        private bool multiTouchSelect = false;/**选中是否要多手触发 默认为单手 */
        /// <summary>
        /// Read from EventSystem.current at construction, so an EventSystem must exist when this
        /// object is created.
        /// </summary>
        private int touchDragThreshold = EventSystem.current.pixelDragThreshold;/**拖拽像素*/
        private float _touchCancleTime = 2.0f;/**识别手势后，取消手势的时间 */
        private float _pinchMinDot =  0f;//手势点的夹角最小值 越靠近0，手势点越接近垂直

        public bool MultiTouchSelect
        {
            get { return multiTouchSelect; }
            set
            {
                multiTouchSelect = value;
            }
        }

        public int GestureDragThreshold
        {
            get
            {
                return touchDragThreshold;
            }

            set
            {
                // Negative thresholds are clamped to 0 rather than rejected.
                if (value <= 0)
                {
                    value = 0;
                }
                touchDragThreshold = value;
            }
        }

        public float TouchCancelTime
        {
            get
            {
                return _touchCancleTime;
            }

            set
            {
                // Negative times are ignored and the old value is kept.
                if (value < 0)
                {
                    return;
                }
                _touchCancleTime = value;
            }
        }

        public float PinchMinDot
        {
            get
            {
                return _pinchMinDot;
            }

            set
            {
                // Values outside the dot-product range [-1, 1] are ignored.
                if (value < -1 || value > 1)
                {
                    return;
                }
                _pinchMinDot = value;
            }
        }
    }
}
