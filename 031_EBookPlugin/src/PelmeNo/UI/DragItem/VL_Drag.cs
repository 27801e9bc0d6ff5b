/*
 * Shared base for draggable UI items. Subclasses implement Unity's begin, drag and end drag
 * handlers. Listeners subscribe to three actions, each given a DragItemData that pairs the item
 * with the current pointer event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PelmeNo.UI.DragItem
{   
    public class DragItemData
    {
        public VL_DragBase Item;
        public PointerEventData Data;

        public DragItemData(VL_DragBase item, PointerEventData data)
        {
            Item = item;
            Data = data;
        }
    }

    public abstract class VL_DragBase : MonoBehaviour, IDragHandler, IEventSystemHandler,
         IBeginDragHandler, IEndDragHandler
    {
        public static string DropEvent_OnDrop = "DropEvent_OnDrop";
        public static string DropEvent_OnDropUp = "DropEvent_OnDropUp";
        public static string DropEvent_OnDropDown = "DropEvent_OnDropDown";
        public static string SceneObject_OnDropDown = "SceneObject_OnDropDown";

        /// <summary>
        /// Subclasses choose when these fire. VL_DragItem raises OnPointDown at drag start and
        /// OnPointUp at drag end, not on raw pointer presses.
        /// </summary>
        public System.Action<DragItemData> OnDragItem;
        public System.Action<DragItemData> OnPointUp;
        public System.Action<DragItemData> OnPointDown;

        public abstract void OnBeginDrag(PointerEventData eventData);
        public abstract void OnDrag(PointerEventData eventData);
        public abstract void OnEndDrag(PointerEventData eventData);
    }
}
