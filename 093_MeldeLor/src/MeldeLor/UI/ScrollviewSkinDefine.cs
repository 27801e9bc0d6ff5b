/*
 * Background asset name for a scroll view container.
 */
namespace MeldeLor.UI
{
    public class ScrollviewSkinDefine
    {
        public string Background = "容器_面板_normal";
    }
}
