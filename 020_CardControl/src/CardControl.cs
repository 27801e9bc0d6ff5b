/*
 * Wraps a card prefab as an editor control that can be selected like a toggle and whose part
 * layout depends on its card style. The factory either builds a fresh template or wraps an
 * existing one. It mounts image controls on the toggle's target and checkmark, attaches
 * CardControl, and then forces the style pass. Changing Style rebuilds the card layout, re-mounts
 * the part controls for that style and applies a new CardSkinSuite. Selection state lives in the
 * Unity Toggle on the same GameObject and is forwarded through OnValueChanged.
 */
using System;
using Autofac;
using Common;
using Common._3dpControl;
using ImageControl;
using MeldeLor.UI.Card;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace CardControl
{
    [RegisterAttribute(typeof(IControlFactory), "CardControl")]
    public class CardControlFactory : IControlFactory
    {
        /// <summary>
        /// Builds a new card template with CardCreator and then wraps it through the same path as
        /// Mount.
        /// </summary>
        public IControl Create()
        {
            var cardTemplate = new CardCreator().Create();
            return Mount(cardTemplate);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            // The toggle's background and checkmark get image controls first, so they exist before
            // the card control itself is added.
            var imageControl = controlTemplate.GetToggleTarget().Mount<ImageControl.ImageControl>();
            var imageControl1 = controlTemplate.GetToggleCheckmark().Mount<ImageControl.ImageControl>();

            var control = controlTemplate.AddComponentAndInitialize<CardControl>();
            control.ToggleTarget = imageControl;
            control.ToggleCheckmark = imageControl1;
            // The Style setter's early return would skip the part mounting when the style is
            // unchanged, so the initial pass is forced here.
            control.ApplyStyleForce();

            return control;
        }
    }

    [RegisterAttribute(typeof(IControl), "CardControl")]
    public class CardControl : Control
    {
        /// <summary>
        /// Looked up in OnAwake from the same GameObject; Style and every border property read and
        /// write through it.
        /// </summary>
        internal Card Card;

        private UnityEngine.UI.Toggle _toggle;

        [UICommon.Inspector.InspectorLabelAttribute("样式")]
        public Card.Style Style
        {
            get { return Card.CardStyle; }
            set
            {
                // Setting the style it already has does nothing, so no rebuild or reskin happens.
                if (Card.CardStyle == value)
                {
                    return;
                }

                // ApplyStyle switches on Card.CardStyle through the Style getter, so it mounts
                // parts for whatever layout CreateStyle has just produced.
                Card.CreateStyle(value);
                ApplyStyle();
                // A fresh skin suite is applied because the set of parts to skin differs per
                // style.
                var cardSkinSuite = new CardSkinSuite();
                cardSkinSuite.ApplyNewSkin(gameObject);
            }
        }

        [UICommon.Inspector.InspectorLabelAttribute("选中")]
        public bool IsSelected
        {
            // Setting isOn on a Unity Toggle raises onValueChanged when the value changes, which
            // then reaches OnValueChanged.
            get { return Toggle.isOn; }
            set { Toggle.isOn = value; }
        }

        [UICommon.Inspector.InspectorLabelAttribute("背景左侧外扩尺寸")]
        public float LeftBorder
        {
            get { return Card.LeftBorder; }
            set { Card.LeftBorder = value; }
        }
        
        [UICommon.Inspector.InspectorLabelAttribute("背景右侧外扩尺寸")]
        public float RightBorder
        {
            get { return Card.RightBorder; }
            set { Card.RightBorder = value; }
        }

        [UICommon.Inspector.InspectorLabelAttribute("背景顶部外扩尺寸")]
        public float TopBorder
        {
            get { return Card.TopBorder; }
            set { Card.TopBorder = value; }
        }
        
        [UICommon.Inspector.InspectorLabelAttribute("背景底部外扩尺寸")]
        public float BotBorder
        {
            get { return Card.BotBorder; }
            set { Card.BotBorder = value; }
        }
        
        public UICommon._3dpControl.ControlTransition.ControlSelectable ControlSelectable { get; set; }
        public ImageControl.ImageControl ToggleTarget { get; set; }
        public ImageControl.ImageControl ToggleCheckmark { get; set; }
        
        public ImageControl.ImageControl Image { get; set; }
        public ImageControl.ImageControl RightImage { get; set; }
        public ButtonControl.ButtonControl RightButton { get; set; }

        public ButtonControl.ButtonControl LeftButton { get; set; }
        public ButtonControl.ButtonControl Title { get; set; }
        public ImageControl.ImageControl RightBg { get; set; }
        public ButtonControl.ButtonControl DownloadButton { get; set; }

        public ImageControl.ImageControl CornerImage { get; set; }

        private Toggle Toggle
        {
            get
            {
                // Resolved lazily and cached, so the first read fetches the component and later
                // reads reuse it.
                if (_toggle == null) _toggle = gameObject.GetComponent<UnityEngine.UI.Toggle>();
                return _toggle;
            }
        }

        #region Lifecycle

        protected override void OnAwake()
        {
            base.OnAwake();
            Card = gameObject.GetComponent<Card>();
            ControlSelectable = new UICommon._3dpControl.ControlTransition.ControlSelectable(Toggle);
            // The lambda reads OnValueChanged when the toggle fires, not when it is registered, so
            // a replaced event is still reached and a null one is skipped.
            Toggle.onValueChanged.AddListener(b => { OnValueChanged?.Invoke(b); });
        }

        #endregion

        public UnityEngine.UI.Toggle.ToggleEvent OnValueChanged { get; set; } = new UnityEngine.UI.Toggle.ToggleEvent();
        
        public void SetToggleGroup(ToggleGroup toggleGroup)
        {
            // Uses the field directly, so it depends on OnAwake having already filled _toggle
            // through the Toggle getter.
            _toggle.group = toggleGroup;
        }

        #region 样式相关

        //可供Inspector调用初始化皮肤，仅在初始化阶段使用
        internal void ApplyStyleForce()
        {
            ApplyStyle();
        }


        private void ApplyStyle()
        {
            // Clearing first means parts that the new style lacks end up null instead of pointing
            // at controls from the previous style.
            Reset();
            switch (Style)
            {
                case Card.Style.Audio:
                    ApplyAudio();
                    break;
                case Card.Style.Resources:
                    ApplyResources();
                    break;
                case Card.Style.BigImage:
                    ApplyBigImage();
                    break;
                // Only the three card styles are handled; any other value throws, both here and in
                // the skin suite.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ApplyAudio()
        {
            // Audio is the fullest layout, mounting image, right image, both side buttons, title,
            // right background, download button and corner.
            Image = gameObject.GetImage().Mount<ImageControl.ImageControl>();
            RightImage = gameObject.GetImage().Mount<ImageControl.ImageControl>();
            LeftButton = gameObject.GetLeftButton().Mount<ButtonControl.ButtonControl>();
            RightButton = gameObject.GetRightButton().Mount<ButtonControl.ButtonControl>();
            Title = gameObject.GetTextBg().Mount<ButtonControl.ButtonControl>();
            RightBg = gameObject.GetRightBg().Mount<ImageControl.ImageControl>();
            DownloadButton = gameObject.GetDownloadButton().Mount<ButtonControl.ButtonControl>();
            CornerImage = gameObject.GetCorner().Mount<ImageControl.ImageControl>();
        }

        /// <summary>
        /// Resources mounts the image, side buttons, title and corner, leaving RightImage, RightBg
        /// and DownloadButton null.
        /// </summary>
        private void ApplyResources()
        {
            Image = gameObject.GetImage().Mount<ImageControl.ImageControl>();
            LeftButton = gameObject.GetLeftButton().Mount<ButtonControl.ButtonControl>();
            RightButton = gameObject.GetRightButton().Mount<ButtonControl.ButtonControl>();
            Title = gameObject.GetTextBg().Mount<ButtonControl.ButtonControl>();
            CornerImage = gameObject.GetCorner().Mount<ImageControl.ImageControl>();
        }

        /// <summary>
        /// BigImage mounts only the image and title; every other part reference stays null after
        /// Reset.
        /// </summary>
        private void ApplyBigImage()
        {
            Image = gameObject.GetImage().Mount<ImageControl.ImageControl>();
            Title = gameObject.GetTextBg().Mount<ButtonControl.ButtonControl>();
        }

        private void Reset()
        {
            Image = null;
            RightImage = null;
            LeftButton = null;
            RightButton = null;
            Title = null;
            RightBg = null;
            DownloadButton = null;
            CornerImage = null;
        }

        #endregion
    }
}
