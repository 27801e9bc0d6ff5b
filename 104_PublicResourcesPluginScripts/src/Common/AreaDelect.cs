/*
 * Watches mouse presses every frame and invokes OutAreaDetectAction when a press lands outside
 * this object's RectTransform, measured with the camera tagged UICamera that Awake looks up.
 */
using System;
using UnityEngine;
namespace PublicResourcesPlugin.Scripts.Common
{
    public class AreaDelect : MonoBehaviour
    {
        private bool isHasDown = false;
        private RectTransform rtContent;
        public Action OutAreaDetectAction;
        private Camera uiCamera;

        private void Awake()
        {
            rtContent = this.GetComponent<RectTransform>();
            //获取Ui主相机
            GameObject g = GameObject.FindGameObjectWithTag("UICamera");
            // Without a UICamera-tagged object uiCamera stays null, and
            // RectangleContainsScreenPoint then treats the point as belonging to an overlay
            // canvas.
            if (g)
            {
                uiCamera = g.GetComponent<Camera>();
            }
        }

        private void Update()
        {
            OutAreaClickDetect();
        }

        private void OutAreaClickDetect()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) && isHasDown == false)
            {
                // The flag is set on a press and cleared when any of the three buttons is
                // released.
                isHasDown = true;
                // 判断当前位置是否在区域内
                if (!RectTransformUtility.RectangleContainsScreenPoint(rtContent, Input.mousePosition, uiCamera))
                {
                    if (OutAreaDetectAction != null) OutAreaDetectAction();
                }
            }

            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
            {
                isHasDown = false;
            }
        }
    }
}
