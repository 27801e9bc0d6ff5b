using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{ 
    public class VLTreeViewDisplayData
    {
        public Vector2 Size;
        public Vector2 Position;

        /// <summary>
        /// Takes position first, then size.
        /// </summary>
        public VLTreeViewDisplayData(Vector2 pos, Vector2 size)
        {
            Size = size;
            Position = pos;
        }
    }
}
