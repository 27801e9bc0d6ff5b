using Autofac;
using Common._3dpControl;

namespace SpinControl
{
    /// <summary>
    /// Spin control
    /// </summary>
    [RegisterAttribute(typeof(IControl), "SpinControl")]
    public class SpinControl : Control
    {
        /// <summary>
        /// portal image
        /// </summary>
        public ImageControl.ImageControl Image;
        /// <summary>
        /// portal text
        /// </summary>
        public UnityText.UnityText Text;

        /// <summary>
        /// Set in OnAwake; SpinStyle, ShowSpin and HideSpin all read it, so none of them may run
        /// before the component has awoken.
        /// </summary>
        private MeldeLor.UI.Spin.Spin _spin;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Looks up a Spin on the same game object and does not add one, so the template must
            // already carry it.
            _spin = this.GetComponent<MeldeLor.UI.Spin.Spin>();
        }

        /// <summary>
        /// 播放样式
        /// </summary>
        public MeldeLor.UI.Spin.SpinStyle SpinStyle
        {
            // Style is forwarded to the Spin component and not stored here.
            get { return _spin.Style; }
            set { _spin.Style = value; }
        }
        /// <summary>
        /// 播放
        /// </summary>
        public void ShowSpin()
        {
            _spin.Show();
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void HideSpin()
        {
            _spin.Hide();
        }
    }
}
