using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The option lists of a UnityDropDown by mode (DropdownStyle): texts (Normal), sprites (Image) or texts with an
    /// "InputField" child where the user may enter a value of their own (InputField, whose placeholder shows TipsString
    /// while it is empty). RefreshDropdownData hands the current mode's list to the drop-down and shows the input field in
    /// that mode only; a choice made in it is copied into the field. LabelType Tips makes the caption show TipsString
    /// until an option is chosen. TemplateWidth is the open list's width.
    /// </summary>
    [RequireComponent(typeof(UnityDropDown))]
    public class DropdownExtend : MonoBehaviour
    {
        public enum DefaultLabelType
        {
            FirstOption = 0,
            Tips = 1,
        }

        private UnityDropDown _dropdown;
        private bool _chosen;

        public DropDownStyle DropdownStyle { get; set; }

        public List<string> NormalModeOptions { get; set; } = new List<string>();

        public List<Sprite> ImageModeOptions { get; set; } = new List<Sprite>();

        public List<string> InputModeOptions { get; set; } = new List<string>();

        public string TipsString { get; set; } = string.Empty;

        public DefaultLabelType LabelType { get; set; }

        public int TemplateWidth
        {
            get
            {
                var template = Dropdown.template;
                return template == null ? 0 : (int)template.sizeDelta.x;
            }
            set
            {
                var template = Dropdown.template;
                if (template != null) template.sizeDelta = new Vector2(value, template.sizeDelta.y);
            }
        }

        private UnityDropDown Dropdown => _dropdown ?? (_dropdown = GetComponent<UnityDropDown>());

        private InputField InputField
        {
            get
            {
                var child = transform.Find("InputField");
                return child == null ? null : child.GetComponent<InputField>();
            }
        }

        private void Awake()
        {
            Dropdown.onValueChanged.AddListener(OnChosen);
        }

        private void Start()
        {
            RefreshDropdownData();
        }

        /// <summary>Puts the current mode's options into the drop-down (the choice starts at the first).</summary>
        public void RefreshDropdownData()
        {
            var dropdown = Dropdown;
            dropdown.ClearOptions();
            switch (DropdownStyle)
            {
                case DropDownStyle.Image:
                    if (ImageModeOptions != null) dropdown.AddOptions(ImageModeOptions);
                    break;
                case DropDownStyle.InputField:
                    if (InputModeOptions != null) dropdown.AddOptions(InputModeOptions);
                    break;
                default:
                    if (NormalModeOptions != null) dropdown.AddOptions(NormalModeOptions);
                    break;
            }

            var inputField = InputField;
            if (inputField != null)
            {
                inputField.gameObject.SetActive(DropdownStyle == DropDownStyle.InputField);
                var placeholder = inputField.placeholder as Text;
                if (placeholder != null) placeholder.text = TipsString;
            }
            _chosen = false;
            ShowTips();
        }

        /// <summary>Closes the open list (and the blocker uGUI puts behind it).</summary>
        public void HideBlocker()
        {
            var blocker = GameObject.Find("Blocker");
            if (blocker != null) Destroy(blocker);
            Dropdown.Hide();
        }

        private void OnChosen(int index)
        {
            _chosen = true;
            var inputField = InputField;
            if (DropdownStyle == DropDownStyle.InputField && inputField != null && InputModeOptions != null && index < InputModeOptions.Count)
                inputField.text = InputModeOptions[index];
        }

        private void ShowTips()
        {
            if (LabelType == DefaultLabelType.Tips && !_chosen && Dropdown.captionText != null)
                Dropdown.captionText.text = TipsString;
        }
    }
}
