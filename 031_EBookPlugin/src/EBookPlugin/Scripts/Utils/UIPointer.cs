using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EBookPlugin.Scripts.Utils
{
    /// <summary>Tells when the pointer enters and leaves the object (the reader's cursor and AI toggle use it).</summary>
    public class UIPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Action OnPointerEnterAction;
        public Action OnPointerExitAction;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnPointerEnterAction != null)
                OnPointerEnterAction();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnPointerExitAction != null)
                OnPointerExitAction();
        }
    }
}
