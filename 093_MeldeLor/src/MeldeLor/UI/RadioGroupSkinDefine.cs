/*
 * Shared container asset name; being static, a change affects every reader.
 */
namespace MeldeLor.UI
{
    public class RadioGroupSkinDefine
    {
        public static string AssetName = "容器_面板_normal";
    }
}
