using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A row of a context menu (an item or a split line): reports the pointer entering, leaving and clicking it,
    /// and holds its height (its RectTransform's and its LayoutElement's, which the menu's layout reads).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContextItemStrip : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public Action OnItemClickHandler { get; set; }
        public Action OnItemPointerEnter { get; set; }
        public Action OnItemPointerExit { get; set; }

        public float Height => ((RectTransform)transform).sizeDelta.y;

        public void SetHeight(float height)
        {
            var rect = (RectTransform)transform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            var element = GetComponent<LayoutElement>();
            if (element != null) element.preferredHeight = height;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnItemPointerEnter?.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnItemPointerExit?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnItemClickHandler?.Invoke();
        }
    }
}
