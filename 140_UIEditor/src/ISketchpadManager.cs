/*
 * Declares a registry of sketchpads: a list, one active entry set by SetActive and cleared by
 * DeActive, and events for new, activated, deactivated and removed sketchpads. Create builds a
 * named sketchpad of a given width and height with a canvas GameObject and hands it to a callback
 * instead of returning it. Add and Remove change the list, and Find maps a GameObject to a
 * sketchpad.
 */
using Common.Sketchpads;
using System.Collections.Generic;
using UIEditor.Sketchapd;
using UnityEngine;

namespace UIEditor
{
    public interface ISketchpadManager
    {
        event System.Action<Common.Sketchpads.ISketchpad> NewSketchpadEvent;
        event System.Action<Common.Sketchpads.ISketchpad> ActiveSketchpadEvent;
        event System.Action<Common.Sketchpads.ISketchpad> DeactiveSketchpadEvent;
        event System.Action<Common.Sketchpads.ISketchpad> RemoveSketchpadEvent;
        Common.Sketchpads.ISketchpad ActiveSketchpad { get; }
        void SetActive(Common.Sketchpads.ISketchpad sketchpad);
        void DeActive();
        IList<Common.Sketchpads.ISketchpad> Sketchpads { get; }
        /// <summary>
        /// 创建新窗口
        /// </summary>
        /// <param name="name"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="objCanvas"></param>
        /// <param name="handler"></param>
        void Create(string name, int width, int height, GameObject objCanvas, System.Action<Common.Sketchpads.ISketchpad> handler);
        void Add(Common.Sketchpads.ISketchpad sketchpad);
        void InvokeNewSketchpadEvent(Common.Sketchpads.ISketchpad skpad);
        void Remove(Common.Sketchpads.ISketchpad sketchpad);
        Common.Sketchpads.ISketchpad Find(GameObject gameObject);
    }
}
