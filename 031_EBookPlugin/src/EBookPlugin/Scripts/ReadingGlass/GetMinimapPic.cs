/*
 * Copies the part of the screen where the book is drawn into a texture shown on the minimap
 * RawImage. The copy happens in OnPostRender, only in READINGBOOK mode and only once per page
 * flip. The flag starts true, is cleared after each capture and is set again by BookFilp, which
 * also renders the UI camera at once.
 */
using UnityEngine;
using UnityEngine.UI;
using EBookWindow.Scripts;
using EBookPlugin.Scripts.BookController;

namespace EBookPlugin.Scripts.ReadingGlass
{
    class GetMinimapPic : MonoBehaviour
    {
        public RawImage minimap;       //获取试卷截图到渲染图片UI
        public EBookWindow.Scripts.ReadingGlass.ReadingMode Mode;

        private bool isBookFlip = true; //是否试卷翻页
        private float widthRate;
        private float heightRate;
        private Texture2D capturedTexture;

        // Use this for initialization
        void Start()
        {  
            if (string.IsNullOrEmpty(EBookController.GetInstance().Guid))
            {
                return;
            }
        }

        //缩略图同步
        void OnPostRender()
        {
            if (minimap && Mode == EBookWindow.Scripts.ReadingGlass.ReadingMode.READINGBOOK && isBookFlip)
            {
                // The capture region is defined for a 1920x1080 screen and scaled per axis; at
                // 1280x720 both rates are about 0.667 and the texture becomes 1066x566.
                widthRate = Screen.width / 1920.0f;
                heightRate = Screen.height / 1080.0f;
                Texture2D t = new Texture2D((int)(1600 * widthRate), (int)(850 * heightRate), TextureFormat.RGB24, false); //获取的范围约为卷子的大小

                //Capturescreen的特性，0，0为左下角往右上角方向
                t.ReadPixels(new Rect(160 * widthRate, 115 * heightRate, 1600 * widthRate, 850 * heightRate), 0, 0, false);
                t.Apply();

                // The previous capture is destroyed before it is replaced, because textures
                // created at runtime are not freed when the reference is dropped.
                if (capturedTexture)
                {
                    Destroy(capturedTexture);
                }
                capturedTexture = t;
                minimap.texture = t;

                isBookFlip = false;
            }
        }

        void OnDestroy()
        {
            if (capturedTexture)
            {
                Destroy(capturedTexture);
            }
        }

        // 翻页通知
        void BookFilp()
        {
            isBookFlip = true;

            EBookCamera.Instance.Get(EBookWindow.Scripts.CameraType.UI).Render();
        }
    }
}
