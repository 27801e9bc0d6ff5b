/*
 * Control for one dropdown item row built on a Toggle. OnAwake caches the Toggle, wraps it in a
 * ControlSelectable for skinning, and sets the highlight and pressed text colours on
 * TextSelectableColor. These steps run in this order because SetTransition needs the Toggle that
 * RegisterComponent cached. OnStart ensures the background image has a sprite source. The factory
 * assigns the background and label controls.
 */
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
using NAssetsDatabase;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.UI;
using UnityImage;
using UnityText;
namespace DropDownControl
{
    /// <summary>
    /// Registered under the "UnityToggleComponent" key that DropDownFactory.MountToggle resolves.
    /// </summary>
    [Autofac.Register(typeof(IControl), "UnityToggleComponent")]
    public class UnityToggleComponent : Control
    {
        #region Member

        [ShowInInspector]
        public ControlSelectable ControlSelectable;

        public UnityImage.UnityImage BackgroundImageControl; //背景图片控件
        public UnityText.UnityText Label; //文本控件
        private TextSelectableColor _textSelectableColor; //对文本控件指定TextSelectableColor组件
        private Toggle _toggle; //获得该按钮节点挂载的Toggle组件


        #endregion

        #region Method

        #region Implemets
        /** 基于节点挂载完毕后的响应方法 */
        protected override void OnAwake()
        {
            base.OnAwake();
            RegisterComponent(); //依附节点挂载的UI组件的赋值
            SetTransition(); //对背景图片进行过渡形态适配
            SetTextTransitionColor(); //对文本组件进行过渡形态色彩适配
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (BackgroundImageControl != null)
            {
                // Keeps an existing source and creates an empty AssetSprite only when none is set.
                BackgroundImageControl.ImageSource = BackgroundImageControl.ImageSource ?? new AssetSprite();
            }
        }

        private void RegisterComponent()
        {
            _toggle = transform.GetComponent<Toggle>();
        }

        private void SetTransition()
        {
            // Wraps whatever GetComponent returned, including null if the object has no Toggle.
            ControlSelectable = new ControlSelectable(_toggle);
        }

        private void SetTextTransitionColor()
        {
            // The object must carry a TextSelectableColor, or the next line throws
            // NullReferenceException.
            _textSelectableColor = gameObject.GetComponent<TextSelectableColor>();
            // Highlight and pressed both use the same opaque colour, RGBA 34, 154, 255, 255.
            _textSelectableColor.ColorBlock.HightLightColor = new Color32(34, 154, 255, 255);
            _textSelectableColor.ColorBlock.PressColor = new Color32(34, 154, 255, 255);
        }
        #endregion


        #endregion
    }
}
