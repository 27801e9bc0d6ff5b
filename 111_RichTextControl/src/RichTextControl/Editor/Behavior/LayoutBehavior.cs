/*
 * Connects the character spacing and paragraph line spacing dropdowns to an ApplyParagraph and
 * keeps them in step with the selected text. Awake finds the two dropdowns by child path. When the
 * user picks an option, its text is parsed to a float and passed to ApplyParagraph. OnUpdateUi
 * selects the option that matches the bridge's values in the CommonDefine lists. Listeners are
 * removed while the UI sets a value, so showing a value never sends it back as an edit.
 */
using System;
using RichTextControl.Editor.ApplyInfo;
using UnityEngine;
using UnityEngine.UI;

namespace RichTextControl.Editor.Behavior
{
    public class LayoutBehavior : BaseBehavior
    {
        /// <summary>
        /// These hold the index of the last option the user picked in each dropdown, and they are
        /// set only in the value-changed callbacks.
        /// </summary>
        private int _currentCharSpacingValue = 0;
        private int _currentLineSpacingValue = 0;
        private Dropdown _dropdownCharSpacing; //字偏移 - 下拉框控件
        private Dropdown _dropdownParagraphLineSpacing; //段落行间距 - 下拉框控件


        protected override void ApplyInfoInitialize()
        {
            _applyInfo = new ApplyParagraph();
        }

        protected override void OnAwake()
        {
            ComponentRegister();
        }

        protected override void OnUpdateUi(RichTextInfoBrige richTextInfoBrige)
        {
            // A null bridge throws at once instead of failing inside the update helpers.
            if (richTextInfoBrige == null) throw new ArgumentNullException(nameof(richTextInfoBrige));

            UpdateCharSpacingUi(richTextInfoBrige);
            UpdateLineSpacingUi(richTextInfoBrige);
        }


        #region 组件注册

        private void ComponentRegister()
        {
            //字偏移
            _dropdownCharSpacing = transform.Find("Top/Charspacing/DropdownCharspacing")
                .GetComponent<Dropdown>();
            // The result of Transform.Find is used directly, so each child path must exist. The
            // null check only covers a child that has no Dropdown.
            if (_dropdownCharSpacing != null)
            {
                _dropdownCharSpacing.onValueChanged.AddListener(OnCharspacingValueChanged);
            }

            //段落行间距
            _dropdownParagraphLineSpacing = transform.Find("Top/Rowspacing/DropdownRowspacing")
                .GetComponent<Dropdown>();
            if (_dropdownParagraphLineSpacing != null)
            {
                _dropdownParagraphLineSpacing.onValueChanged.AddListener(OnParagraphRowspacingValueChanged);
            }
        }

        #endregion

        #region 字偏移

        /// <summary>
        /// 字符间距下拉框回调
        /// </summary>
        /// <param name="value"></param>
        private void OnCharspacingValueChanged(int value)
        {
            Single val = 1;
            // When the option text is not a number, TryParse sets val to 0, so the starting 1 is
            // overwritten and 0 is passed on.
            if (Single.TryParse(_dropdownCharSpacing.options[value].text, out val))
            {

            }

            _currentCharSpacingValue = value;
            (_applyInfo as ApplyParagraph).OnCharspacingValueChanged(val);
        }

        /// <summary>
        /// 更新字偏移的UI
        /// </summary>
        private void UpdateCharSpacingUi(RichTextInfoBrige richTextInfoBrige)
        {
            var charSpacings = CommonDefine.CharSpacings;
            var charSpacing = richTextInfoBrige.CharSpacing;

            // Only a value found in CommonDefine.CharSpacings can be selected. For example, if the
            // list held 0, 1 and 2 and the selection had 1, index 1 is chosen. Otherwise the old
            // selection stays and the checkmark is hidden.
            if (charSpacings.Contains(charSpacing))
            {
                // Listeners are dropped while value is set, so the sync does not call
                // OnCharspacingValueChanged and apply the spacing again.
                _dropdownCharSpacing.onValueChanged.RemoveAllListeners();
                _dropdownCharSpacing.value = charSpacings.IndexOf(charSpacing);
                _dropdownCharSpacing.onValueChanged.AddListener(OnCharspacingValueChanged);
                // This changes the checkmark on the first Toggle under the dropdown's template.
                _dropdownCharSpacing.template.GetComponentInChildren<Toggle>().transform.Find("Item Checkmark").gameObject
                    .SetActive(true);
            }
            else
            {
                _dropdownCharSpacing.template.GetComponentInChildren<Toggle>().transform.Find("Item Checkmark").gameObject
                    .SetActive(false);
            }
        }

        #endregion

        #region 段落行间距

        /// <summary>
        /// 段落行间距下拉框回调
        /// </summary>
        /// <param name="value"></param>
        private void OnParagraphRowspacingValueChanged(int value)
        {
            Single val = 1;
            // As with character spacing, text that does not parse leaves val at 0.
            if (Single.TryParse(_dropdownParagraphLineSpacing.options[value].text,out val))
            {

            }

            _currentLineSpacingValue = value;
            (_applyInfo as ApplyParagraph).OnParagraphRowspacingValueChanged(val);
        }

        /// <summary>
        /// 更新段落行间距的UI
        /// </summary>
        private void UpdateLineSpacingUi(RichTextInfoBrige richTextInfoBrige)
        {
            var lineSpacings = CommonDefine.LineSpacings;
            var lineSpacing = richTextInfoBrige.LineSpacing;

            // This uses the same matching as character spacing, against CommonDefine.LineSpacings,
            // with listeners removed and added back around the value change.
            if (lineSpacings.Contains(lineSpacing))
            {
                _dropdownParagraphLineSpacing.onValueChanged.RemoveAllListeners();
                _dropdownParagraphLineSpacing.value = lineSpacings.IndexOf(lineSpacing);
                _dropdownParagraphLineSpacing.onValueChanged.AddListener(OnParagraphRowspacingValueChanged);
                _dropdownParagraphLineSpacing.template.GetComponentInChildren<Toggle>().transform
                    .Find("Item Checkmark").gameObject.SetActive(true);
            }
            else
            {
                _dropdownParagraphLineSpacing.template.GetComponentInChildren<Toggle>().transform
                    .Find("Item Checkmark").gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
