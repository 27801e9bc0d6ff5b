using EpubFactory;
using UnityEngine;
using EpubFactory.Scripts.LabelSetter;
using EpubFactory.Scripts.LabelSetter.Setters;
using ElementObjectManager;

namespace EBookConvertPlugin.Scripts.Data
{
    /// <summary>
    /// 电子图书页面数据(Camera, Canvas, 章节与页 index)
    /// </summary>
    public class EPubInfo
    {
        /// <summary>
        /// 渲染用 Camera
        /// </summary>
        public Camera targetCamera;
        /// <summary>
        /// 渲染用 Canvas
        /// </summary>
        public Canvas targetCanvas;
        /// <summary>
        /// 当前章节 index
        /// </summary>
        public int chapterIndex;
        /// <summary>
        /// 当前页 index
        /// </summary>
        public int pageIndex;
    }
}
