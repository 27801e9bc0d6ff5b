/*
 * An element found by anchor: its anchor and the objects it covers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.ChapterElement
{
    public interface IElement
    {
        List<GameObject> GetElementObj();
        string GetAnchor();
    }
}
