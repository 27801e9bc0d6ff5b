/*
 * Lets a resource item view receive a cover texture, download state, download progress and name.
 */
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.Interface
{
    public interface IFrontCategoryResItem
    {
        void SetConverSprite(Texture2D texture2D);

        void SetDownLoadState(bool isDownLoadDone);

        void SetDownLoadProgress(double strPorgress);

        void SetItemName(string strName);
    }
}
