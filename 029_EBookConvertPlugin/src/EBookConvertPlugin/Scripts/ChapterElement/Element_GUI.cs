/*
 * Creates an element that stores the given GameObject list and anchor unchanged in the base
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.ChapterElement
{
    /// <summary>
    /// 章节详细信息View数据实现
    /// </summary>
    public class Element_GUI : Element_Base
    {
        public Element_GUI(List<GameObject> listGo, string strAnchor)
        {
            this.listGo = listGo;
            this.strAnchor = strAnchor;
        }
    }
}
