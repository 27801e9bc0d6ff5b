/*
 * Shared enums and one struct for the media component: editor versus play mode, full-screen versus
 * in-scene playback, how audio starts, and a mouse-event record built from an event kind and a
 * button.
 */
using UnityEngine;

namespace PriviZo.MediaComponent
{
    public enum PPT_MODE
    {
        PLAY_MODE = 0,
        EDIT_MODE = 1
    }

    public enum PLAYING_MODE
    {
        WHOLE_SCREEN = 0,
        IN_GAME = 1
    }

    /// <summary>
    /// 音频开始播放方式
    /// </summary>
    public enum AudioStartType
    {
        click = 0,
        auto = 1
    }

    /// <summary>
    /// One mouse event's data; as a struct it is copied field by field on every assignment, so a
    /// handler that changes its copy leaves the sender's value unchanged.
    /// </summary>
    public struct MouseResonseInfo
    {
        // 事件类型
        public EMouseEvent eventtype;
        // 按键类型
        public EMouseKey mousekey;

        // 事件的目标
        public GameObject objTarget;
        // 事件对目标造成的偏移量
        public Vector2 delta;
        public bool isEventBegin;
        public bool isEventEnd;
        // 世界坐标系
        public Vector3 worldPosition;

        // 按键抬起后会记录这个位置，然后用来清楚拖拽过程中产生的误差
        public Vector2 upPosition;

        // 单双击使用的时间
        public float clickTime;

        //当前鼠标指针的位置
        public Vector2 curPostion;
    }
    


    /// <summary>
    /// 鼠标事件
    /// </summary>
    public enum EMouseEvent
    {
        // 所有事件
        None        = 0,
        // 点击事件
        Click       = 1,
        // 移动事件
        Moving      = 2,
        // 拖动事件
        Draging     = 3,
        // 滚动事件
        Scrolling   = 4,
        // 左键双击
        DoubleClick = 5,

        Down = 6,
        Up = 7,

        Enter = 8,
        Hover = 9,
        Exit = 10
    }

    /// <summary>
    /// 鼠标按键
    /// </summary>
    public enum EMouseKey
    {
        /// <summary>
        /// None takes -1 so that Left, Right and Middle keep 0, 1 and 2, the button indices Unity's
        /// Input.GetMouseButton uses.
        /// </summary>
        None = -1,
        Left = 0,
        Right = 1,
        Middle = 2,
    }
}
