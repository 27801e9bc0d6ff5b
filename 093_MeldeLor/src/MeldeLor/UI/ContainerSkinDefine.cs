namespace MeldeLor.UI
{
    /// <summary>
    /// The sprite of a container's panel (025's skin suite, 105's radio group).
    /// </summary>
    public class ContainerSkinDefine
    {
        public static string AssetName = "容器_面板_normal";
    }
}
