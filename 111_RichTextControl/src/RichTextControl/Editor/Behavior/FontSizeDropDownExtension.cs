/*
 * Fills the font size dropdown with each CommonDefine.FontSizes value, written in invariant
 * culture, and then selects the default index.
 */
using System.Globalization;
using UnityEngine.UI;

namespace RichTextControl.Editor.Behavior
{
    /// <summary>
    /// 字号下拉菜单
    /// </summary>
    public class FontSizeDropDownExtension : DropdownExtension
    {
        protected override void OnInitialize()
        {
            
        }

        protected override void AddOptions()
        {
            foreach (float fontSize in CommonDefine.FontSizes)
            {
                Dropdown.OptionData op = new Dropdown.OptionData
                {
                    text = fontSize.ToString(CultureInfo.InvariantCulture)
                };
                Dropdown.options.Add(op);
            }

            // This reads options[0], so FontSizes must not be empty. Listeners are cleared before
            // value is set, so the preset choice calls no listener added in code.
            Dropdown.captionText.text = Dropdown.options[0].text;
            Dropdown.onValueChanged.RemoveAllListeners();
            Dropdown.value = CommonDefine.DefaultFontSizeIndex;
        }
    }
}
