/*
 * One toggle row of a settings panel. Setup sets the label, stores the on and off callbacks and
 * sets the starting state. The listener that Awake attaches calls the on callback when the toggle
 * turns on and the off callback when it turns off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
    [RequireComponent(typeof(Toggle))]
    public class VLTreeViewSubSettingItem : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggle;

        [SerializeField]
        private Text text;

        VLTreeViewSubSettingParam.OnItemSelected onToggleOn;
        VLTreeViewSubSettingParam.OnItemSelected onToggleOff;

        public Toggle Toggle
        {
            get
            {
                return toggle;
            }

            set
            {
                toggle = value;
            }
        }

        public Text Text
        {
            set
            {
                text = value;
            }
        }

        void Awake()
        {
            // Any serialized toggle is replaced by the Toggle on this GameObject, which
            // RequireComponent guarantees is there.
            toggle = gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        public void Setup(string itemName, VLTreeViewSubSettingParam.OnItemSelected toggleOn, bool isDefaultOn, VLTreeViewSubSettingParam.OnItemSelected toggleOff = null)
        {
            text.text = itemName;
            // The callbacks are stored before isOn is set, so a state change made by Setup fires
            // the new callback. Example: a toggle that is off, set up with isDefaultOn true, calls
            // toggleOn during Setup.
            onToggleOn = toggleOn;
            onToggleOff = toggleOff;
            toggle.isOn = isDefaultOn;
        }

        public void OnToggleValueChanged(bool isOn)
        {
            if (isOn)
            {
                if (onToggleOn != null)
                {
                    onToggleOn();
                }
            }
            else
            {
                // toggleOff defaults to null, so turning a row off does nothing unless a callback
                // was given.
                if (onToggleOff != null)
                {
                    onToggleOff();
                }
            }
        }
    }
}
