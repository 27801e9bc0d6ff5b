/*
 * Contract for a book entry view showing its name, cover texture, author and description.
 */
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    public interface IBookItem
    {
        void SetBookName(string name);

        void SetBookCover(Texture2D texture2D);

        void SetBookAuthor(string author);

        void SetBookDescription(string des);
    }
}
