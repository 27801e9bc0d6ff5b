/*
 * Exposes the ThumbScrollview on the same GameObject as an editable control. Step and ItemSize
 * forward to it under inspector labels, and ThumbviewFactory fills in the two button controls.
 * OnAwake must run before either property is used.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon.Inspector;
using UnityButton;
using UnityEngine;

namespace BannerControl
{
    [RegisterAttribute(typeof(IControl), "ThumbviewControl")]
    public class ThumbviewControl : Common._3dpControl.Control
    {
        private ThumbScrollview _thumbview;
        public UnityButton.UnityButton Lbtn;
        public UnityButton.UnityButton Rbtn;

        [InspectorLabel("步长")]
        public int Step
        {
            get { return _thumbview.Step; }
            set { _thumbview.Step = value; }
        }

        [InspectorLabel("子项大小")]
        public Vector2 ItemSize
        {
            get { return _thumbview.ItemSize; }
            set { _thumbview.ItemSize = value; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // This returns null when no ThumbScrollview is present, and Step and ItemSize would
            // then throw.
            _thumbview = this.GetComponent<ThumbScrollview>();
        }
    }
}
