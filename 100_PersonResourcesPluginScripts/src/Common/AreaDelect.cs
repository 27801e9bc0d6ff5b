/*
 * Detects mouse presses that land outside this object's RectTransform and raises
 * OutAreaDetectAction for them. Awake caches the RectTransform and the camera of the object tagged
 * UICamera. Update then polls the mouse every frame. isHasDown is set on a press and cleared when
 * any button is released.
 */
using System;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.Common
{
    /// <summary>
    ///     检测界面外点击
    /// </summary>
    public class AreaDelect : MonoBehaviour
    {
        private bool isHasDown;

        private RectTransform rtContent;

        public Action OutAreaDetectAction;
        private Camera uiCamera;

        private void Awake()
        {
            rtContent = GetComponent<RectTransform>();
            // If no object carries the UICamera tag, uiCamera stays null, which Unity's
            // RectangleContainsScreenPoint treats as a screen-space overlay canvas.
            var go = GameObject.FindGameObjectWithTag("UICamera");
            if (go)
                uiCamera = go.GetComponent<Camera>();
        }

        private void Update()
        {
            OutAreaClickDetect();
        }


        /// <summary>
        ///     界面外点击返回
        /// </summary>
        private void OutAreaClickDetect()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) && !isHasDown)
            {
                isHasDown = true;
                // The action fires on the press itself, not on release, and only when it has
                // subscribers.
                if (!RectTransformUtility.RectangleContainsScreenPoint(rtContent, Input.mousePosition, uiCamera))
                    if (OutAreaDetectAction != null)
                        OutAreaDetectAction();
            }


            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
                isHasDown = false;
        }
    }
}
