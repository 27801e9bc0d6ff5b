/*
 * Contract for a named section view that creates book entry objects of a given item type and can
 * clear its contents.
 */
using PublicResourcesPlugin.Scripts.Enum;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    public interface IMainTheme
    {
        void SetName(string name);

        /// <summary>
        /// 生成图书快捷键
        /// </summary>
        GameObject SpawnBookItem(BookItemType bookItemType);

        /// <summary>
        /// 清除相关的内容信息
        /// </summary>
        void ClearContent();
    }
}
