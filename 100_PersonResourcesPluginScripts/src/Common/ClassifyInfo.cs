/*
 * Holds the display form of one classification, built from BookShopClassify.
 */
namespace PersonResourcesPlugin.Scripts.Common
{
    public class ClassifyInfo
    {
        public string ID;
        public string name;
        public string iconPath;
        public int layout;
    }
}
