/*
 * Resolves the world editor's edit-object and static-model layer names to Unity layer indices
 * once, when the class is first used; NameToLayer gives -1 for a layer name not defined in the
 * project.
 */
using UnityEngine;

namespace VoxTerrainLogic
{
    /// <summary>
    /// 世界编辑器共用定义
    /// </summary>
    public class SE_PubDef
    {
        public SE_PubDef()
        {

        }

        static readonly string editLayerName = "layer_editobj";
        static readonly string staticLayerName = "layer_static";

        /// <summary>
        ///  编辑模式下对象 层
        /// </summary>
        public static readonly int editLayer = UnityEngine.LayerMask.NameToLayer(editLayerName);
        /// <summary>
        ///  静态模型层
        /// </summary>
        public static readonly int staticLayer = UnityEngine.LayerMask.NameToLayer(staticLayerName);

    }
}
