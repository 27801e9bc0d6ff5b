using System.Collections.Generic;
using MinoLix.InputModule;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.MinoLixTests
{
    public class MinoLixTests
    {
        /// <summary>What the event objects' printers record, in order ("Button down", ...).</summary>
        private readonly List<string> _log = new List<string>();

        public MinoLixTests()
        {
            // The facade's managers come from the container, which each test builds anew.
            SREventFacade.eventObjManager.CleanAllEventObjects();
            SREventFacade.axisManager = null;
            SREventFacade.GestureMgr = null;
            InputKit.Reset();
            Input.SimulateTouchScreen(true);
            Input.SimulateTouches();
            SREventFacade.PlaybackInputModule.StartSystem("SRUnityInput");
        }

        /// <summary>A canvas with Panel (a response chain) holding Button, both event objects with recorders.</summary>
        private GameObject Scene(bool upcast, out GameObject panel)
        {
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            SRRaycastFacade.AddTarget(canvas);
            panel = Box("Panel", canvas.transform, new Vector2(800, 600));
            GameObject button = Box("Button", panel.transform, new Vector2(200, 80));
            Bind(panel, false);
            Bind(button, upcast);
            SREventFacade.responChainManager.SetResponChainObject(panel);
            SREventFacade.eventObjManager.GetCommonEventObj().AddEventComponent(new Recorder(_log));
            return button;
        }

        private static GameObject Box(string name, Transform parent, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            ((RectTransform)go.transform).sizeDelta = size;
            go.AddComponent<Image>();
            return go;
        }

        private void Bind(GameObject go, bool upcast)
        {
            ISREventObject eventObject;
            SREventFacade.eventObjManager.BindEventObject(go, out eventObject);
            eventObject.AllowUpcast = upcast;
            eventObject.AddEventComponent(new Recorder(_log));
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                PlayerLoopRunner.RunFrame();
        }

        private static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
        {
            return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };
        }

        /// <summary>Two fingers at a and b moved by da and db a frame for the given steps, then lifted.</summary>
        private static void TwoFingers(Vector2 a, Vector2 b, Vector2 da, Vector2 db, int steps)
        {
            Input.SimulateTouches(Finger(0, a, Vector2.zero, TouchPhase.Began), Finger(1, b, Vector2.zero, TouchPhase.Began));
            Frames(1);
            for (int i = 0; i < steps; i++)
            {
                a += da;
                b += db;
                Input.SimulateTouches(Finger(0, a, da, TouchPhase.Moved), Finger(1, b, db, TouchPhase.Moved));
                Frames(1);
            }
            Input.SimulateTouches(Finger(0, a, Vector2.zero, TouchPhase.Ended), Finger(1, b, Vector2.zero, TouchPhase.Ended));
            Frames(1);
            Input.SimulateTouches();
            Frames(2);
        }

        // Job 1 and 2: the input system started with the default device takes a mouse click on the button: down, up and
        // click reach the button's handlers and, passed up, the panel's; the press makes the panel's chain active.
        [Fact]
        public void ClickReachesHandlersAndActivatesTheChain()
        {
            GameObject panel;
            GameObject button = Scene(true, out panel);
            Frames(2);
            Input.SimulateMousePosition(EventSystem.ScreenPointOf(button));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);

            Assert.Equal(new[] { "Button down", "Panel down", "Button up", "Panel up", "Button click", "Panel click" },
                _log.FindAll(e => e.EndsWith("down") || e.EndsWith("up") || e.EndsWith("click")));
            Assert.Equal(panel.GetInstanceID(), SRVLInputManager.GetActiveResponID());
        }

        // Job 5: an event object with two handlers of the click passes it up once.
        [Fact]
        public void TwoHandlersPassTheClickUpOnce()
        {
            GameObject panel;
            GameObject button = Scene(true, out panel);
            SREventFacade.eventObjManager.GetEventObjectByGameObject(button).AddEventComponent(new SecondRecorder(_log));
            Frames(2);
            Input.SimulateMousePosition(EventSystem.ScreenPointOf(button));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);

            Assert.Equal(new[] { "Button click", "Button click", "Panel click" }, _log.FindAll(e => e.EndsWith("click")));

            // A global handler added again is kept and listening once.
            var keys = new KeyRecorder(_log);
            SREventFacade.eventObjManager.GetEventObjectByGameObject(button).AddEventComponent(keys);
            SREventFacade.eventObjManager.GetEventObjectByGameObject(button).AddEventComponent(keys);
            Input.SimulateKeyPress(KeyCode.Space);
            Frames(2);
            Assert.Single(_log.FindAll(e => e.StartsWith("Button key")));
        }

        // Job 5: an event object that does not pass events up keeps them; a click on nothing is a click on blank for the
        // common object and makes the default chain active.
        [Fact]
        public void EventsStayWithoutUpcastAndBlankClickGoesToTheCommonObject()
        {
            GameObject panel;
            GameObject button = Scene(false, out panel);
            Frames(2);
            Input.SimulateMousePosition(EventSystem.ScreenPointOf(button));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);
            Assert.Contains("Button click", _log);
            Assert.DoesNotContain("Panel click", _log);

            _log.Clear();
            Input.SimulateMousePosition(new Vector2(10, 10));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);
            Assert.Contains("CommonEvent blank", _log);
            Assert.Equal(0, SRVLInputManager.GetActiveResponID());
        }

        // Job 5: an object belongs to the nearest registered chain above it, unless it is ignored (then the default
        // chain 0); the default chain cannot be removed and an unknown chain cannot be made active.
        [Fact]
        public void ResponseChainIsTheNearestRegisteredAncestor()
        {
            var chains = new SRResponChainManager();
            var outer = new GameObject("Outer");
            var inner = new GameObject("Inner");
            var leaf = new GameObject("Leaf");
            inner.transform.SetParent(outer.transform);
            leaf.transform.SetParent(inner.transform);
            chains.SetResponChainObject(outer);
            chains.SetResponChainObject(inner);

            Assert.Equal(inner.GetInstanceID(), chains.GetResponChainByGameObejct(leaf));
            Assert.True(chains.AddIgnoreObjectIntoChain(leaf));
            Assert.Equal(0, chains.GetResponChainByGameObejct(leaf));
            Assert.True(chains.RemoveIgnoreObjectFromChain(leaf));
            Assert.True(chains.RemoveResponChainObject(inner));
            Assert.Equal(outer.GetInstanceID(), chains.GetResponChainByGameObejct(leaf));
            Assert.False(chains.ActiveResponChain(12345));
            Assert.False(chains.RemoveResponChainObject(null));
        }

        // Job 3: a pinch over the panel begins only once the fingers' gap has changed by the drag threshold; its first
        // change counts from there. Fingers moving the same way are a two-finger drag, not a pinch.
        [Fact]
        public void PinchNeedsTheThresholdAndOppositeFingers()
        {
            GameObject panel;
            Scene(false, out panel);
            SREventFacade.GestureMgr.GestureDragThreshold = 30;
            Frames(2);

            // 2 px apart each way a frame, 3 frames: the gap grows by 12 px < 30.
            TwoFingers(new Vector2(910, 700), new Vector2(1010, 700), new Vector2(-2, 0), new Vector2(2, 0), 3);
            Assert.DoesNotContain(_log, e => e.Contains("pinch"));

            // 10 px apart each way a frame: begins on the 2nd move (gap +40), counted from the threshold.
            TwoFingers(new Vector2(910, 700), new Vector2(1010, 700), new Vector2(-10, 0), new Vector2(10, 0), 4);
            Assert.Contains("Panel pinch begin 10", _log);
            Assert.Contains("Panel pinch move 20", _log);
            Assert.Contains("Panel pinch end", _log);
            Assert.DoesNotContain(_log, e => e.Contains("drag"));

            _log.Clear();
            TwoFingers(new Vector2(150, 900), new Vector2(250, 900), new Vector2(20, 0), new Vector2(20, 0), 4);
            Assert.Contains("CommonEvent drag begin", _log);
            Assert.Contains("CommonEvent drag move (20.0, 0.0)", _log);
            Assert.Contains("CommonEvent drag end", _log);
            Assert.DoesNotContain(_log, e => e.Contains("pinch"));

            // Queued gesture events run for the route that claimed them: an object's under Target, global ones under Common.
            _log.Clear();
            foreach (var type in new[] { SRGestureAcitveType.Target, SRGestureAcitveType.Common })
            {
                SRGestureExecuteManager.ActiveType = type;
                SRGestureExecuteManager.GestureToExecuteEvents.Add(new Queued(_log, true));
                SRGestureExecuteManager.GestureToExecuteEvents.Add(new Queued(_log, false));
                SRGestureExecuteManager.ExecuteEvents();
            }
            SRGestureExecuteManager.ActiveType = SRGestureAcitveType.None;
            Assert.Equal(new[] { "target ran", "global ran" }, _log);
        }

        // Job 5: a component started from a late (fixed) update runs in late (fixed) updates from the next frame on.
        [Fact]
        public void ComponentsStartedInUpdatesRunFromTheNextFrame()
        {
            Ticker late = new LateTicker(_log) { Next = new LateTicker(_log) };
            Ticker fixedOne = new FixedTicker(_log) { Next = new FixedTicker(_log) };
            var names = new Dictionary<Ticker, string> { { late, "X" }, { late.Next, "Y" }, { fixedOne, "A" }, { fixedOne.Next, "B" } };
            foreach (var ticker in names)
            {
                ISREventObject eventObject;
                SREventFacade.eventObjManager.BindEventObject(new GameObject(ticker.Value), out eventObject);
                eventObject.AddEventComponent(ticker.Key);
            }
            late.StartUpdate();
            fixedOne.StartUpdate();
            Frames(8);
            Assert.Contains("Y late", _log);
            Assert.Contains("B fixed", _log);
        }

        // Job 6: a headset controller carrying a ControllerEntryWarp (its trigger sphere and body) moved into a box collider
        // and out again: the box gets the VR collider module's trigger enter and exit for that hand.
        [Fact]
        public void AControllerMovedIntoAColliderEntersAndLeavesIt()
        {
            SREventFacade.PlaybackInputModule.StartSystem("BraribexViveInput");
            Assert.True(InputKit.Until(() => SRVLInputManager.GetGamePad(1) != null && SRVLInputManager.GetGamePad(1).gameobject != null));
            Transform hand = SRVLInputManager.GetGamePad(1).gameobject.transform;
            hand.gameObject.AddComponent<ControllerEntryWarp>();
            var box = new GameObject("Switch");
            box.transform.position = hand.position + hand.forward * 0.3f;
            box.transform.localScale = Vector3.one * 0.1f;
            box.AddComponent<BoxCollider>();
            Bind(box, false);
            Frames(2);
            Assert.DoesNotContain(_log, e => e.Contains("controller"));

            hand.position += hand.forward * 0.3f;
            Frames(2);
            hand.position -= hand.forward * 0.3f;
            Frames(2);
            Assert.Equal(new[] { "Switch controller enter 1", "Switch controller exit 1" }, _log.FindAll(e => e.Contains("controller")));
        }

        private class Recorder : SREventComponent, ISRVLPointerDownHandler, ISRVLPointerUpHandler, ISRVLPointerClickHandler, ISRVLPointerClickBlankHandler,
            ISRTwoFingerPinchBegin, ISRTwoFingerPinchMove, ISRTwoFingerPinchEnd, ISRTwoFingerDragBegin, ISRTwoFingerDragMove, ISRTwoFingerDragEnd,
            ISRVRTriggerPointerEnterHandler, ISRVRTriggerPointerExitHandler
        {
            private readonly List<string> _log;

            public Recorder(List<string> log)
            {
                _log = log;
            }

            private void Add(string what)
            {
                _log.Add(gameobject.name + " " + what);
            }

            public void OnPointerDown(SRVLCustomEventData e) { Add("down"); }
            public void OnPointerUp(SRVLCustomEventData e) { Add("up"); }
            public void OnPointerClick(SRVLCustomEventData e) { Add("click"); }
            public void OnPointerClickBlank(SRVLCustomEventData e) { Add("blank"); }
            public void OnTwoFingerPinchBegin(SRVLCustomEventData e) { Add("pinch begin " + e.fdelta); }
            public void OnTwoFingerPinchMove(SRVLCustomEventData e) { Add("pinch move " + e.fdelta); }
            public void OnTwoFingerPinchEnd(SRVLCustomEventData e) { Add("pinch end"); }
            public void OnTwoFingerDragBegin(SRVLCustomEventData e) { Add("drag begin"); }
            public void OnTwoFingerDragMove(SRVLCustomEventData e) { Add("drag move " + e.delta); }
            public void OnTwoFingerDragEnd(SRVLCustomEventData e) { Add("drag end"); }
            public void OnVRTriggerPointerEnter(SRVLCustomEventData e) { Add("controller enter " + e.handle); }
            public void OnVRTriggerPointerExit(SRVLCustomEventData e) { Add("controller exit " + e.handle); }
        }

        private class KeyRecorder : SREventComponent, ISRVLKeyDownHandler
        {
            private readonly List<string> _log;

            public KeyRecorder(List<string> log)
            {
                _log = log;
            }

            public void OnKeyDown(SRVLCustomEventData e) { _log.Add(gameobject.name + " key " + e.keyCode); }
        }

        /// <summary>Logs each of its updates; on the first it starts Next.</summary>
        private class Ticker : SREventComponent
        {
            private readonly List<string> _log;
            public Ticker Next;

            public Ticker(List<string> log)
            {
                _log = log;
            }

            protected void Tick(string when)
            {
                _log.Add(gameobject.name + " " + when);
                Next?.StartUpdate();
                Next = null;
            }
        }

        private class LateTicker : Ticker, ISREventLateUpdateHandler
        {
            public LateTicker(List<string> log) : base(log) { }
            public void OnLateUpdate() { Tick("late"); }
        }

        private class FixedTicker : Ticker, ISREventFixedUpdateHandler
        {
            public FixedTicker(List<string> log) : base(log) { }
            public void OnFixedUpdate() { Tick("fixed"); }
        }

        /// <summary>A queued gesture event that logs when it runs.</summary>
        private class Queued : ISRGestureExecuteEvent
        {
            private readonly List<string> _log;

            public Queued(List<string> log, bool global)
            {
                _log = log;
                IsGlobalEvent = global;
            }

            public ExcuteType excuteType { get; set; }
            public bool IsGlobalEvent { get; set; }
            public bool IsNeedResetAcitveType { get; set; }
            public void Excute() { _log.Add(IsGlobalEvent ? "global ran" : "target ran"); }
        }

        private class SecondRecorder : Recorder
        {
            public SecondRecorder(List<string> log) : base(log)
            {
            }
        }
    }
}
