/*
 * Raises OnDragDown when a drag ends lower on screen than it began; any downward distance counts,
 * and positions come from Input.mousePosition, not the event data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EBookPlugin.Scripts.EBookUI
{
    class MobileSettingCheckArea : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private Vector3 startPos;
        private Vector3 endPos;
        public System.Action OnDragDown;

        public void OnBeginDrag(PointerEventData eventData)
        {
            startPos = Input.mousePosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            endPos = Input.mousePosition;
            // Screen y grows upward, so a positive start minus end means a downward drag.
            if (startPos.y - endPos.y > 0 && OnDragDown != null)
            {
                OnDragDown();
            }
        }
    }
}
