using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A look of a SliderExtension, loaded onto it and unloaded when the style changes.
    /// </summary>
    public interface ISliderStyle
    {
        void SetTarget(SliderExtension sliderExtension);
        void LoadStyle();
        void UnloadStyle();
        void OnTranstionStausChanged(TranstionStaus staus);
    }

    /// <summary>
    /// The changes of a SliderExtension a part can follow.
    /// </summary>
    public interface ISliderEvent
    {
        void OnDirectionChanged(Slider.Direction direction);
        void OnMinChanged(float min);
        void OnMaxChanged(float max);
        void OnWholeNumbersChanged(bool isWholeNumbers);
        void OnValueChanged(float value);
    }

    /// <summary>
    /// Maps between style objects and their enums.
    /// </summary>
    public static class SliderStyleHelper
    {
        public static ISliderStyle CreateStyle(SliderStyleEnum styleEnum)
        {
            switch (styleEnum)
            {
                case SliderStyleEnum.Node:
                    return new NodeSliderStyle();
                default:
                    return new NormalSliderStyle();
            }
        }

        public static SliderStyle GetStyleEnum(ISliderStyle style)
        {
            var node = style as NodeSliderStyle;
            if (node == null) return SliderStyle.Normal;
            return node.NodeTypeEnum == NodeTypeEnum.Circle ? SliderStyle.CircleNode : SliderStyle.RectangleNode;
        }
    }

    /// <summary>
    /// The plain track: the node row stays hidden.
    /// </summary>
    public class NormalSliderStyle : ISliderStyle
    {
        private SliderExtension _target;

        public void SetTarget(SliderExtension sliderExtension)
        {
            _target = sliderExtension;
        }

        public void LoadStyle()
        {
            var node = _target.transform.Find("Node");
            if (node != null) node.gameObject.SetActive(false);
        }

        public void UnloadStyle()
        {
        }

        public void OnTranstionStausChanged(TranstionStaus staus)
        {
        }
    }
}
