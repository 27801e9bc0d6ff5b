/*
 * Plain data for a terrain preset library tree. TerrainRepNode holds one preset's name,
 * semicolon-separated tags and thumbnail entry. TerrainRepNodeInfo pairs such a node with a list
 * of child infos to form the tree.
 */
using System.Collections.Generic;
using VoxelTerrainCore;


namespace VoxTerrainLogic
{
    /// <summary>
    /// 地表预设图库子节点信息.
    /// </summary>
    public class TerrainRepNode
    {
        public string strName = string.Empty; // 地表预设名.
        public string tags = string.Empty; // 地表预设tag(分号分隔多tag).
        public string imgPath = string.Empty; // 缩略图的表项.

        public TerrainRepNode()
        {

        }

        public TerrainRepNode(string strName, string tags, string imgPath)
        {
            this.strName = strName;
            this.tags = tags;
            this.imgPath = imgPath;
        }
    }

    /// <summary>
    /// 地表预设图库单个整体节点.
    /// </summary>
    public class TerrainRepNodeInfo
    {
        /// <summary>
        /// 父节点信息.
        /// </summary> 
        public TerrainRepNode nodeParent;

        /// <summary>
        /// 子节点信息列表.
        /// </summary>
        public List<TerrainRepNodeInfo> nodeChildren = new List<TerrainRepNodeInfo>();

        /// <summary>
        /// Returns the live child list, so additions through it change this node.
        /// </summary>
        public List<TerrainRepNodeInfo> GetChild()
        {
            return nodeChildren;
        }

    }
}
