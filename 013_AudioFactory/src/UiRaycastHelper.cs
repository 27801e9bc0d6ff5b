/*
 * Tells whether the current mouse position hits uiObj or any of its descendants by raycasting all
 * UI under the mouse and walking each hit object's parent chain up to the root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AudioFactory
{
    internal static class UiRaycastHelper
    {
        public static bool IsHitUi(GameObject uiObj)
        {
            // EventSystem.current is dereferenced for the raycast, so an active EventSystem is
            // required.
            var eventData = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition,
                button = PointerEventData.InputButton.Left
            };
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            var hit = false;
            foreach (var result in results)
            {
                var trans = result.gameObject.transform;
                while (trans)
                {
                    if (trans.gameObject == uiObj)
                    {
                        hit = true;
                        // The break only ends this parent walk; the outer loop still visits the
                        // remaining results with hit already true.
                        break;
                    }
                    trans = trans.parent;
                }
            }
            return hit;
        }
    }
}
