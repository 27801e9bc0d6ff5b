/*
 * Tells whether the mouse is over uiObj or any of its descendants. It raycasts all UI under
 * Input.mousePosition through the current EventSystem, then walks up each hit's parent chain
 * looking for uiObj. Without an EventSystem in the scene, EventSystem.current is null and the
 * raycast call throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MeldeLor.UI
{
    public static class UiRaycastHelper
    {
        public static bool IsHitUi(GameObject uiObj)
        {
            //创建射线投射的数据对象  
            var pointerData = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition,
                button = PointerEventData.InputButton.Left
            };
            //声明一个UI射线投射到的对象集合  
            var uiRaycastResultCache = new List<RaycastResult>();
            //进行射线投射  
            EventSystem.current.RaycastAll(pointerData, uiRaycastResultCache);
            //遍历射线投射的结果
            bool isHitUi = false;
            foreach (var result in uiRaycastResultCache)
            {
                // The walk stops at the root, where parent is null. The break ends only this walk,
                // so the remaining hits are still checked.
                for (var t = result.gameObject.transform; t; t = t.parent)
                {
                    if (t.gameObject == uiObj)
                    {
                        isHitUi = true;
                        break;
                    }
                }
            }

            return isHitUi;
        }
    }
}
