// Part of the Unity engine stand-in: UnityEngine.EventSystems (EventSystem, event data, handler interfaces, ExecuteEvents,
// raycasters, input modules, EventTrigger). Pointer events are dispatched on the object they hit, bubbling as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

    public abstract partial class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() { m_Used = false; }
        public virtual void Use() { m_Used = true; }
        public virtual bool used { get { return m_Used; } }
    }

    public partial class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule { get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; } }
        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public partial class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveVector = Vector2.zero; moveDir = MoveDirection.None; }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed = 0, Released = 1, PressedAndReleased = 2, NotChanged = 3 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false; pointerId = -1; position = Vector2.zero; delta = Vector2.zero; pressPosition = Vector2.zero;
            clickTime = 0f; clickCount = 0; scrollDelta = Vector2.zero; useDragThreshold = true; dragging = false; button = InputButton.Left;
        }

        public List<GameObject> hovered = new List<GameObject>();
        public GameObject pointerEnter { get; set; }
        GameObject m_PointerPress;
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        [Obsolete] public Vector3 worldPosition { get; set; }
        [Obsolete] public Vector3 worldNormal { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public bool IsPointerMoving() { return delta.sqrMagnitude > 0.0f; }
        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0.0f; }
        public Camera enterEventCamera { get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; } }
        public Camera pressEventCamera { get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; } }
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set { if (m_PointerPress == value) return; lastPress = m_PointerPress; m_PointerPress = value; }
        }
        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>eligibleForClick</b>: " + eligibleForClick +
                   "\n<b>pointerEnter</b>: " + pointerEnter + "\n<b>pointerPress</b>: " + pointerPress + "\n<b>pointerDrag</b>: " + pointerDrag;
        }
    }

    public partial struct RaycastResult
    {
        GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public int displayIndex;
        public bool isValid { get { return module != null && gameObject != null; } }
        public void Clear() { this = new RaycastResult(); }
        public override string ToString() { return isValid ? "Name: " + gameObject + "\nmodule: " + module + "\ndistance: " + distance + "\ndepth: " + depth : ""; }
    }

    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }
        public bool IsDestroyed() { return this == null; }
    }

    public abstract partial class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();
        protected override void OnEnable() { base.OnEnable(); if (!s_Raycasters.Contains(this)) s_Raycasters.Add(this); }
        protected override void OnDisable() { s_Raycasters.Remove(this); base.OnDisable(); }
    }

    /// <summary>Hits colliders in 3D: the stand-in has no physics scene, so nothing is hit.</summary>
    public partial class PhysicsRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return GetComponent<Camera>() ?? Camera.main; } }
        public int eventMask { get; set; }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
    public partial class Physics2DRaycaster : PhysicsRaycaster { }

    public abstract partial class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
        /// <summary>
        /// StandaloneInputModule does not override this, so the per-frame Process call reads no
        /// input. In Unity it raycasts the mouse and touches and sends pointer and navigation
        /// events; here pointer events come only from EventSystem's Simulate methods.
        /// </summary>
        public virtual void Process() { }
        /// <summary>
        /// This ignores pointerId and is true once a simulated pointer has entered any object.
        /// Unity's base module returns false, and its pointer module checks the given pointer's
        /// last entered object.
        /// </summary>
        public virtual bool IsPointerOverGameObject(int pointerId) { return EventSystem.s_Hovered != null; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsModuleSupported() { return true; }
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var c in candidates) if (c.gameObject != null) return c;
            return new RaycastResult();
        }
    }
    public abstract partial class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1, kMouseRightId = -2, kMouseMiddleId = -3, kFakeTouchesId = -4;
    }
    public partial class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// These start as null and zero here, whereas Unity's defaults are the Horizontal,
        /// Vertical, Submit and Cancel axes, 10 actions a second and a 0.5 second repeat delay;
        /// nothing in this stub reads them.
        /// </summary>
        public string horizontalAxis { get; set; }
        public string verticalAxis { get; set; }
        public string submitButton { get; set; }
        public string cancelButton { get; set; }
        public float inputActionsPerSecond { get; set; }
        public float repeatDelay { get; set; }
        public bool forceModuleActive { get; set; }
    }

    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        /// <summary>
        /// There is one hovered object for the whole program, shared by every EventSystem and every
        /// simulated pointer, where Unity keeps the entered object per pointer in each input
        /// module's pointer data.
        /// </summary>
        internal static GameObject s_Hovered;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
            // A system not yet registered is put at the front here, whereas Unity logs an error
            // and leaves current unchanged.
            set { if (value == null) return; s_Systems.Remove(value); s_Systems.Insert(0, value); }
        }
        public bool sendNavigationEvents = true;
        public int pixelDragThreshold = 10;
        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        [Obsolete] public GameObject lastSelectedGameObject { get { return null; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }
        /// <summary>
        /// Fixed at true here, while in Unity it follows the application's focus.
        /// </summary>
        public bool isFocused { get { return true; } }
        /// <summary>
        /// This is looked up on each call as the first BaseInputModule on this object, with no
        /// activation or deactivation. Unity keeps the module it last activated, chosen among the
        /// object's modules by UpdateModules and the per-frame update; UpdateModules does nothing
        /// here.
        /// </summary>
        public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
        protected override void Start() { base.Start(); if (firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }
        public void UpdateModules() { }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected) { m_SelectionGuard = false; return; }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        /// <summary>Hits of every enabled raycaster, nearest (highest sort/depth) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.s_Raycasters.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            // This sorts by sortingOrder, then depth, both highest first, then index lowest first;
            // for example, hits with sortingOrder 0 and 2 come out with the 2 first. Unlike
            // Unity's comparer, sorting layers, distance and the raycasters' camera depths and
            // priorities play no part.
            raycastResults.Sort((a, b) =>
            {
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                if (a.depth != b.depth) return b.depth.CompareTo(a.depth);
                return a.index.CompareTo(b.index);
            });
        }
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(PointerInputModule.kMouseLeftId); }
        /// <summary>
        /// This ignores pointerId and the input module and tells whether the object last entered by
        /// a simulated pointer is still active in the hierarchy; Unity asks the current input
        /// module about the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return s_Hovered != null && s_Hovered.activeInHierarchy; }

        /// <summary>Per frame: sends OnUpdateSelected to the selected object (InputField uses it), as Unity's input module does, then lets the input module process.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            if (m_CurrentSelected != null)
                ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.updateSelectedHandler);
            // As Unity's EventSystem does: the current input module processes the frame's input.
            var module = currentInputModule;
            if (module != null && module.ShouldActivateModule()) module.Process();
        }

        // ---- stand-in side: what a mouse click on an object does ----
        /// <summary>The EventSystem a simulated click goes through; one is made (as the missing first scene would hold it) if none exists.</summary>
        public static EventSystem EnsureCurrent()
        {
            if (current != null) return current;
            var go = new GameObject("EventSystem");
            var es = go.AddComponent<EventSystem>();
            go.AddComponent<StandaloneInputModule>();
            return es;
        }

        /// <summary>The screen point at the centre of an object (its RectTransform's rect, or its position).</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            var rt = go.transform as RectTransform;
            Vector3 world = rt != null ? rt.TransformPoint(rt.rect.center) : go.transform.position;
            var canvas = go.GetComponentInParent<Canvas>();
            Camera cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? (canvas.worldCamera ?? Camera.main) : (canvas == null ? Camera.main : null);
            return RectTransformUtility.WorldToScreenPoint(cam, world);
        }

        static void Enter(PointerEventData data, GameObject target)
        {
            if (s_Hovered == target) return;
            var oldChain = Chain(s_Hovered);
            var newChain = Chain(target);
            foreach (var g in oldChain) if (!newChain.Contains(g)) { ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler); data.hovered.Remove(g); }
            data.pointerEnter = target;
            foreach (var g in newChain) if (!oldChain.Contains(g)) { ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler); data.hovered.Add(g); }
            s_Hovered = target;
        }
        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (Transform t = go != null && go ? go.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        /// <summary>
        /// A left click on go: pointer enter, down, up and click through ExecuteEvents (bubbling to the first handler up the
        /// hierarchy, as StandaloneInputModule does). As in the engine, Input sees each of the press and the release in the frame
        /// whose pointer events it sends: one frame runs with the button going down (enter and down), heldFrames - 1 more with it
        /// held, the next with it going up (up and click). Called during a frame, the events run at once and Input sees the
        /// click in the next frame.
        /// </summary>
        public static void SimulateClick(GameObject go, int heldFrames = 1)
        {
            var es = EnsureCurrent();
            Vector2 pos = ScreenPointOf(go);
            Input.SimulateMousePosition(pos);
            var raycaster = go.GetComponentInParent<BaseRaycaster>();
            // The hit is go itself with no raycast, so events reach go even where another object
            // covers it, while in Unity's input module the covering object would take the press.
            var hit = new RaycastResult { gameObject = go, module = raycaster, screenPosition = pos, worldPosition = go.transform.position };
            // clickCount is always 1, so two calls close together never make a double click,
            // unlike Unity's module, which raises the count for presses less than 0.3 seconds
            // apart.
            var data = new PointerEventData(es)
            {
                pointerId = PointerInputModule.kMouseLeftId, button = PointerEventData.InputButton.Left, position = pos, pressPosition = pos,
                pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime
            };
            Action press = () =>
            {
                Enter(data, go);
                var selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
                if (selectHandler != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
                var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                data.pointerPress = pressed;
                data.rawPointerPress = go;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            };
            Action release = () =>
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                var clickTarget = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                if (data.pointerPress == clickTarget && data.eligibleForClick && clickTarget != null)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                data.pointerDrag = null;
            };
            Input.SimulateKey(KeyCode.Mouse0, true);
            if (!PlayerLoopRunner.RunFrame(press)) { press(); release(); Input.SimulateKey(KeyCode.Mouse0, false); return; }
            PlayerLoopRunner.RunFrames(heldFrames - 1);
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrame(release);
        }

        /// <summary>
        /// A drag from go's centre by delta (screen pixels) in the given number of steps: the press in one frame, one step a
        /// frame (begin drag at the first, then drag, Input's mouse position following with the button held), the release (up,
        /// drop, end drag) in the next. Called during a frame, the events run at once.
        /// </summary>
        public static void SimulateDrag(GameObject go, Vector2 delta, int steps)
        {
            var es = EnsureCurrent();
            Vector2 pos = ScreenPointOf(go);
            Input.SimulateMousePosition(pos);
            var hit = new RaycastResult { gameObject = go, module = go.GetComponentInParent<BaseRaycaster>(), screenPosition = pos };
            var data = new PointerEventData(es) { pointerId = PointerInputModule.kMouseLeftId, position = pos, pressPosition = pos, pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true };
            Action press = () =>
            {
                Enter(data, go);
                data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            };
            steps = Math.Max(1, steps);
            int step = 0;
            Action move = () =>
            {
                step++;
                data.delta = delta / steps;
                data.position = pos + delta * step / steps;
                Input.SimulateMousePosition(data.position);
                // The drag begins at the first step whatever its length, with no check against
                // pixelDragThreshold or useDragThreshold such as Unity's module makes before
                // sending OnBeginDrag.
                if (!data.dragging && data.pointerDrag != null)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                    data.dragging = true;
                    data.eligibleForClick = false;
                }
                if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            };
            Action release = () =>
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                // The drop bubbles from go, where the drag started, and hover never leaves go
                // during the drag. Unity sends the drop from the object under the pointer at
                // release and sends enter and exit as the pointer moves.
                if (data.dragging) ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dropHandler);
                if (data.pointerDrag != null && data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                data.dragging = false;
                data.pointerPress = null;
                data.pointerDrag = null;
            };
            Input.SimulateKey(KeyCode.Mouse0, true);
            bool now = !PlayerLoopRunner.RunFrame(press);
            if (now) press();
            while (step < steps) if (now || !PlayerLoopRunner.RunFrame(move)) move();
            Input.SimulateKey(KeyCode.Mouse0, false);
            if (now || !PlayerLoopRunner.RunFrame(release)) release();
        }

        /// <summary>The pointer moved over go (enter, and exit from what it left) in a frame, Input's mouse position on it.</summary>
        public static void SimulateHover(GameObject go)
        {
            var es = EnsureCurrent();
            Vector2 pos = ScreenPointOf(go);
            Input.SimulateMousePosition(pos);
            var data = new PointerEventData(es) { pointerId = PointerInputModule.kMouseLeftId, position = pos };
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go, module = go.GetComponentInParent<BaseRaycaster>(), screenPosition = pos };
            if (!PlayerLoopRunner.RunFrame(() => Enter(data, go))) Enter(data, go);
        }

        /// <summary>A mouse wheel turn over go (scrollDelta.y = amount), bubbling to the first IScrollHandler.</summary>
        public static void SimulateScroll(GameObject go, float amount)
        {
            var es = EnsureCurrent();
            var data = new PointerEventData(es) { position = ScreenPointOf(go), scrollDelta = new Vector2(0, amount) };
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.scrollHandler);
        }
    }

    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if ((data as T) == null) throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            return data as T;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IDropHandler> dropHandler { get { return (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IScrollHandler> scrollHandler { get { return (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return (h, d) => h.OnUpdateSelected(d); } }
        public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }
        public static EventFunction<IMoveHandler> moveHandler { get { return (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d)); } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }
        public static EventFunction<ICancelHandler> cancelHandler { get { return (h, d) => h.OnCancel(d); } }

        /// <summary>Handlers on go: components implementing T that are active and enabled (Behaviours) or any other component.</summary>
        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
            {
                if (!(c is T)) continue;
                var b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                list.Add((T)(object)c);
            }
            return list;
        }

        /// <summary>Calls functor on every handler of T on target; exceptions are logged. True if any handler was called.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on the first object from root upwards that handles T; returns it (or null).</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null && root ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null && root ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8,
        Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    public partial class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IInitializePotentialDragHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler,
        IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable] public partial class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public partial class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ?? (m_Delegates = new List<Entry>()); } set { m_Delegates = value; } }
        [Obsolete] public List<Entry> delegates { get { return triggers; } set { triggers = value; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
        public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
        public virtual void OnMove(AxisEventData eventData) { Execute(EventTriggerType.Move, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Execute(EventTriggerType.InitializePotentialDrag, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
        public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }
    }
}
