using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Shared static defaults. Changing a field affects every slider created afterwards.
    /// </summary>
    public class SliderDefine
    {
        /// <summary>
        /// 方向
        /// </summary>
        public static Slider.Direction Direction = Slider.Direction.LeftToRight;

        /// <summary>
        /// 是否显示值文本
        /// </summary>
        public static bool ShowText = false;

        /// <summary>
        /// 是否显示气泡弹窗
        /// </summary>
        public static bool ShowPopover = false;

        /// <summary>
        /// 是否显示value输入框
        /// </summary>
        public static bool ShowInputField = false;

        /// <summary>
        /// 是否显示极值
        /// </summary>
        public static ShowEnum ShowEnum = ShowEnum.Hide;

        /// <summary>
        /// 滑条的样式
        /// </summary>
        internal static SliderStyleEnum StyleEnum = SliderStyleEnum.Normal;

        /// <summary>
        /// 极值文本尺寸
        /// </summary>
        public static Vector2 ExtremumTextSize = new Vector2(60, 30);

        /// <summary>
        /// 滑块段数,最少两段，少于2段会转化成线性滑块
        /// </summary>
        public static int NodeSegment = 4;

        /// <summary>
        /// 节点会保留在Value值所在的段节点位置(段修改会影响)，scale代表通过比例调整的方式展示节点
        /// </summary>
        public static NodeTypeEnum NodeTypeEnum = NodeTypeEnum.Circle;

        /// <summary>
        /// Value显示的文本区域大小，大小会影响Value格式化的操作
        /// </summary>
        public static Vector2 InputFiledSize = new Vector2(60, 30);

        /// <summary>
        /// 文本区域尺寸
        /// </summary>
        public static Vector2 TextSize = new Vector2(50, 18);
    }
}
