/*
 * Stores only the anchor; GetElementObj returns null because no object list is set.
 */
using UnityEngine;

namespace EBookConvertPlugin.Scripts.ChapterElement
{
    /// <summary>
    /// PDF view数据实现
    /// </summary>
    public class Element_PDF : Element_Base
    {
        public Element_PDF(string strAnchor)
        {
            this.strAnchor = strAnchor;
        }
    }
}
