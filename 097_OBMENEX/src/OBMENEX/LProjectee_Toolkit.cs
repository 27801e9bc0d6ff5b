/*
 * Static helpers callable from anywhere: a lazily created shared projection manager, and two
 * routines that cut a texture of six equal, vertically stacked strips into six separate textures.
 * Both splitters read pixel blocks with GetPixels, so the source must be CPU-readable. They differ
 * only in where the second strip starts and whether clamp wrapping is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace OBMENEX
{
    //类功能：工具类，负责仓库的分发，任何类都可以调用LProjectee_Toolkit
    public class LProjectee_Toolkit
    {
        //---------------------------------------------
        private static ILProjectee projectManager;
        //投影面管理器
        public static ILProjectee ProjectManager{
            get{
                // Created on first access and reused; callers see it only through the ILProjectee
                // interface.
                if (projectManager == null)
                {
                    projectManager = new LProjecteeManager();
                }
                return projectManager;
            }
        }

        //---------------------------------------------
        /// <summary>
        /// UpDown图像分解工具 
        /// 纹理分解工具，上中下分解为六个纹理
        /// tex要求 : 水平为一排，高为六块
        /// </summary>
        /// <param name="tex"></param>
        public static Texture2D[] Box_Split(Texture2D tex)
        {
            Texture2D[] _texs = new Texture2D[6];
            //开始分解
            float cutHeight = tex.height / 6f;
            // Five columns at the right edge are left out of every strip.
            int int_width = tex.width - 5;
            // Start rows use the fractional cutHeight while the strip height is floored. When the
            // height is not a multiple of six, a few rows between or above strips are never read:
            // for 605 rows the starts are 0, 100, 201, 302, 403, 504, each strip 100 rows tall.
            int _height = Mathf.FloorToInt(cutHeight);
            //六块
            int pixelsPosH;
            int pixelsPosW;
            Color[] pixels;
            Texture2D myTexture2D;
            for (int i = 0; i < 6; i++)
            {
                pixelsPosW = 0;
                pixelsPosH = Mathf.FloorToInt(i * cutHeight);
                //参数1 起始点x    参数2 起始点y
                //参数3 宽度      参数4 高度
                pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
                myTexture2D = new Texture2D(int_width, _height);

                // Clamp keeps samples at a strip's edges from wrapping to its opposite side.
                myTexture2D.wrapMode = TextureWrapMode.Clamp;
                //设置像素
                myTexture2D.SetPixels(pixels);
                //渲染
                myTexture2D.Apply();
                //保存纹理
                _texs[i] = myTexture2D;
            }   
            return _texs;
        }

        /// <summary>
        /// 解决图像下面排列的问题
        /// </summary>
        /// <param name="tex"></param>
        /// <returns></returns>
        public static Texture2D[] Box_Split2(Texture2D tex)
        {
            // Same slicing as Box_Split except for the second strip's start row, and the new
            // textures keep the default wrap mode.
            Texture2D[] _texs = new Texture2D[6];
            //开始分解
            float cutHeight = tex.height / 6f;
            int int_width = tex.width - 5;
            int _height = Mathf.FloorToInt(cutHeight);
            //六块
            int pixelsPosH;
            int pixelsPosW;
            Color[] pixels;
            Texture2D myTexture2D;
            //0
            pixelsPosW = 0;
            pixelsPosH = 0;
            pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
            myTexture2D = new Texture2D(int_width, _height);
            myTexture2D.SetPixels(pixels);
            myTexture2D.Apply();
            _texs[0] = myTexture2D;
            //1
            pixelsPosW = 0;
            // Unlike the other five, the second strip starts five rows above its even split point;
            // for a 600-row source it reads rows 105 to 204.
            pixelsPosH = Mathf.FloorToInt(1 * cutHeight) + 5;
            pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
            myTexture2D = new Texture2D(int_width, _height);
            myTexture2D.SetPixels(pixels);
            myTexture2D.Apply();
            _texs[1] = myTexture2D;
            //2
            pixelsPosW = 0;
            pixelsPosH = Mathf.FloorToInt(cutHeight * 2);
            pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
            myTexture2D = new Texture2D(int_width, _height);
            myTexture2D.SetPixels(pixels);
            myTexture2D.Apply();
            _texs[2] = myTexture2D;
            //3
            pixelsPosW = 0;
            pixelsPosH = Mathf.FloorToInt(cutHeight * 3);
            pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
            myTexture2D = new Texture2D(int_width, _height);
            myTexture2D.SetPixels(pixels);
            myTexture2D.Apply();
            _texs[3] = myTexture2D;
            //4
            pixelsPosW = 0;
            pixelsPosH = Mathf.FloorToInt(cutHeight * 4);
            pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
            myTexture2D = new Texture2D(int_width, _height);
            myTexture2D.SetPixels(pixels);
            myTexture2D.Apply();
            _texs[4] = myTexture2D;
            //5
            pixelsPosW = 0;
            pixelsPosH = Mathf.FloorToInt(cutHeight * 5);
            pixels = tex.GetPixels(pixelsPosW, pixelsPosH, int_width, _height);
            myTexture2D = new Texture2D(int_width, _height);
            myTexture2D.SetPixels(pixels);
            myTexture2D.Apply();
            _texs[5] = myTexture2D;

            return _texs;
        }

    }
}
