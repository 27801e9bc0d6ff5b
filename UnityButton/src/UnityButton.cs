using Common._3dpControl;
using Inspector.UI;
using UICommon._3dpControl.ControlTransition;
using UnityEngine.UI;

namespace UnityButton
{
    /// <summary>
    /// A uGUI Button as a designer control: its Image is the UnityImage part on the same object, its "Text" child the
    /// UnityText part (none on a button without one), and the Button's state sprites and colours its ControlSelectable.
    /// The factory sets the parts before the first frame.
    /// </summary>
    public class UnityButton : Control
    {
        [ShowInInspector]
        public ControlSelectable ControlSelectable;

        public UnityImage.UnityImage ImageControl;

        public UnityText.UnityText TextControl;

        protected override void OnAwake()
        {
            base.OnAwake();
            ControlSelectable = new ControlSelectable(GetComponent<Button>());
        }
    }
}
