/*
 * Declares what a sketchpad exposes: its root Transform, background, forward-update and raycast
 * switches, render space and camera, and CanvasScaler settings (scale mode, reference resolution,
 * screen-match mode, match weight). It can also destroy itself and map a GameObject to its
 * control.
 */
using Common._3dpControl;
using Common.Sketchpads;
using UIEditor.Control.Editable;
using UIEditor.Sketchapd;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Sketchpads
{
    public interface ISketchpad
    {
        global::UnityEngine.Transform Transform { get; }
        bool WithBackground { get; set; }
        bool EnableForwardUpdate { get; set; }
        bool IsReceiveRaycaster { get; set; }
        RenderSpace RenderSpace { get; set; }
        Camera Camera { get; set; }
        CanvasScaler.ScaleMode CanvasScalerScaleMode { get; set; }
        Vector2 CanvasScalerReferenceResolution { get; set; }
        CanvasScaler.ScreenMatchMode CanvasScreenMatchMode { get; set; }
        float MatchWidthOrHeightValue { get; set; }
        void Destroy();
        IControl Find3DpControl(global::UnityEngine.GameObject target);
    }
}
