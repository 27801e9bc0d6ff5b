/*
 * A switch control component that holds a toggle sub-control, assigned by the factory when it is
 * mounted; on start it hides the toggle's TextSelectableColor inspector property.
 */
using Common._3dpControl;
using UnityToggle;
using Autofac;

namespace SwitchControl
{
    #region RegisterAttribute
    /// <summary>
    /// 开关控件类
    /// </summary>
    [Register(typeof(IControl), "SwitchControl")]
    #endregion
    public class SwitchControl : Common._3dpControl.Control
    {
        /// <summary>
        /// OnStart uses this without a null check, so it must be assigned before start.
        /// </summary>
        public UnityToggle.UnityToggle UnityToggle;

        protected override void OnAwake()
        {
            base.OnAwake();           
        }

        protected override void OnStart()
        {
            base.OnStart();

            HideSubControlInspector();
        }

        /// <summary>
        /// Hide sub-control's inspector property,
        /// so these shouldn't be edited.
        /// </summary>
        private void HideSubControlInspector()
        {
            //Label't TextSelectableColor
            UnityToggle.HideInspectorProperty("TextSelectableColor");
        }
    }
}
