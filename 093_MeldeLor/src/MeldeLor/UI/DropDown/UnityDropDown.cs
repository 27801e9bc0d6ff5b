using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The drop-down a DropdownExtend fills: uGUI's Dropdown (its caption, template list, value and onValueChanged),
    /// the component 028's DropDownControl wraps and skins.
    /// </summary>
    public class UnityDropDown : Dropdown
    {
    }
}
