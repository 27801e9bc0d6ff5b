/*
 * Contract for a category entry view showing a name and icon texture.
 */
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    public interface IClassifyItem
    {
        void SetName(string name);

        void SetIcon(Texture2D texture2D);
    }
}
