/*
 * Holds the normal, highlighted, pressed and disabled sprite names that a button skin reads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ButtonSkinDefine
    {
        public string Highlight { get; set; } = "按钮_面板_纯色_highlighted";
        public string Pressed { get; set; } = "按钮_面板_纯色_pressed";
        public string Disable { get; set; } = "按钮_面板_纯色_disabled";
        public string Normal { get; set; } = "按钮_面板_纯色_normal";
    }
}
