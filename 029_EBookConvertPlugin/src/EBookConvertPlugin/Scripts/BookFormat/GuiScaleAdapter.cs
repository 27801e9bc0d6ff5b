/*
 * Keeps a RectTransform's local scale in step with its own rect size. The scale is computed in
 * Start, then again in any frame where the width or height has moved by 1 unit or more since the
 * last computation.
 */
using UnityEngine;

namespace EBookConvertPlugin.Scripts.BookFormat
{
    public class GuiScaleAdapter : MonoBehaviour {

        private RectTransform canvasRect;

        private RectTransform rectDefaultPage;
        private float defaultHeight = 1080;
        private float defaultWight = 1920;

        private float lastWidth;
        private float lastHeight;

        void Start()
        {
            rectDefaultPage = gameObject.GetComponent<RectTransform>();

            SetScale();
        }

        void Update()
        {
            if (System.Math.Abs(lastWidth - rectDefaultPage.rect.width) < 1f && System.Math.Abs(lastHeight - rectDefaultPage.rect.height) < 1f)
            {
                return;
            }

            SetScale();
        }

        private void SetScale()
        {
            float width = rectDefaultPage.rect.width;
            float height = rectDefaultPage.rect.height;

            // Width is scaled against half of defaultWight and height against defaultHeight. For
            // example, a 960 x 540 rect gives scale (960*2/1920, 540/1080, 1) = (1, 0.5, 1).
            Vector3 scale = new Vector3(width * 2 / defaultWight, height / defaultHeight, 1);

            rectDefaultPage.localScale = scale;

            lastWidth = width;
            lastHeight = height;
        }
    } 
}
