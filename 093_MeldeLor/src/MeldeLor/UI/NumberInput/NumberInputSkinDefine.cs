namespace MeldeLor.UI.NumberInput
{
    /// <summary>
    /// Asset names of the number box's parts in their skin pack: the plus ("Add") and minus ("Dec") buttons and
    /// the input, one per state.
    /// </summary>
    public class NumberInputSkinDefine
    {
        public string AddNormal = "数值输入_加_normal";
        public string AddHighlight = "数值输入_加_highlighted";
        public string AddPressed = "数值输入_加_pressed";
        public string AddDisable = "数值输入_加_disabled";
        public string DecNormal = "数值输入_减_normal";
        public string DecHighlight = "数值输入_减_highlighted";
        public string DecPressed = "数值输入_减_pressed";
        public string DecDisable = "数值输入_减_disabled";
        public string InputNormal = "数值输入_输入框_normal";
        public string InputHighlight = "数值输入_输入框_highlighted";
        public string InputPressed = "数值输入_输入框_selected";
        public string InputDisable = "数值输入_输入框_disabled";
    }
}
