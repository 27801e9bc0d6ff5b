/*
 * Holds the three separate game-object pools for folder, group and item rows.
 */
namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewItemObjectPool
    {
        public VLGameObjectPool FolderPool { get; set; }
        public VLGameObjectPool GroupPool { get; set; }
        public VLGameObjectPool ItemPool { get; set; }
    }
}
