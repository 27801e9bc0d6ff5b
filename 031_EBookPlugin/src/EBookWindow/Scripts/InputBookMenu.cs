using NDPluginsKit.FrameworkAttribute;
using NDPluginsKit.UISystem;

namespace EBookWindow.Scripts
{
    /// <summary>
    /// The reader's menu entry for a typed book id: it opens DlgInputBookWindow, which nothing else
    /// opens, beside the image-folder entry of EBookWindowModule.
    /// </summary>
    public static class InputBookMenu
    {
        [FrameworkMenuItem("电子课本/输入书本ID")]
        private static void OpenInputBookWindow()
        {
            FrameworkUIManager.GetInstance().OpenWnd<DlgInputBookWindow>();
        }
    }
}
