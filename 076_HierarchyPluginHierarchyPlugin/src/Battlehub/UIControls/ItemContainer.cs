using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Battlehub.Utils;


namespace Battlehub.UIControls
{
    public delegate void ItemEventHandler(ItemContainer sender, PointerEventData eventData);

    public enum ItemDropAction
    {
        /// <summary>
        /// Rejects the drop. SetLastChild puts the dragged item inside the target.
        /// </summary>
        None, //Not allowed

        /// <summary>
        /// Replace item content (are used for example to swap the inventory's items)
        /// </summary>
        SetLastChild, //Replace item content

        /// <summary>
        /// Set item as previous sibling of a target item
        /// </summary>
        SetPrevSibling,

        /// <summary>
        /// Set item as next sibling of a target item
        /// </summary>
        SetNextSibling,
    }
}
