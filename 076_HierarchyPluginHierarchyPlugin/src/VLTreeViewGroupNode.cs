/*
 * Wraps one root-level tree node (Data) together with its position among the roots; Index stays -1
 * until the manager assigns it.
 */
namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewGroupNode
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int Index
        {
            get {
                return index;
            }
            set {
                index = value;
            }
        } 

        private int index = -1;

        /// <summary>
        /// 数据
        /// </summary>
        public VLTreeViewNodeBase Data {
            get; set;
        }
    }
}
