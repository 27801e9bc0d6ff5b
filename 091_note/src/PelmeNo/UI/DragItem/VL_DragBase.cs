using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PelmeNo.UI.DragItem
{
    /// <summary>
    /// Payload passed to the drag callbacks: the dragged item plus the pointer event that triggered
    /// the callback.
    /// </summary>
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

    /// <summary>
    /// Base for draggable UI items; subclasses must implement all three drag handlers, and the
    /// callbacks below let other code observe press, drag and release.
    /// </summary>
    public abstract class VL_DragBase : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public Action<DragItemData> OnDragItem;
        public Action<DragItemData> OnPointUp;
        public Action<DragItemData> OnPointDown;
        /// <summary>
        /// Event-name strings exposed as shared keys; they are mutable statics, so reassigning one
        /// changes it for every user.
        /// </summary>
        public static string DropEvent_OnDrop = "DropEvent_OnDrop";
        public static string DropEvent_OnDropUp = "DropEvent_OnDropUp";
        public static string DropEvent_OnDropDown = "DropEvent_OnDropDown";
        public static string SceneObject_OnDropDown = "SceneObject_OnDropDown";

        public abstract void OnBeginDrag(PointerEventData eventData);
        public abstract void OnDrag(PointerEventData eventData);
        public abstract void OnEndDrag(PointerEventData eventData);
    }
}
