/*
 * Contract for a resource entry view showing a name, cover texture, size text and whether it is
 * collected.
 */
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// 前台电子图书管理界面 资源子项展示预制体
    /// </summary>
    public interface IFrontCategoryResItem
    {
        void SetItemName(string strName);

        void HasCollected(bool isCollect);

        void SetConverSprite(Texture2D texture2D);

        void SetBookSize(string bookSize);
    }
}
