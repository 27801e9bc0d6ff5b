/*
 * The scene-side button component caches the Button that RequireComponent guarantees on the same
 * GameObject. It creates a UIButton control whose ID is the GameObject's instance ID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class UIButtonComponent : UISelectableComponent
    {
        UnityEngine.UI.Button _buttonCompl;

        protected override void RefreshComponent()
        {
            base.RefreshComponent();
            if (_buttonCompl == null)
            {
                _buttonCompl = gameObject.GetComponent<UnityEngine.UI.Button>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            return new UIButton(gameObject.GetInstanceID());
        }
    }
}
