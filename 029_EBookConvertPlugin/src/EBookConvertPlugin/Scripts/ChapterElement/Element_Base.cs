/*
 * Holds an anchor string and a list of GameObjects in public fields and returns them unchanged
 * through virtual getters that subclasses may override.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.ChapterElement
{
    public class Element_Base : IElement
    {
        public List<GameObject> listGo;

        public string strAnchor;

        public virtual string GetAnchor()
        {
            return strAnchor;
        }

        public virtual List<GameObject> GetElementObj()
        {
            return listGo;
        }
    }
}
