using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 方向改变事件
    /// </summary>
    public class DirectionChangedEvent : UnityEvent<Slider.Direction>
    {

    }

    /// <summary>
    /// 改变整整数显示
    /// </summary>
    public class WholeNumbersEvent : UnityEvent<bool>
    {

    }

    /// <summary>
    /// 滑块样式修改事件
    /// </summary>
    public class SliderStyleChangedEvent : UnityEvent<SliderStyle>
    {

    }


}
