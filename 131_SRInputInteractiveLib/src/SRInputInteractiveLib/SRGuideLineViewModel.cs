using Autofac;
using SRInteractiveBaseLib;
using SRInputDeviceLib;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    public class SRGuideLineViewModel : BindableBase
    {
        /// <summary>
        /// Holds the enum's zero value until SetRaycastMode assigns it.
        /// </summary>
        private SRRaySegmentGeneratorMode raycastMode;

        public SRRaySegmentGeneratorMode RaycastMode
        {
            get { return raycastMode; }
            set { SetProperty(ref raycastMode, value); }
        }

        /// <summary>
        /// Maps each ray generator mode to the raycast methods enabled for it, starting empty; the
        /// component edits the lists in place, so SetProperty runs only when the whole dictionary
        /// is replaced.
        /// </summary>
        private Dictionary<SRRaySegmentGeneratorMode, List<SRRaycastMethodMode>> raycastMethod = new Dictionary<SRRaySegmentGeneratorMode, List<SRRaycastMethodMode>>();

        public Dictionary<SRRaySegmentGeneratorMode, List<SRRaycastMethodMode>> RaycastMethod
        {
            get { return raycastMethod; }
            set { SetProperty(ref raycastMethod, value); }
        }

        private bool lineEnable = true;

        public bool LineEnable
        {
            get { return lineEnable; }
            set { SetProperty(ref lineEnable, value); }
        }

        /// <summary>
        /// Work run once per update by the component's OnUpdate; null by default, so nothing runs
        /// until a callback is assigned.
        /// </summary>
        private Action updateCallback;

        public Action UpdateCallback
        {
            get { return updateCallback; }
            set { SetProperty(ref updateCallback, value); }
        }

        /// <summary>
        /// The component's gameobject, assigned in Init and by SetView with a key.
        /// </summary>
        private GameObject gamePadObj;

        public GameObject GamePadObj
        {
            get { return gamePadObj; }
            set { SetProperty(ref gamePadObj, value); }
        }

        private float segmentLength = 0.05f;

        public float SegmentLength
        {
            get { return segmentLength; }
            set { SetProperty(ref segmentLength, value); }
        }

        private bool lineShowOnHit = false;

        public bool LineShowOnHit
        {
            get { return lineShowOnHit; }
            set { SetProperty(ref lineShowOnHit, value); }
        }

        /// <summary>
        /// The component sets this in pairs, an action value and then its End value, except
        /// RemoveAll, which it sets alone; CurrentMode and CurrentMethod say which entry the last
        /// step concerned.
        /// </summary>
        private DicAddRemoveType dicMethodType;

        public DicAddRemoveType DicMethodType
        {
            get { return dicMethodType; }
            set { SetProperty(ref dicMethodType, value); }
        }

        /// <summary>
        /// Holds the method name exactly as passed to the component, as a string rather than a
        /// parsed enum value.
        /// </summary>
        private string currentMethod;

        public string CurrentMethod
        {
            get { return currentMethod; }
            set { SetProperty(ref currentMethod, value); }
        }

        private SRRaySegmentGeneratorMode currentMode;

        public SRRaySegmentGeneratorMode CurrentMode
        {
            get { return currentMode; }
            set { SetProperty(ref currentMode, value); }
        }

        /// <summary>
        /// A LayerMask of -1 has all 32 bits set, so by default every layer is included;
        /// barrierLineMask and targetLayerMask start the same way.
        /// </summary>
        private LayerMask laymask = -1;

        public LayerMask LayMask
        {
            get { return laymask; }
            set { SetProperty(ref laymask, value); }
        }

        /// <summary>
        /// Default launch speed; paired with a unit downward gravity (0, -1, 0) below, both
        /// readable and writable through the component.
        /// </summary>
        private float velocity = 3;

        public float Velocity
        {
            get { return velocity; }
            set { SetProperty(ref velocity, value); }
        }

        private Vector3 gravity = Vector3.down;

        public Vector3 Gravity
        {
            get { return gravity; }
            set { SetProperty(ref gravity, value); }
        }

        private Color lineColor = Color.green;

        public Color LineColor
        {
            get { return lineColor; }
            set { SetProperty(ref lineColor, value); }
        }

        private Color barrierlineColor = Color.red;

        public Color BarrierLineColor
        {
            get { return barrierlineColor; }
            set { SetProperty(ref barrierlineColor, value); }
        }
        
        private LayerMask barrierLineMask = -1;

        public LayerMask BarrierLineMask
        {
            get { return barrierLineMask; }
            set { SetProperty(ref barrierLineMask, value); }
        }

        /// <summary>
        /// Nullable so that no hit can be told apart from a hit at the origin; null until assigned.
        /// </summary>
        private Vector3? firstHitPoint;

        public Vector3? FirstHitPoint
        {
            get { return firstHitPoint; }
            set { SetProperty(ref firstHitPoint, value); }
        }

        /// <summary>
        /// A struct, so until a result is assigned its fields hold their default zero or null
        /// values.
        /// </summary>
        private RaycastResult resultCast;

        public RaycastResult ResultCast
        {
            get { return resultCast; }
            set { SetProperty(ref resultCast, value); }
        }
        private LayerMask targetLayerMask = -1;

        public LayerMask TargetLayerMask
        {
            get { return targetLayerMask; }
            set { SetProperty(ref targetLayerMask, value); }
        }

        private float lineWidth = 0.01f;

        public float LineWidth
        {
            get { return lineWidth; }
            set { SetProperty(ref lineWidth, value); }
        }

        private bool raycastEnable = true;

        public bool RaycastEnable
        {
            get { return raycastEnable; }
            set { SetProperty(ref raycastEnable, value); }
        }

        /// <summary>
        /// Defaults to a zero-size box at the origin until SetBoundSize replaces it.
        /// </summary>
        private Bounds bound;

        public Bounds Bound
        {
            get { return bound; }
            set { SetProperty(ref bound, value); }
        }

        private bool pointLabel = false;

        public bool PointLabel
        {
            get { return pointLabel; }
            set { SetProperty(ref pointLabel, value); }
        }
    }
}
