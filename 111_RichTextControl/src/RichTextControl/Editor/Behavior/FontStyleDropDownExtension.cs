/*
 * Fills the font dropdown with the extern font aliases from an IFontManager resolved from the
 * Autofac container. The names are fetched in OnInitialize so that AddOptions can use them.
 */
using System.Collections.Generic;
using Autofac;
using UICommon.Fonts;
using UnityEngine;
using UnityEngine.UI;

namespace RichTextControl.Editor.Behavior
{
    /// <summary>
    /// 字体下拉菜单
    /// </summary>
    public class FontStyleDropDownExtension : DropdownExtension
    {
        private IFontManager _fontManager;
        private List<string> _fontNames;

        protected override void OnInitialize()
        {
            _fontManager = DependencyInjection.Container.Resolve<IFontManager>();
            _fontNames = _fontManager.GetExternFontAliasList();
        }

        protected override void AddOptions()
        {

            foreach (var fontName in _fontNames)
            {
                var op = new Dropdown.OptionData
                {
                    text = fontName
                };
                Dropdown.options.Add(op);
            }

            // The caption is set only when at least one alias exists. Listeners are cleared before
            // index 21 is selected, so no listener added in code fires.
            if (Dropdown.options.Count > 0)
                Dropdown.captionText.text = Dropdown.options[0].text;
            Dropdown.onValueChanged.RemoveAllListeners();
            Dropdown.value = 21;
        }
    }
}
