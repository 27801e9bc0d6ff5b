/*
 * Container control used as a drawing surface inside a CanvasControl. On awake it registers itself
 * with the ISketchpadManager and marks itself as a 3dp control. On start it takes its parent's
 * CanvasControl, announces itself through the manager and applies the background flag. Several
 * properties pass straight through to that canvas, Update can keep the sketchpad facing the same
 * way as a camera, and Destroy unregisters it and deletes the scene that holds the canvas.
 */
using Autofac;
using Common.Sketchpads;
using Common._3dpControl;
using UI.Component.Utils;
using ContainerControl;
using GUISceneManager;
using System.ComponentModel;
using Inspector.UI;
using Newtonsoft.Json;
using UICommon._3dpControl;
using UICommon.Serialize;
using UnityEngine;
using UnityEngine.UI;

namespace UIEditor.Sketchapd
{
    [DefaultValueClass]
    public class Sketchpad : ContainerControl.ContainerControl, ISketchpad
    {
        /// <summary>
        /// Null until OnStart, so the canvas pass-through properties below throw
        /// NullReferenceException if used earlier.
        /// </summary>
        CanvasControl.CanvasControl _canvas;
        ISketchpadManager _sketchpadManager;
        private bool _bWithBackground = false;
        
        [JsonIgnore]
        public CanvasControl.CanvasControl Canvas
        {
            get { return _canvas; }
        }

        /// <summary>
        /// Lets callers pause the camera following in Update without clearing AlwaysForwardCamera.
        /// </summary>
        [HideIn_Inspector]
        [JsonIgnore]
        public bool EnableForwardUpdate { get; set; } = true;

        [DefaultValue(false)]
        public bool WithBackground
        {
            get
            {
                return _bWithBackground;
            }
            set
            {
                _bWithBackground = value;
                // The flag enables or disables the image component. Turning it off also unloads
                // the image source and sets the colour to white at 20% opacity.
                UnityImage.GetImage().enabled = value;
                if (!_bWithBackground)
                {
                    UnityImage.ImageSource?.Unload();
                    UnityImage.Color = new Color(1f, 1f, 1f, 0.2f);
                }
            }
        }

        [DefaultValue(false)]
        public bool AlwaysForwardCamera { get; set; }

        [HideIn_Inspector]
        [JsonIgnore]
        public bool IsReceiveRaycaster
        {
            get { return _canvas.IsReceiveRaycaster; }
            set { _canvas.IsReceiveRaycaster = value; }
        }

        [HideIn_Inspector]
        [JsonIgnore]
        public RenderSpace RenderSpace
        {
            get { return _canvas.RenderSpace; }
            set { _canvas.RenderSpace = value; }
        }

        [HideIn_Inspector]
        [JsonIgnore]
        public Camera Camera
        {
            get { return _canvas.Camera; }
            set { _canvas.Camera = value; }
        }

        [JsonIgnore]
        public CanvasScaler.ScaleMode CanvasScalerScaleMode
        {
            get { return _canvas.ScaleMode; }
            set { _canvas.ScaleMode = value; }
        }

        [JsonIgnore]
        public Vector2 CanvasScalerReferenceResolution
        {
            get { return _canvas.ReferenceResolution; }
            set { _canvas.ReferenceResolution = value; }
        }

        [JsonIgnore]
        public CanvasScaler.ScreenMatchMode CanvasScreenMatchMode
        {
            get { return _canvas.ScreenMatchMode; }
            set { _canvas.ScreenMatchMode = value; }
        }

        [JsonIgnore]
        public float MatchWidthOrHeightValue
        {
            get { return _canvas.MatchWidthOrHeightValue; }
            set { _canvas.MatchWidthOrHeightValue = value; }
        }

        [JsonIgnore]
        public Camera ForwardCamera { get; set; }

        [JsonIgnore]
        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            var container = Autofac.DependencyInjection.Container;
            _sketchpadManager = container.Resolve<ISketchpadManager>();
            // Registration happens in OnAwake, before the canvas is known; the manager's
            // new-sketchpad event is raised only later, in OnStart.
            _sketchpadManager.Add(this);

            // SceneNodeAssetsFinder treats nodes carrying this flag as control boundaries when it
            // walks a hierarchy.
            this.Is3dpControl = true;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The direct parent must carry a CanvasControl. Otherwise NotSupportedException is
            // thrown and the new-sketchpad event is never raised.
            _canvas = transform.parent.GetComponent<CanvasControl.CanvasControl>();
            if (_canvas == null)
                throw new System.NotSupportedException("请确认Sketchpad的父节点已设置了Canvas");

            _sketchpadManager.InvokeNewSketchpadEvent(this);

            if (_bEditorInitialize)
            {
                _bEditorInitialize = false;
            }

            // Runs the setter again so the image state matches the stored flag, including a value
            // assigned before start.
            WithBackground = _bWithBackground;
        }

        private bool _bDisposed = false;
        /// <summary>
        /// Resets the local transform and sets the RectTransform size, so (800, 600) gives an
        /// 800×600 surface. It also sets the flag that OnStart clears.
        /// </summary>
        public void CreateInitialize(Vector2 size)
        {
            _bEditorInitialize = true;
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<RectTransform>().sizeDelta = size;
        }

        public new void Destroy()
        {
            // Later calls return immediately, so explicit calls and OnDestroy together can never
            // unregister twice.
            if (_bDisposed)
                return;
            _bDisposed = true;

            _sketchpadManager.Remove(this);

            if (_canvas != null && _canvas.transform.parent != null)
            {
                SceneManager.Instance.DeleteScene(_canvas.transform.parent.gameObject);
            }
        }

        private bool _bEditorInitialize = false;
        protected override void OnDestroy()
        {
            // OnApplicationQuit sets its flag before objects are destroyed, so shutdown neither
            // unregisters nor deletes scenes. An explicit Destroy call beforehand also turns this
            // into a no-op.
            if (_bDisposed || _bOnApplicationQuit)
                return;
            
            Destroy();
        }

        public IControl Find3DpControl(GameObject target)
        {
            // Linear search over every control under this object; returns null when the target has
            // no control here.
            var controls = ControlUtility.GetAllControls(this.gameObject);
            foreach (var control in controls)
            {
                if (control.gameObject == target)
                    return control;
            }

            return null;
        }

        bool _bOnApplicationQuit = false;
        private void OnApplicationQuit()
        {
            _bOnApplicationQuit = true;
        }

        private void Update()
        {
			// All three conditions must hold. Copying the camera's forward keeps the sketchpad
			// parallel to the view direction every frame, rather than pointing it at the camera.
			if(AlwaysForwardCamera && ForwardCamera != null && EnableForwardUpdate)
			{
                transform.forward = ForwardCamera.transform.forward;
            }
        }
    }
}
