namespace MeldeLor.UI
{
    /// <summary>
    /// Asset names of the switch: the off track under the on track, which the checkmark shows while on.
    /// </summary>
    public static class SwitchSkinDefine
    {
        public const string UnSelected = "开关_面板_unselected";
        public const string Selected = "开关_面板_selected";
    }
}
