/*
 * Builds an element from an ePub object list and its anchor, storing both as given; Chapter_Epub
 * creates these on anchor lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.ChapterElement
{
    /// <summary>
    /// ePub 章节View详细信息数据实现
    /// </summary>
    public class Element_EPub : Element_Base
    {
        public Element_EPub(List<GameObject> listGo, string strAnchor)
        {
            this.listGo = listGo;
            this.strAnchor = strAnchor;
        }
    }
}
