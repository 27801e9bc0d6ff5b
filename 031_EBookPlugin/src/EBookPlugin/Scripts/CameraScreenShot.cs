/*
 * Renders one camera into an offscreen texture the size of the screen, finds the region holding
 * non-transparent pixels, and returns that region cut into a left and a right half. Init must be
 * called first. ScreenShotAndSplitTwo switches the camera's GameObject on for the render and then
 * puts back the state it recorded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EBookPlugin.Scripts
{
    public class CameraScreenShot
    {
        private Camera _targetCamera;
        private bool _camLastState;

        public void Init(Camera cam)
        {
            _targetCamera = cam;
        }

        public List<Texture2D> ScreenShotAndSplitTwo()
        {
            if (_targetCamera == null)
            {
                return null;
            }
            // The camera must be active to render, so its prior state is saved here and restored
            // after the capture.
            _camLastState = _targetCamera.gameObject.activeInHierarchy;
            _targetCamera.gameObject.SetActive(true);
            var textures = ScreenShot_ReadPixelsWithCamera(_targetCamera);
            _targetCamera.gameObject.SetActive(_camLastState);
            return textures;
        }

        private List<Texture2D> ScreenShot_ReadPixelsWithCamera(Camera cam)
        {
            var rt = new RenderTexture(Screen.width, Screen.height, 32);
            cam.targetTexture = rt;
            cam.Render();
            // ReadPixels copies from whatever RenderTexture is active, so this must be set before
            // the read.
            RenderTexture.active = rt;
            var screenShot = new Texture2D(Screen.width, Screen.height);
            screenShot.ReadPixels(new Rect(0, 0, screenShot.width, screenShot.height), 0, 0);
            screenShot.Apply();

            // Scans the middle row left to right: xStart is the first column with alpha above 0
            // and xEnd the last. If opaque pixels span columns 100 to 899, xStart is 100 and xEnd
            // is 899. With no such pixel both stay 0.
            int xStart = 0;
            bool xFind = false;
            int xEnd = 0;
            for (int i = 0; i < Screen.width; i++)
            {
                if (!xFind && screenShot.GetPixel(i, Screen.height / 2).a > 0)
                {
                    xFind = true;
                    xStart = i;
                }
                if (screenShot.GetPixel(i, Screen.height / 2).a > 0 && i > xEnd)
                {
                    xEnd = i;
                }
            }
            int yStart = 0;
            bool yFind = false;
            int yEnd = 0;
            // Same search up the column at one third of the width, giving the vertical bounds.
            // Texture rows count from the bottom.
            for (int i = 0; i < Screen.height; i++)
            {
                if (!yFind && screenShot.GetPixel(Screen.width / 3, i).a > 0)
                {
                    yFind = true;
                    yStart = i;
                }
                if (screenShot.GetPixel(Screen.width / 3, i).a > 0 && i > yEnd)
                {
                    yEnd = i;
                }
            }
            // Width is xEnd minus xStart, so for 100 to 899 texW is 799 and the last opaque column
            // is left out.
            int texW = xEnd - xStart;
            int texH = yEnd - yStart;

            // Integer halving: 799 gives halves 399 wide, and the right half starts at 100 + 399 =
            // 499. An odd width drops one column.
            var finalLeftScreen = new Texture2D(texW / 2, texH, TextureFormat.ARGB32, false);
            Color[] pixels = screenShot.GetPixels(xStart, yStart, texW / 2, texH);
            finalLeftScreen.SetPixels(0, 0, texW / 2, texH, pixels);
            finalLeftScreen.Apply();

            var finalRightScreen = new Texture2D(texW / 2, texH, TextureFormat.ARGB32, false);
            Color[] pixelsRight = screenShot.GetPixels(xStart + texW / 2, yStart, texW / 2, texH);
            finalRightScreen.SetPixels(0, 0, texW / 2, texH, pixelsRight);
            finalRightScreen.Apply();

            // The camera and the active target are detached before the temporary textures are
            // destroyed. The two returned textures are new and are not destroyed here.
            cam.targetTexture = null;
            RenderTexture.active = null;
            Object.Destroy(rt);
            Object.Destroy(screenShot);
            return new List<Texture2D> {finalLeftScreen, finalRightScreen};
        }
    }
}
