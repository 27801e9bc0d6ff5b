namespace ASEInteractive
{
    using Autofac;
    using System;
    using UnityEngine;

    /// <summary>
    /// Click事件回调
    /// </summary>
    /// <param name="path">组件物体路径</param>
    /// <param name="type">事件类型</param>
    /// <param name="worldPos">世界坐标</param>
    /// <param name="v3Offse">世界坐标相对于触发物的偏移值</param>
    /// <param name="strParam">参数</param>
    public delegate void ClickDelegate(string path, string type, Vector3 worldPos, Vector3 v3Offse, string strParam);

    /// <summary>
    /// Move,Drag事件回调
    /// </summary>
    /// <param name="path">组件物体路径</param>
    /// <param name="type">事件类型</param>
    /// <param name="worldPos">世界坐标</param>
    /// <param name="v3offset">世界坐标相对于触发物的偏移值</param>
    /// <param name="isFocus">是否启用碰撞物</param>
    /// <param name="strParam">参数</param>
    public delegate void MoveDelegate(string path, string type, Vector3 worldPos, Vector3 v3offset,	bool isFocus, string strParam);

    /// <summary>
    /// Rotate,RotateBegin,RotateEnd事件回调
    /// </summary>
    /// <param name="path">组件物体路径</param>
    /// <param name="type">事件类型</param>
    /// <param name="worldPos">世界坐标</param>
    /// <param name="v3Offse">世界坐标相对于触发物的偏移值</param>
    /// <param name="process">旋转角度</param>
    /// <param name="isFocus">是否启用碰撞物</param>
    /// <param name="strParam">参数</param>
    public delegate void RotateDelegate(string path, string type, Vector3 worldPos, Vector3 v3Offse, float process, bool isFocus, string strParam);

    /// <summary>
    /// Shake, ShakeBegin,  ShakeEnd事件回调
    /// </summary>
    /// <param name="path">组件物体路径</param>
    /// <param name="type">事件类型</param>
    /// <param name="worldPos">世界坐标</param>
    /// <param name="v3Offse">世界坐标相对于触发物的偏移值</param>
    /// <param name="process">左右幅度</param>
    /// <param name="isFocus">是否启用碰撞物</param>
    /// <param name="strParam">参数</param>
    public delegate void ShakeDelegate(string path, string type, Vector3 worldPos, Vector3 v3Offse, float process, bool isFocus, string strParam);

    /// <summary>
    /// Slider事件回调
    /// </summary>
    /// <param name="path">组件物体路径</param>
    /// <param name="offset">距离点击位置偏移值</param>
    /// <param name="percent">百分比</param>
    /// <param name="sliderStatus">滑动状态</param>
    /// <param name="isFocus">是否启用碰撞物</param>
    /// <param name="strParam">参数</param>
    public delegate void SliderDelegate(string path, Vector3 offset, float percent, string sliderStatus, bool isFocus, string strParam);

    /// <summary>
    /// This is the set of settings and callbacks one interactive object carries from Lua into the
    /// interaction manager. Every callback is a settable property, so a null value means no handler
    /// for that event.
    /// </summary>
    public interface ILuaInteractiveInfo
    {
        /// <summary>
        /// This is the base object that objPath is resolved against.
        /// </summary>
        GameObject root { get; set; }

        /// <summary>
        /// 相对于root的位置
        /// </summary>
        string objPath { get; set; }

        /// <summary>
        /// 额外赋值，用于保存交互体附带的数据，例如click的时候，可以代表相应的功能
        /// </summary>
        string strParam { get; set; }

        /// <summary>
        /// 区分不同的物体时使用，一般情况下可以不用理会
        /// </summary>
        int LayerMark { get; set; }

        /// <summary>
        /// nButton has no summary here; its meaning is left to the consumer of this interface.
        /// </summary>
        int nButton { get; set; }

        /// <summary>
        /// 单击的回调
        /// </summary>
        ClickDelegate OnClick { get; set; }

        /// <summary>
        /// 按下的回调
        /// </summary>
        Action<string, Vector2, Vector3> OnClickDown { get; set; }

        /// <summary>
        /// 按住的回调
        /// </summary>
        Action<string, Vector2, Vector3> OnPress { get; set; }

        /// <summary>
        /// 松开的回调
        /// </summary>
        Action<string, Vector2, Vector3> OnClickUp { get; set; }

        /// <summary>
        /// 拖起的回调
        /// </summary>
        Action<string, Vector2, Vector3> OnDrop { get; set; }

        /// <summary>
        /// 进入回调
        /// </summary>
        Action<bool> OnPointEnter { get; set; }

        /// <summary>
        /// 移动进入，暂时没有找到与OnPointEnter不同的地方
        /// </summary>
        Action<bool> OnMoveEnter { get; set; }

        /// <summary>
        /// 移动退出，暂时没有找到与OnPointExit不同的地方
        /// </summary>
        Action<bool> OnMoveExit { get; set; }

        /// <summary>
        /// 双击的回调
        /// </summary>
        Action<string, Vector2, Vector3> OnDbClick { get; set; }

        /// <summary>
        /// 移动的回调
        /// </summary>
        MoveDelegate OnMove { get; set; }

        /// <summary>
        /// 拖拽的回调
        /// </summary>
        MoveDelegate OnDrag { get; set; }

        /// <summary>
        /// 开始拖动的回调
        /// </summary>
        MoveDelegate OnDragBegin { get; set; }

        /// <summary>
        /// 停止拖动的回调
        /// </summary>
        MoveDelegate OnDragEnd { get; set; }

        /// <summary>
        /// 晃动的回调
        /// </summary>
        ShakeDelegate OnShake { get; set; }

        /// <summary>
        /// 开始晃动的回调
        /// </summary>
        ShakeDelegate OnShakeBegin { get; set; }

        /// <summary>
        /// 停止晃动的回调
        /// </summary>
        ShakeDelegate OnShakeEnd { get; set; }

        /// <summary>
        /// 旋转的的回调
        /// </summary>
        RotateDelegate OnRotate { get; set; }

        /// <summary>
        /// 开始旋转的回调
        /// </summary>
        RotateDelegate OnRotateBegin { get; set; }

        /// <summary>
        /// 停止旋转的回调
        /// </summary>
        RotateDelegate OnRotateEnd { get; set; }

        /// <summary>
        /// 滑竿的回调
        /// </summary>
        SliderDelegate OnSlider { get; set; }

        /// <summary>
        /// 位置发生改变的回调
        /// </summary>
        Action<string, Vector3, Vector3> OnPositionChange { get; set; }

        /// <summary>
        /// 键盘按下
        /// </summary>
        Action<string, string> OnKeyDown { get; set; }

        /// <summary>
        /// 键盘松开
        /// </summary>
        Action<string, string> OnKeyUp { get; set; }

        /// <summary>
        /// 滚轮滚动的回调
        /// </summary>
        Action<string, float> OnScroll { get; set; }

        /// <summary>
        /// 移动位置偏移值小于某个值，抛出一次，然后下一次大于该值后以此类推。
        /// </summary>
        Action<string, Vector2, Vector2> OnMoveOver { get; set; }
    }

    /// <summary>
    /// A new instance is created on every resolve, so each interactive object gets its own
    /// callbacks and strParam.
    /// </summary>
    [RegisterAttribute(Singleton = false)]
    public class LuaInteractiveInfo : ILuaInteractiveInfo
    {
        /// <summary>
        /// The class has members the interface lacks, type and OnPointExit. Callers holding only
        /// ILuaInteractiveInfo cannot set them.
        /// </summary>
        public GameObject root { get; set; }

        /// <summary>
        /// 相对于root的位置
        /// </summary>
        public string objPath { get; set; }

        /// <summary>
        /// 额外赋值，用于保存交互体附带的数据，例如click的时候，可以代表相应的功能
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 额外赋值，用于保存交互体附带的数据，例如click的时候，可以代表相应的功能
        /// </summary>
        public string strParam { get; set; }

        /// <summary>
        /// 区分不同的物体时使用，一般情况下可以不用理会
        /// </summary>
        public int LayerMark { get; set; }

        /// <summary>
        /// 单击的回调
        /// </summary>
        public ClickDelegate OnClick { get; set; }

        /// <summary>
        /// 按下的回调
        /// </summary>
        public Action<string, Vector2, Vector3> OnClickDown { get; set; }

        /// <summary>
        /// 松开的回调
        /// </summary>
        public Action<string, Vector2, Vector3> OnClickUp { get; set; }

        /// <summary>
        /// 滚轮滚动的回调
        /// </summary>
        public Action<string, float> OnScroll { get; set; }

        /// <summary>
        /// 键盘按下
        /// </summary>
        public Action<string, string> OnKeyDown { get; set; }

        /// <summary>
        /// 键盘松开
        /// </summary>
        public Action<string, string> OnKeyUp { get; set; }

        /// <summary>
        /// 进入回调
        /// </summary>
        public Action<bool> OnPointEnter { get; set; }

        /// <summary>
        /// 移动进入，暂时没有找到与OnPointEnter不同的地方
        /// </summary>
        public Action<bool> OnMoveEnter { get; set; }

        /// <summary>
        /// 移动退出，暂时没有找到与OnPointExit不同的地方
        /// </summary>
        public Action<bool> OnMoveExit { get; set; }

        /// <summary>
        /// 双击的回调
        /// </summary>
        public Action<string, Vector2, Vector3> OnDbClick { get; set; }

        /// <summary>
        /// 滑动的回调
        /// </summary>
        public MoveDelegate OnMove { get; set; }

        /// <summary>
        /// 旋转的的回调
        /// </summary>
        public RotateDelegate OnRotate { get; set; }

        /// <summary>
        /// 开始旋转的回调
        /// </summary>
        public RotateDelegate OnRotateBegin { get; set; }

        /// <summary>
        /// 停止旋转的回调
        /// </summary>
        public RotateDelegate OnRotateEnd { get; set; }

        /// <summary>
        /// This backs ILuaInteractiveInfo.nButton; it carries no documented meaning here.
        /// </summary>
        public int nButton { get; set; }

        /// <summary>
        /// OnSlider is implemented explicitly, so it can only be read or set through an
        /// ILuaInteractiveInfo reference, not through a LuaInteractiveInfo variable.
        /// </summary>
        SliderDelegate ILuaInteractiveInfo.OnSlider { get; set; }

        /// <summary>
        /// 位置发生改变的回调
        /// </summary>
        public Action<string, Vector3, Vector3> OnPositionChange { get; set; }

        /// <summary>
        /// 按住的回调
        /// </summary>
        public Action<string, Vector2, Vector3> OnPress { get; set; }

        /// <summary>
        /// 拖起的回调
        /// </summary>
        public Action<string, Vector2, Vector3> OnDrop { get; set; }

        /// <summary>
        /// 退出回调
        /// </summary>
        public Action<bool> OnPointExit { get; set; }

        /// <summary>
        /// 拖拽的回调
        /// </summary>
        public MoveDelegate OnDrag { get; set; }

        /// <summary>
        /// 开始拖动的回调
        /// </summary>
        public MoveDelegate OnDragBegin { get; set; }

        /// <summary>
        /// 停止拖动的回调
        /// </summary>
        public MoveDelegate OnDragEnd { get; set; }

        /// <summary>
        /// 晃动的回调
        /// </summary>
        public ShakeDelegate OnShake { get; set; }

        /// <summary>
        /// 开始晃动的回调
        /// </summary>
        public ShakeDelegate OnShakeBegin { get; set; }

        /// <summary>
        /// 停止晃动的回调
        /// </summary>
        public ShakeDelegate OnShakeEnd { get; set; }

        /// <summary>
        /// 移动位置偏移值小于某个值，抛出一次，然后下一次大于该值后以此类推。
        /// </summary>
        public Action<string, Vector2, Vector2> OnMoveOver { get; set; }
    }
}
