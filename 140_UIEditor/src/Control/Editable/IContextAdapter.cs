/*
 * Declares adapting a control on a sketchpad, editable or not, and refreshing a GameObject's box
 * size.
 */
using Common.Sketchpads;
using UnityEngine;
using Common._3dpControl;

namespace UIEditor.Control.Editable
{
    public interface IContextAdapter
    {
        void Adaptfor(ISketchpad skpad, IControl control,GameObject target, bool editable);
        void UpdateBoxSize(ISketchpad sketchpad, GameObject go, int index);
    }
}
