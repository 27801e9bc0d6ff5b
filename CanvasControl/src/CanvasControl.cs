using Common._3dpControl;
using Common.Sketchpads;
using UnityEngine;
using UnityEngine.UI;

namespace CanvasControl
{
    /// <summary>
    /// The control on the canvas a sketchpad is placed on (140's Sketchpad reads its settings through it, and its layer
    /// finder treats it as a root): the Canvas, CanvasScaler and GraphicRaycaster of its object, added when missing.
    /// </summary>
    public class CanvasControl : Control
    {
        private Canvas _canvas;
        private CanvasScaler _scaler;
        private GraphicRaycaster _raycaster;

        protected override void OnAwake()
        {
            base.OnAwake();
            _canvas = gameObject.GetComponent<Canvas>() ?? gameObject.AddComponent<Canvas>();
            _scaler = gameObject.GetComponent<CanvasScaler>() ?? gameObject.AddComponent<CanvasScaler>();
            _raycaster = gameObject.GetComponent<GraphicRaycaster>() ?? gameObject.AddComponent<GraphicRaycaster>();
        }

        /// <summary>Whether pointer events reach the controls on the canvas (its raycaster is on).</summary>
        public bool IsReceiveRaycaster
        {
            get { return _raycaster.enabled; }
            set { _raycaster.enabled = value; }
        }

        /// <summary>Screen space (overlay) or world space.</summary>
        public RenderSpace RenderSpace
        {
            get { return _canvas.renderMode == RenderMode.WorldSpace ? RenderSpace.WorldSpace : RenderSpace.ScreenSpace; }
            set { _canvas.renderMode = value == RenderSpace.WorldSpace ? RenderMode.WorldSpace : RenderMode.ScreenSpaceOverlay; }
        }

        public Camera Camera
        {
            get { return _canvas.worldCamera; }
            set { _canvas.worldCamera = value; }
        }

        public CanvasScaler.ScaleMode ScaleMode
        {
            get { return _scaler.uiScaleMode; }
            set { _scaler.uiScaleMode = value; }
        }

        public Vector2 ReferenceResolution
        {
            get { return _scaler.referenceResolution; }
            set { _scaler.referenceResolution = value; }
        }

        public CanvasScaler.ScreenMatchMode ScreenMatchMode
        {
            get { return _scaler.screenMatchMode; }
            set { _scaler.screenMatchMode = value; }
        }

        public float MatchWidthOrHeightValue
        {
            get { return _scaler.matchWidthOrHeight; }
            set { _scaler.matchWidthOrHeight = value; }
        }
    }
}
