/*
 * Holds one category's id, name, icon path and layout number for display.
 */
namespace PublicResourcesPlugin.Scripts.Common.Mobile
{
    public class ClassifyInfo
    {
        public string ID;
        public string name;
        public string iconPath;
        public int layout;
    }
}
