using PublicResourcesPlugin.Scripts.Enum;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    /// <summary>
    /// Mobile group of book entries under one name, with a More button.
    /// </summary>
    public interface IBookGroup
    {
        /// <summary>
        /// 生成图书快捷键
        /// </summary>
        GameObject SpawnBookItem(BookItemType bookItemType);

        /// <summary>
        /// 设置分类名称
        /// </summary>
        void SetGroupName(string name);

        /// <summary>
        /// 清除相关的内容信息
        /// </summary>
        void ClearContent();

        /// <summary>
        /// 设置更多按钮是否显示
        /// </summary>
        void SetMoreBtnActive(bool isActive);
    }
}
