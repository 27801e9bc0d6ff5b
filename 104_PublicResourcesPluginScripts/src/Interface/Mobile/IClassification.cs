using PublicResourcesPlugin.Scripts.Enum;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    /// <summary>
    /// Mobile category section that holds book groups of a given group type.
    /// </summary>
    public interface IClassification
    {
        /// <summary>
        /// 设置分类的名称
        /// </summary>
        void SetName(string name);

        /// <summary>
        /// 生成图书分组
        /// </summary>
        GameObject SpawnBookGroup(BookGroupType bookGroupType);

        /// <summary>
        /// 清除相关的内容信息
        /// </summary>
        void ClearContent();
    }
}
