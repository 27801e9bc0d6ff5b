/*
 * Holds checkbox sprite names: three state names for the selectable base, plus names for the
 * background, the check mark and the disabled check mark.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class CheckboxSkinDefine
    {
        public string Highlight { get; set; } = "复选框_底板_highlighted";
        public string Pressed { get; set; } = "复选框_底板_pressed";
        public string Disable { get; set; } = "复选框_底板_disabled_1";

        public string Normal = "复选框_底板_normal";
        public string Selected = "复选框_底板_selected";
        public string SelectedDisable = "复选框_底板_disabled_2";
    }
}
