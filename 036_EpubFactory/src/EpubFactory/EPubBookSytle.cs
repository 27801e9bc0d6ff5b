using EpubFactory.Scripts.ElementObject;
using UnityEngine;
using UnityEngine.UI;

namespace EpubFactory
{
    /// <summary>
    /// Page geometry and font shared by reference between a book and all its chapters; width and
    /// height are the size of one page in canvas units.
    /// </summary>
    public class EPubBookSytle
    {
        /// <summary>
        /// 携带的字体
        /// </summary>
        public Font font;

        /// <summary>
        /// 字号
        /// </summary>
        public int fontSize;

        /// <summary>
        /// 段间距
        /// </summary>
        public float paragraphSpacing;

        /// <summary>
        /// 自适应页面宽
        /// </summary>
        public float width = 960f;

        /// <summary>
        /// 自适应页面高
        /// </summary>
        public float height = 1080f;
    }
}
