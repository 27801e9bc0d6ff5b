using NDPluginsKit.UISystem;

namespace EBookWindow
{
    /// <summary>A full-screen mask that keeps the pointer off the book while the character is dragged.</summary>
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAiMask")]
    public class DlgAiMask : FrameworkBaseDlg
    {
    }
}
