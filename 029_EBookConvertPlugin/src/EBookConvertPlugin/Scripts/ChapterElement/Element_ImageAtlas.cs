/*
 * Sets only the anchor; the GameObject list stays null, so GetElementObj returns null.
 */
using UnityEngine;

namespace EBookConvertPlugin.Scripts.ChapterElement
{
    /// <summary>
    /// 图片集 view数据实现
    /// </summary>
    public class Element_ImageAtlas : Element_Base
    {
        public Element_ImageAtlas(string strAnchor)
        {
            this.strAnchor = strAnchor;
        }
    }
}
