/*
 * Gives input code one place to control a guide line: each setter or getter on the component reads
 * or writes one property of a lazily resolved SRGuideLineViewModel, and Init binds the view
 * resolved from the container to that model. Raycast-method edits change the model's dictionary in
 * place. They then report which mode and method changed through CurrentMode, CurrentMethod and a
 * DicMethodType value that steps through an action and its End marker. Per-frame work runs through
 * the model's UpdateCallback once Init has started updates, and Destroy detaches the view. Trigger
 * pointer events forward to the ray pointer handlers, which are empty.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInteractiveBaseLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Registered as the "Mouse" implementation of ISRGuideLineViewComponent (and with no key, as
    /// CreatePerformance resolves a performance that has no agent); it holds one view
    /// model and one view at a time and forwards every setter to the model, which the view
    /// observes.
    /// </summary>
    [Register(typeof(ISRGuideLineViewComponent), "Mouse")]
    [Register(typeof(ISRGuideLineViewComponent))]
    class SRGuideLineViewComponent : SRInteractiveComponent,
        ISRGuideLineViewComponent, ISRVRPointerClickHandler, ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, ISRVRPointerDownHandler, ISRVRPointerUpHandler,
        ISRVRTriggerPointerClickHandler, ISRVRTriggerEventSystemHandler, ISRVRTriggerPointerDownHandler, ISRVRTriggerPointerUpHandler, ISREventUpdateHandler
    {
        /// <summary>
        /// Backing field for ViewModel; it can be replaced through the setter, and the getter
        /// resolves one from the container only while this field is null.
        /// </summary>
        SRGuideLineViewModel viewModel;

        public SRGuideLineViewModel ViewModel
        {
            get
            {
                if (viewModel == null)
                {
                    viewModel = DependencyInjection.Container.Resolve<SRGuideLineViewModel>();
                }
                return viewModel;
            }
            set { viewModel = value; }
        }

        /// <summary>
        /// Backing field for GuideLineView; the getter resolves the view keyed "GuideLineView" from
        /// the container the first time it is read while null.
        /// </summary>
        ISRGuideLineView guideLineView;

        public ISRGuideLineView GuideLineView
        {
            get
            {
                if (guideLineView == null)
                {
                    guideLineView = DependencyInjection.Container.ResolveKeyed<ISRGuideLineView>("GuideLineView");
                }
                return guideLineView;
            }
            set { guideLineView = value; }
        }

        /// <summary>
        /// Swaps to the view registered under the given key: detaches the model from the current
        /// view, resolves the new one (Autofac throws if nothing is registered under that key),
        /// binds it to the same model and records this component's gameobject on the model.
        /// </summary>
        public void SetView(string view)
        {
            guideLineView.RemoveViewModel();
            GuideLineView = DependencyInjection.Container.ResolveKeyed<ISRGuideLineView>(view);
            GuideLineView.SetViewModel(ViewModel);
            ViewModel.GamePadObj = gameobject;
        }

        /// <summary>
        /// Swaps to an already built view; a null view is logged and ignored, leaving the current
        /// view bound. Unlike the string overload it leaves GamePadObj as it is.
        /// </summary>
        public void SetView(ISRGuideLineView view)
        {
            if(view == null)
            {
                Debug.LogError("View is Null");
                return;
            }
            guideLineView.RemoveViewModel();
            GuideLineView = view;
            GuideLineView.SetViewModel(ViewModel);
        }


        public void SetShowLineEnable(bool able)
        {
            ViewModel.LineEnable = able;
        }

        /// <summary>
        /// Enum.Parse maps the name to SRRaySegmentGeneratorMode case-sensitively and throws
        /// ArgumentException for a name that matches no member.
        /// </summary>
        public void SetRaycastMode(string type = "StraightLine")
        {
            ViewModel.RaycastMode = (SRRaySegmentGeneratorMode)System.Enum.Parse(typeof(SRRaySegmentGeneratorMode), type);
        }

        public void SetSegmentLength(float length)
        {
            ViewModel.SegmentLength = length;
        }


        public void SetShowLineOnHit(bool bHit)
        {
            ViewModel.LineShowOnHit = bHit;
        }

        /// <summary>
        /// Adds method to the list kept for ray mode type, creating the list on first use; both
        /// strings are parsed by enum name, so an unknown name throws before the model changes. A
        /// method already in the list returns early, leaving CurrentMode, CurrentMethod and
        /// DicMethodType untouched.
        /// </summary>
        public void AddRaycastMethod(string type, string method)
        {
            var raytype = (SRRaySegmentGeneratorMode)System.Enum.Parse(typeof(SRRaySegmentGeneratorMode), type);
            var raymethod = (SRRaycastMethodMode)System.Enum.Parse(typeof(SRRaycastMethodMode), method);
            if (ViewModel.RaycastMethod.ContainsKey(raytype))
            {

                if (!ViewModel.RaycastMethod[raytype].Contains(raymethod))
                {
                    ViewModel.RaycastMethod[raytype].Add(raymethod);
                }
                else
                {
                    return;
                }
            }
            else
            {
                var tmplist = new System.Collections.Generic.List<SRRaycastMethodMode>();
                tmplist.Add(raymethod);
                ViewModel.RaycastMethod[raytype] = tmplist;
            }

            // The in-place list edit above goes through no property setter, so the change is
            // reported here; CurrentMode and CurrentMethod are set before DicMethodType so they
            // already hold the new values when it moves.
            ViewModel.CurrentMode = raytype;
            ViewModel.CurrentMethod = method;
            // DicMethodType steps to AddRaycastMethod (skipped only if it already holds it) and
            // then always ends on AddRaycastMethodEnd, so a second add after a first still passes
            // through both values.
            if (ViewModel.DicMethodType != DicAddRemoveType.AddRaycastMethod)
            {
                ViewModel.DicMethodType = DicAddRemoveType.AddRaycastMethod;
            }
            ViewModel.DicMethodType = DicAddRemoveType.AddRaycastMethodEnd;
        }

        /// <summary>
        /// Removes one method from a mode's list and reports it the same way as AddRaycastMethod,
        /// with the Remove pair. If the mode has no list or the list lacks the method, nothing
        /// changes and nothing is reported, and the list stays even when it becomes empty.
        /// </summary>
        public void RemoveRaycastMethod(string type, string method)
        {
            var raytype = (SRRaySegmentGeneratorMode)System.Enum.Parse(typeof(SRRaySegmentGeneratorMode), type);
            var raymethod = (SRRaycastMethodMode)System.Enum.Parse(typeof(SRRaycastMethodMode), method);
            if (ViewModel.RaycastMethod.ContainsKey(raytype) && ViewModel.RaycastMethod[raytype].Contains(raymethod))
            {
                ViewModel.RaycastMethod[raytype].Remove(raymethod);
                ViewModel.CurrentMode = raytype;
                ViewModel.CurrentMethod = method;
                if (ViewModel.DicMethodType != DicAddRemoveType.RemoveRaycastMethod)
                {
                    ViewModel.DicMethodType = DicAddRemoveType.RemoveRaycastMethod;
                }
                ViewModel.DicMethodType = DicAddRemoveType.RemoveRaycastMethodEnd;
            }
           
        }

        /// <summary>
        /// Empties a mode's list but keeps its key, so a later AddRaycastMethod for that mode adds
        /// to the same list; only CurrentMode is set before the RemoveModelMethod pair, and
        /// CurrentMethod keeps its last value.
        /// </summary>
        public void RemoveModelMethod(string type)
        {
            var raytype = (SRRaySegmentGeneratorMode)System.Enum.Parse(typeof(SRRaySegmentGeneratorMode), type);
            if (ViewModel.RaycastMethod.ContainsKey(raytype))
            {
                ViewModel.RaycastMethod[raytype].Clear();
                ViewModel.CurrentMode = raytype;
                if (ViewModel.DicMethodType != DicAddRemoveType.RemoveModelMethod)
                {
                    ViewModel.DicMethodType = DicAddRemoveType.RemoveModelMethod;
                }
                ViewModel.DicMethodType = DicAddRemoveType.RemoveModelMethodEnd;
            }

        }

        /// <summary>
        /// Drops every mode and its list, then sets RemoveAll directly with no End value, so
        /// DicMethodType stays at RemoveAll until another edit moves it.
        /// </summary>
        public void RemoveAllMethod()
        {
            ViewModel.RaycastMethod.Clear();
            ViewModel.DicMethodType = DicAddRemoveType.RemoveAll;
        }

        /// <summary>
        /// When oppositeLayer is true the mask is stored as given; when false its bitwise
        /// complement is stored, e.g. a mask with only layer 3 set becomes every layer except 3.
        /// </summary>
        public void SetRaycastLayer(LayerMask layer, bool oppositeLayer)
        {
            if(oppositeLayer)
            {
                ViewModel.LayMask = layer;
            }
            else
            {
                ViewModel.LayMask =~ layer;
            }
        }

        public void SetRaycastVelocity(float velocity)
        {
            ViewModel.Velocity = velocity;
        }

        public void SetRaycastGravity(Vector3 gravity)
        {
            ViewModel.Gravity = gravity;
        }


        /// <summary>
        /// Binds the view to the model, starts updates so OnUpdate begins running, and records this
        /// component's gameobject on the model; the ViewModel and GuideLineView getters resolve
        /// both objects here if nothing set them before.
        /// </summary>
        public override void Init()
        {
            base.Init();
            GuideLineView.SetViewModel(ViewModel);
            StartUpdate(0);
            ViewModel.GamePadObj = gameobject;

        }

        /// <summary>
        /// Detaches the model from the view; an SRGuideLineView also has all its data bindings
        /// cleared, while other view types only get RemoveViewModel.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            guideLineView.RemoveViewModel();
            (guideLineView as SRGuideLineView)?.DataBinding.RemoveAllBindings();
        }

        /// <summary>
        /// Runs whatever per-frame work is stored on the model; while UpdateCallback is null each
        /// tick does nothing.
        /// </summary>
        public void OnUpdate()
        {
            ViewModel.UpdateCallback?.Invoke();
        }

        /// <summary>
        /// The ray pointer handlers are empty; the trigger handlers below forward to them so both
        /// event sources share one behavior.
        /// </summary>
        public void OnVRPointerClick(SRVLCustomEventData eventData)
        {

        }

        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {

        }

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {

        }

        public void OnVRTriggerPointerClick(SRVLCustomEventData eventData)
        {
            OnVRPointerClick(eventData);
        }

        public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
        {
            OnVRPointerUp(eventData);
        }

        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
            OnVRPointerDown(eventData);
        }

        public SRRaySegmentGeneratorMode GetRaycastMode()
        {
            return ViewModel.RaycastMode;
        }

        /// <summary>
        /// Returns the model's nullable hit point as it is; it stays null until something assigns
        /// FirstHitPoint.
        /// </summary>
        public Vector3? GetFirstHitPoint()
        {
            return ViewModel.FirstHitPoint;
        }

        public Vector3 GetRaycastGravity()
        {
            return ViewModel.Gravity;
        }

        public float GetRaycastVelocity()
        {
            return ViewModel.Velocity;
        }

        public void SetBarrierLineColor(Color color)
        {
            ViewModel.BarrierLineColor = color;
        }

        /// <summary>
        /// Builds a Unity Color from components in the 0–1 range, e.g. (1, 0, 0, 0.5) is
        /// half-transparent red.
        /// </summary>
        public void SetBarrierLineColor(float r, float g, float b, float a)
        {
            Color color = new Color(r, g, b, a);
            ViewModel.BarrierLineColor = color;
        }
        
        public void SetBarrierLayerMask(LayerMask mask)
        {
            ViewModel.BarrierLineMask = mask;
        }

        public UnityEngine.EventSystems.RaycastResult GetFirstResult()
        {
            return ViewModel.ResultCast;
        }

        public void SetDefaultLineColor(Color color)
        {
            ViewModel.LineColor = color;
        }

        /// <summary>
        /// Same as the Color overload; e.g. (0, 1, 0, 1) is opaque green, the model's default line
        /// color.
        /// </summary>
        public void SetDefaultLineColor(float r, float g, float b, float a)
        {
            Color color = new Color(r, g, b, a);
            ViewModel.LineColor = color;
        }

        public void SetTargetLayerMask(LayerMask mask)
        {
            ViewModel.TargetLayerMask = mask;
        }
        public void SetLineWidth(float width)
        {
            ViewModel.LineWidth = width;
        }

        public void SetRaycastEnable(bool raycastEnable)
        {
            ViewModel.RaycastEnable = raycastEnable;
        }

        /// <summary>
        /// Bounds takes the full size, not half extents: center (0,0,0) with size (2,4,2) spans
        /// -1..1 on x and z and -2..2 on y.
        /// </summary>
        public void SetBoundSize(Vector3 center, Vector3 size)
        {
            ViewModel.Bound = new Bounds(center, size);
        }

        public void SetPointInBoundLabel(bool able)
        {
            ViewModel.PointLabel = able;
        }
    }
}
