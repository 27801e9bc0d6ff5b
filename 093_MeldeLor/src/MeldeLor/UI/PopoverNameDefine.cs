/*
 * Child object names shared by PopoverCreator and the lookups in Popover. ContextString holds the
 * same text as Popover's default content.
 */
namespace MeldeLor.UI
{
    public class PopoverNameDefine
    {
        public const string Root = "Popover";
        public const string Template = "PopoverTip";
        public const string Background = "Background";
        public const string Container = "Container";
        public const string Context = "Context";
        public const string ContextString = "这是tips的内容";
        public const string Arrow = "Arrow";
        public const string Icon = "Icon";
        public const string OkButton = "OkButton";    
    }
}
