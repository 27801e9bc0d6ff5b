/*
 * Recolors an assigned Text whenever the SelectableColor base reports a color change, and paints
 * it in the normal color as soon as it is assigned through TargetText.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 文本控件的可选择颜色实现
    /// 继承自SelectableColor，为文本UI元素提供颜色状态切换功能
    /// </summary>
    [System.Serializable]
    [DisallowMultipleComponent]
    public class TextSelectableColor : SelectableColor
    {
        [SerializeField]
        private Text _targetText;

        /// <summary>
        /// 获取或设置目标文本组件
        /// </summary>
        public Text TargetText
        {
            get => _targetText;
            set
            {
                _targetText = value;
                if (value != null)
                    value.color = ColorBlock.NormalColor;
            }
        }
        /// <summary>
        /// 脚本初始化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Subscribed after base.Awake; the null check runs on every change, so the target can
            // be swapped or cleared later.
            OnSelectableColorChanged.AddListener((color,staus) =>
            {
                if(TargetText!=null)
                    TargetText.color = color;
            });
        }
    }
}
