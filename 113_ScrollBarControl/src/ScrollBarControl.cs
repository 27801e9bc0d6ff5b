using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using MeldeLor.UI;
using System;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// 080's map of this control fills the parts saved through its non-public [JsonProperty] members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("080_JsonMap")]

namespace ScrollBarControl
{
    /// <summary>
    /// 滚动条控件
    /// </summary>
    [Autofac.Register(typeof(IControl), "ScrollBarControl")]
    public class ScrollBarControl : Common._3dpControl.Control, IDynamicControlSetter
    {
        /// <summary>
        /// Every style, direction, size, steps and increment property reads and writes this
        /// component, so those properties can be used only after OnAwake has assigned it.
        /// </summary>
        private ScrollbarExtend _extend; //滚动条
        private Scrollbar _scrollbar;//滚动条
        /// <summary>
        /// Created in OnAwake around _scrollbar and null until then. ScrollBarSkinSuite hands it to
        /// SelectableSkinSuite for the highlight, pressed and disabled skins.
        /// </summary>
        public ControlSelectable ControlSelectable;
        /// <summary>
        /// 滚动条值改变时
        /// </summary>
        [JsonIgnore]
        public ScrollBarValueChangeEvent OnValueChange { get; set; } = new ScrollBarValueChangeEvent();
        /// <summary>
        /// 设置当前滚动条样式
        /// </summary>
        [InspectorLabel("当前样式")]
        public ScrollbarStyleType StyleType
        {
            get { return _extend.StyleType; }
            set { _extend.StyleType = value; CheckStyle(); }
        }
        /// <summary>
        /// These six references are reassigned each time GetBtnRefrence runs, which happens on
        /// awake and before every show or hide.
        /// </summary>
        [JsonProperty]
        internal UnityButton.UnityButton  UpButtonControl { get; set; }
        [JsonProperty]
        internal UnityButton.UnityButton  DownButtonControl { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage HandleImageControl { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage BgImageControl { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage LeftImageControl { get; set; }
        [JsonProperty]
        internal UnityImage.UnityImage RightImageControl { get; set; }
        /// <summary>
        /// 检测显示样式
        /// </summary>
        private void CheckStyle()
        {
            // For example, Level reaches HideButtonControl, leaving both arrows inactive and
            // flagged internal. Any value other than Normal and Level leaves the buttons as they
            // are.
            switch (StyleType)
            {
                case ScrollbarStyleType.Normal:
                    ShowButtonControl();
                     break;
                case ScrollbarStyleType.Level:
                    HideButtonControl();
                    break;
            }
        }

        /// <summary>
        /// 获取左右按按钮引用
        /// </summary>
        private void GetBtnRefrence()
        {
            // A plain name in Transform.Find searches direct children only, while "Sliding
            // Area/Handle" below is a path. These names must match the layout that
            // ScrollBarFactory.Mount reads, and a missing child makes the GetComponent calls here
            // throw.
            btnup = transform.Find("up");
            btndown = transform.Find("down");

            UpButtonControl = btnup.GetComponent<UnityButton.UnityButton>();
            DownButtonControl = btndown.GetComponent<UnityButton.UnityButton>();

            // The background image sits on the scrollbar's own GameObject, not on a child.
            BgImageControl = gameObject.GetComponent<UnityImage.UnityImage>();
            
            LeftImageControl = btnup.transform.Find("LeftImage").GetComponent<UnityImage.UnityImage>();

            RightImageControl = btndown.transform.Find("RightImage").GetComponent<UnityImage.UnityImage>();

            HandleImageControl = transform.Find("Sliding Area/Handle").GetComponent<UnityImage.UnityImage>();
        }
        private void HideButtonControl()
        {

            // References are refreshed first, so the up and down children found now are the ones
            // that get toggled.
            GetBtnRefrence();
            btnup?.gameObject.SetActive(true);
            btndown?.gameObject.SetActive(true);
            // The arrows end inactive whatever their state was before.
            btnup?.gameObject.SetActive(false);
            btndown?.gameObject.SetActive(false);
            // Marks each Control under the arrows and under the two arrow images as internal;
            // ShowButtonControl clears the same flags.
            SetInternal(btnup?.gameObject, true);
            SetInternal(btndown?.gameObject, true);
            SetInternal(LeftImageControl.gameObject, true);
            SetInternal(RightImageControl.gameObject, true);
        }

        /// <summary>
        /// Assigned only by GetBtnRefrence; they point to the direct children named "up" and
        /// "down".
        /// </summary>
        private Transform btnup;
        private Transform btndown;
        private void ShowButtonControl()
        {
            GetBtnRefrence();
            // In Normal style the arrows are visible and not internal; they are reactivated here
            // after a Level style has hidden them.
            btnup?.gameObject.SetActive(true);
            btndown?.gameObject.SetActive(true);
            // Clears the internal flag that HideButtonControl set, on the same four objects.
            SetInternal(btnup?.gameObject, false);
            SetInternal(btndown?.gameObject, false);
            SetInternal(LeftImageControl.gameObject, false);
            SetInternal(RightImageControl.gameObject, false);

        }
        /// <summary>
        /// 获取或设置当前控件方向
        /// </summary>
        [InspectorLabel("当前方向")]
        public ScrollbarDirection ScrollbarDirection
        {
             get { return _extend.Direction; }
             set { _extend.Direction = value; }
        }

        /// <summary>
        /// 获取或设置滑块大小
        /// </summary>
        [InspectorLabel("滑块大小")]
        public float SliderSize
        {
            get { return _extend.Size; }
            set { _extend.Size = value; }
        }
        /// <summary>
        /// 获取或设置步进设置
        /// </summary>
        [InspectorLabel("步进设置")]
        public int SliderSteps
        {
            get { return _extend.Steps; }
            set { _extend.Steps = value; }
        }
        /// <summary>
        /// 获取或设置增量设置
        /// </summary>
        [InspectorLabel("增量设置")]
        public float SliderIncrement
        {
            get { return _extend.Increment; }
            set { _extend.Increment = value; }
        }

        protected override void OnAwake()
        {
            // The base initialisation runs before this control's own lookups.
            base.OnAwake();

            _scrollbar = GetComponent<Scrollbar>();
            _extend = GetComponent<ScrollbarExtend>();
            GetBtnRefrence();
            // The lambda reads OnValueChange each time the Scrollbar fires, so an event object
            // assigned later still receives the value. The float is passed on unchanged.
            GetComponent<Scrollbar>().onValueChanged.AddListener((value =>
            {
                OnValueChange?.Invoke(value);
            }));
            // This must follow the assignment of _scrollbar, since it wraps that Scrollbar.
            ControlSelectable = new ControlSelectable(_scrollbar);

        }

        protected override void OnStart()
        {
            base.OnStart();
            StyleType = StyleType;
            CheckStyle();
        }
        /// <summary>
        /// 设置参数Control为内部控件
        /// </summary>
        /// <param name="objControl">控件对象(Control对象)</param>
        /// <param name="iinternal">是否为内部控件</param>
        public void SetInternal(GameObject objControl, bool iinternal)
        {
            // A null object is rejected before any flag changes.
            if (objControl == null)
                throw new ArgumentNullException(nameof(objControl));

            // GetComponentsInChildren also returns components on objControl itself, so the
            // object's own Control gets the flag along with its descendants'.
            var controls = objControl.GetComponentsInChildren<Common._3dpControl.Control>();
            if (controls == null)
                throw new NotSupportedException("设置对象必须是Control!");
            foreach (var list in controls)
            {
                // Only IsInternalControl changes here; active state is left to the caller.
                list.IsInternalControl = iinternal;
            }
        }
    }

    /// <summary>
    /// 滚动条值改变事件
    /// </summary>
    public class ScrollBarValueChangeEvent : UnityEvent<float>
    {
        /// <summary>
        /// Adds no behaviour of its own. Listeners receive the Scrollbar value that
        /// ScrollBarControl forwards from onValueChanged.
        /// </summary>
        public ScrollBarValueChangeEvent()
        {
            
        }
    }
}
