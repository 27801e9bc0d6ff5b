/*
 * Contract for a search results view that creates book entry objects of a chosen item type and
 * clears them again.
 */
using PublicResourcesPlugin.Scripts.Enum;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    public interface IDetailSearch
    {
        /// <summary>
        /// 生成图书快捷键
        /// </summary>
        GameObject SpawnBookItem(BookItemType bookItemType);

        /// <summary>
        /// 清理实例
        /// </summary>
        void ClearContent();
    }
}
