using System;
using System.Collections.Generic;
using System.Linq;
using MinoLix.InputModule;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using SRInputPerformanceLib;
using SRRpgCameraControlLib;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.ExampleInput KEY   (SRUnityInput, BraribexViveInput, GearInput,
    // MinoLixOculusInput, MinoLixPicoGoblinInput, SRThreeGlassesInput, MinoLixCYNETECInput)
    // Does the caller's part for the input layer (129) and the event system (130): starts the input system with the
    // device plug-in named KEY (130's SREventFacade.PlaybackInputModule adds it to SRVLInputManager, activates it and
    // hosts the input modules, which update the input layer every frame), prints the device's start-up steps, then each
    // frame's key events (down, held, up) by key code and the pointer's moves. It builds a small scene: a canvas with a
    // Panel (its own response chain) holding a Button; both are event objects whose components print each event they
    // get (the Button passes its events up to the Panel), and the common event object prints global events (keys, clicks
    // on blank, gestures on blank). The player's `key` presses a key for one frame (a controller button is a joystick key:
    // see the SDK stand-ins in stubs/), `click PATH` moves the mouse there and presses Mouse0. As the touch screen's
    // stand-in, `key P` pinches two fingers apart over the Panel and `key G` drags two fingers over blank screen.
    // With 132 a camera rig follows a Player (moved by its character controller on the axes Horizontal/Vertical, keys
    // A/D and S/W) and orbits it on the axes Orbit X/Orbit Y (arrow keys; the pitch is kept within -10..40 degrees) and
    // zooms on Zoom (Minus/Equals; 2 to 12 away), the axes read from 130's SRAxisConfig.json; each change is printed.
    // With 131 a world-space canvas Stage in front of the device camera holds a Crate with a drag performance (moved in
    // its plane, stopped by a wall, a limit area, on its right), a Dial with a rotate performance (turned about its
    // forward axis, within -60..60 degrees) and a Lamp with a click performance (SRPerformanceFacade.CreatePerformance);
    // each performance result is printed. `click Stage/Lamp` clicks the Lamp; `key M` drags the Crate 100 px to the right
    // and `key R` drags up over the Dial's right edge, each as a mouse drag (Mouse0 held) fed one step a frame. With a
    // headset each controller carries 130's ControllerEntryWarp and `key T` moves the first into a Switch and back out.
    public class ExampleInput : MonoBehaviour
    {
        string m_device;
        bool m_active;
        Vector3? m_pointer;
        int m_chain;
        readonly List<Touch[]> m_touchScript = new List<Touch[]>();
        GameObject m_player;
        ISRCharacterController m_body;
        ISRCameraRig m_rig;
        string m_pose;
        readonly List<KeyValuePair<Vector2, bool>> m_mouseScript = new List<KeyValuePair<Vector2, bool>>();
        Transform m_hand;
        bool m_touching;

        void Start()
        {
            m_device = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("ExampleInput")).Skip(1).FirstOrDefault() ?? "SRUnityInput";
            MinoLixInputListener.OnCreate3DInputModelFinish += () => Debug.Log("main input created: " + Describe(SRVLInputManager.deviceMainInput));
            MinoLixInputListener.OnDeviceInitFinish += () => Debug.Log("device initialised");
            MinoLixInputListener.OnAfterCreateGamePadFinish += id => Debug.Log("gamepad " + id + ": " + Describe(SRVLInputManager.GetGamePad(id)));
            Input.SimulateTouchScreen(true);
            SREventFacade.PlaybackInputModule.StartSystem(m_device);
            BuildScene();
        }

        // A canvas with a Panel (a response chain of its own) and a Button in it, both printing what they get, a Blank, and a
        // printer on the common event object for global events.
        void BuildScene()
        {
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            SRRaycastFacade.AddTarget(canvas);
            GameObject panel = Box("Panel", canvas.transform, new Vector2(800, 600));
            GameObject button = Box("Button", panel.transform, new Vector2(200, 80));
            Bind(panel, false);
            Bind(button, true);
            // A place on the canvas with nothing to hit, for a click on blank.
            var blank = new GameObject("Blank", typeof(RectTransform));
            blank.transform.SetParent(canvas.transform, false);
            blank.transform.localPosition = new Vector3(-800, 450, 0);
            SREventFacade.responChainManager.SetResponChainObject(panel);
            SREventFacade.eventObjManager.GetCommonEventObj().AddEventComponent(new GlobalPrinter());
        }

        static GameObject Box(string name, Transform parent, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            ((RectTransform)go.transform).sizeDelta = size;
            go.AddComponent<Image>();
            return go;
        }

        static void Bind(GameObject go, bool upcast)
        {
            ISREventObject eventObject;
            SREventFacade.eventObjManager.BindEventObject(go, out eventObject);
            eventObject.AllowUpcast = upcast;
            eventObject.AddEventComponent(new EventPrinter());
        }

        void Update()
        {
            if (!m_active)
            {
                // A device whose packages are downloaded first is activated when they are in; a headset's rig comes from its
                // bundle on a later frame.
                if (SRVLInputManager.GetActiveDeviceName() != m_device || SRVLInputManager.deviceMainInput?.CameraComponent == null)
                    return;
                m_active = true;
                Debug.Log("active: " + SRVLInputManager.GetActiveDeviceName() + " (SDK " + SRVLInputManager.VRSdkName(m_device) + "), "
                    + SRVLInputManager.GetVLKeyCode().Length + " key codes, parts: "
                    + string.Join(", ", SRVLInputManager.GetActiveDevicePartManager().GetAllDeviceParts().Select(p => p.GetType().Name))
                    + "; input modules: " + string.Join(", ", SRVLStandaloneInputModule.instance.InputModuleList.Keys));
                BuildCameraRig();
                BuildPerformances();
                return;
            }
            if (m_hand == null && SRVLInputManager.SurportVRCamera(m_device))
                BuildTouchSwitch();
            var events = new List<string>();
            foreach (VLKeyCode key in SRVLInputManager.GetVLKeyCode())
            {
                if (SRVLInputManager.GetKeyDown(key)) events.Add("down " + key);
                if (SRVLInputManager.GetKey(key)) events.Add("held " + key);
                if (SRVLInputManager.GetKeyUp(key)) events.Add("up " + key);
            }
            if (events.Count > 0)
                Debug.Log("frame " + Time.frameCount + ": " + string.Join(", ", events));
            Vector3? pointer = SRVLInputManager.ScreenPointPosition;
            if (pointer != m_pointer)
                Debug.Log("frame " + Time.frameCount + ": pointer " + pointer);
            m_pointer = pointer;
            int chain = SRVLInputManager.GetActiveResponID();
            if (chain != m_chain)
                Debug.Log("frame " + Time.frameCount + ": response chain " + chain + (chain == 0 ? " (default)" : " (" + Named(chain) + ")"));
            m_chain = chain;
            Touches();
            MouseDrags();
            MovePlayer();
            if (m_hand != null && Input.GetKeyDown(KeyCode.T))
            {
                m_touching = !m_touching;
                m_hand.position += m_hand.forward * (m_touching ? 0.3f : -0.3f);
            }
        }

        // 130's VR collider input: each controller of a headset rig carries a ControllerEntryWarp (its trigger sphere and
        // body report what the controller touches), and a Switch (a box collider, an event object printing its trigger
        // events) hangs 0.3 before the first controller; `key T` moves that controller into the Switch and back out. Made
        // once every controller's object is there (the rig's controllers are found on a later frame).
        void BuildTouchSwitch()
        {
            var pads = SRVLInputManager.GetActiveDevicePartManager().GetAllDeviceParts().OfType<IMinoLixGamePad>().ToList();
            if (pads.Count == 0 || pads.Any(p => p.gameobject == null))
                return;
            foreach (var pad in pads)
                pad.gameobject.AddComponent<ControllerEntryWarp>();
            m_hand = pads[0].gameobject.transform;
            var target = new GameObject("Switch");
            target.transform.position = m_hand.position + m_hand.forward * 0.3f;
            target.transform.localScale = Vector3.one * 0.1f;
            target.AddComponent<BoxCollider>();
            Bind(target, false);
            Debug.Log("controllers with a ControllerEntryWarp: " + string.Join(", ", pads.Select(p => PlayerLoopRunner.PathOf(p.gameobject))) + "; Switch before " + m_hand.name);
        }

        // 132: a default camera control on the default rig, centred on a Player that a character controller moves; the
        // rig follows the Player, orbits and zooms as the axes say.
        void BuildCameraRig()
        {
            m_player = new GameObject("Player");
            m_body = SRCameraModuleFacade.characterControllerFactory.CreateCharacterController<ISRU3DCharacterController>();
            m_body.SetControlObject(m_player);
            m_body.enabled = true;

            SRCameraModuleFacade.Init();
            SRRpgCameraControlLib.ISRCameraControl control = SRCameraModuleFacade.cameraControlManager.Create("Default");
            m_rig = SRCameraModuleFacade.cameraRigFactory.Create("SRDefaultCameraRig");
            control.SetCameraRig(m_rig);
            m_rig.centerGameObject = m_player;
            m_rig.cameraType = SRECameraType.ThirdPerson;
            m_rig.theoryPosition = new Vector3(0, 0, -6);
            int? id;
            var target = new SRTargetObject();
            target.SetTarget(m_player);
            var follow = control.AddCameraAction<ISRCameraFollowPosition>("Default", out id);
            follow.SetFollowTarget(target);
            var rotate = control.AddCameraAction<ISRCameraRotate>("Default", out id);
            rotate.SetRightAxisName("Orbit X", "Mouse X");
            rotate.SetUpAxisName("Orbit Y", "Mouse Y");
            rotate.rightAxisSpeed = rotate.upAxisSpeed = 900;
            rotate.limiteView = true;
            rotate.SetAngleRange(-10, 40);
            var zoom = control.AddCameraAction<ISRCameraZoom>("Default", out id);
            zoom.SetZoomAxis("Zoom", "Mouse ScrollWheel");
            zoom.speed = 60;
            zoom.rub = 60;
            zoom.limiteDistance = true;
            zoom.SetZoomRange(2, 12);
            follow.enable = rotate.enable = zoom.enable = true;
            control.Active();
            Debug.Log("camera rig: " + m_rig.GetType().Name + " on " + PlayerLoopRunner.PathOf(m_rig.gameObject) + ", following Player");
        }

        // 131: a world-space canvas 12 units before the device camera, holding a Crate to drag, a Dial to turn and a Lamp
        // to click, each with its performance; every result the performances give is printed.
        void BuildPerformances()
        {
            Camera cam = SRVLInputManager.deviceMainInput.CameraComponent;
            var stage = new GameObject("Stage").AddComponent<Canvas>();
            stage.renderMode = RenderMode.WorldSpace;
            stage.worldCamera = cam;
            stage.transform.position = cam.transform.position + cam.transform.forward * 12;
            stage.transform.rotation = cam.transform.rotation;
            stage.transform.localScale = Vector3.one * 0.01f;
            SRRaycastFacade.AddTarget(stage);
            GameObject crate = Box("Crate", stage.transform, new Vector2(100, 100));
            GameObject dial = Box("Dial", stage.transform, new Vector2(100, 100));
            GameObject lamp = Box("Lamp", stage.transform, new Vector2(100, 100));
            // In a row below the Panel (which would take the pointer first).
            crate.transform.localPosition = new Vector3(-700, -450, 0);
            dial.transform.localPosition = new Vector3(0, -450, 0);
            lamp.transform.localPosition = new Vector3(700, -450, 0);

            int id;
            var move = SRPerformanceFacade.CreatePerformance<ISRMoveComponent>(crate, "", out id);
            move.SetMovePlane(PlaneType.PLANEXY, crate.transform.position);
            move.SetIsKeepOriginalOffset(false);
            // A wall the Crate may not enter, 6.5 to 5 world units left of the Stage's centre (on the limit calculator's
            // plane, XZ, as the move agent sets it up).
            move.AddLimitArea(PlaneType.PLANEXZ, new Vector2(-6.5f, -1), new Vector2(-5, 1));
            move.SetCallBack("mastercontrol0", d => Debug.Log("frame " + Time.frameCount + ": Crate " + d.m_strType + " at " + Local(crate) + (d.m_strType == MoveType.Moving ? ", offset " + d.m_v3Offset : "")));

            var rotate = SRPerformanceFacade.CreatePerformance<ISRRotateComponent>(dial, "", out id);
            rotate.SetRotateAxies(RotateType.XY);
            rotate.SetAngleRange(RotateType.XY, -60, 60);
            rotate.SetCallBack("mastercontrol0", d => Debug.Log("frame " + Time.frameCount + ": Dial " + d.m_strType + " euler " + dial.transform.localEulerAngles
                + (d.m_strType == RotateStrType.EndRotate ? " (" + Mathf.RoundToInt(d.m_fProcess * 100) + "% of its range)" : "")));

            var click = SRPerformanceFacade.CreatePerformance<ISRClickComponent>(lamp, "", out id);
            click.SetCallBack("mastercontrol0", d => Debug.Log("frame " + Time.frameCount + ": Lamp " + d.m_strInteractiveType + " at " + d.m_v2ScreenPosition));
            Debug.Log("performances on the " + SRPerformanceFacade.PerformanceFactoryMgr.CurrentPlatForm + " platform: Stage/Crate (move), Stage/Dial (rotate), Stage/Lamp (click)");
        }

        static string Local(GameObject go)
        {
            Vector3 p = go.transform.localPosition;
            return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
        }

        // M and R start a mouse drag: on the Crate, from its centre to the right; on the Dial, from its right edge upwards (turning it
        // anticlockwise); pressed, held, moved 20 px a frame 5 times, released.
        void MouseDrags()
        {
            if (m_mouseScript.Count == 0)
            {
                GameObject target = Input.GetKeyDown(KeyCode.M) ? GameObject.Find("Stage/Crate") : Input.GetKeyDown(KeyCode.R) ? GameObject.Find("Stage/Dial") : null;
                if (target == null)
                    return;
                bool dial = target.name == "Dial";
                Vector2 start = UnityEngine.EventSystems.EventSystem.ScreenPointOf(target) + (dial ? new Vector2(30, 0) : Vector2.zero);
                Vector2 move = dial ? new Vector2(0, 20) : new Vector2(20, 0);
                m_mouseScript.Add(new KeyValuePair<Vector2, bool>(start, true));
                for (int i = 0; i <= 5; i++)
                    m_mouseScript.Add(new KeyValuePair<Vector2, bool>(start + move * i, true));
                m_mouseScript.Add(new KeyValuePair<Vector2, bool>(start + move * 5, false));
            }
            KeyValuePair<Vector2, bool> step = m_mouseScript[0];
            m_mouseScript.RemoveAt(0);
            Input.SimulateMousePosition(step.Key);
            if (step.Value != Input.GetKey(KeyCode.Mouse0))
                Input.SimulateKey(KeyCode.Mouse0, step.Value);
        }

        void MovePlayer()
        {
            if (m_rig == null)
                return;
            var axes = SREventFacade.axisManager;
            var motion = new Vector3(axes.GetAxis("Horizontal"), 0, axes.GetAxis("Vertical"));
            if (motion != Vector3.zero)
                m_body.Move(motion);
            string pose = "player " + m_player.transform.position + ", rig at " + m_rig.rootPosition + " turned " + m_rig.rotaterLocalEulerAngles
                + ", camera at " + m_rig.camera.transform.position + " (" + m_rig.sliderLocalPostion.z + " from the rig)";
            if (pose != m_pose)
                Debug.Log("frame " + Time.frameCount + ": " + pose);
            m_pose = pose;
        }

        static string Named(int chain)
        {
            var go = GameObject.Find("Canvas/Panel");
            return go != null && go.GetInstanceID() == chain ? "Panel" : "?";
        }

        // The touch screen's stand-in: P and G start a two-finger pinch or drag, fed one step a frame.
        void Touches()
        {
            if (m_touchScript.Count == 0)
            {
                if (Input.GetKeyDown(KeyCode.P))
                    Script(new Vector2(960, 540), 1, 0);
                else if (Input.GetKeyDown(KeyCode.G))
                    Script(new Vector2(200, 900), 0, 1);
                else
                    return;
            }
            Input.SimulateTouches(m_touchScript[0]);
            m_touchScript.RemoveAt(0);
        }

        // Two fingers 100 px apart around centre, moved 20 px a step for 5 steps: apart (spread 1) or together sideways
        // (shift 1); then lifted.
        void Script(Vector2 centre, int spread, int shift)
        {
            Vector2 a = centre - new Vector2(50, 0), b = centre + new Vector2(50, 0);
            m_touchScript.Add(new[] { Finger(0, a, Vector2.zero, TouchPhase.Began), Finger(1, b, Vector2.zero, TouchPhase.Began) });
            for (int i = 0; i < 5; i++)
            {
                Vector2 da = new Vector2(-20 * spread + 20 * shift, 0), db = new Vector2(20 * spread + 20 * shift, 0);
                a += da;
                b += db;
                m_touchScript.Add(new[] { Finger(0, a, da, TouchPhase.Moved), Finger(1, b, db, TouchPhase.Moved) });
            }
            m_touchScript.Add(new[] { Finger(0, a, Vector2.zero, TouchPhase.Ended), Finger(1, b, Vector2.zero, TouchPhase.Ended) });
            m_touchScript.Add(new Touch[0]);
        }

        static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
        {
            return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };
        }

        static string Describe(IMinoLixMainInput main)
        {
            return main == null ? "none" : main.GetType().Name + " camera " + (main.CameraGameObject == null ? "none" : PlayerLoopRunner.PathOf(main.CameraGameObject));
        }

        static string Describe(IMinoLixGamePad pad)
        {
            return pad == null ? "none" : pad.GetType().Name + " on " + (pad.gameobject == null ? "no object yet" : PlayerLoopRunner.PathOf(pad.gameobject));
        }
    }

    // Prints each event its object gets: pointer (PC and VR ray), touch, gesture and global ones.
    class EventPrinter : SREventComponent, ISRVLPointerEnterHandler, ISRVLPointerExitHandler, ISRVLPointerDownHandler, ISRVLPointerUpHandler,
        ISRVLPointerClickHandler, ISRVLPointerClickBlankHandler, ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler,
        ISRVRPointerDownHandler, ISRVRPointerUpHandler, ISRVRPointerClickHandler,
        ISRVRTriggerPointerEnterHandler, ISRVRTriggerPointerExitHandler, ISRVRTriggerPointerDownHandler, ISRVRTriggerPointerUpHandler, ISRVRTriggerPointerClickHandler,
        ISRTouchDownHandler, ISRTouchUpHandler, ISRTouchClickHandler,
        ISRTwoFingerPinchBegin, ISRTwoFingerPinchMove, ISRTwoFingerPinchEnd, ISRTwoFingerDragBegin, ISRTwoFingerDragMove, ISRTwoFingerDragEnd
    {
        protected void Print(string what, SRVLCustomEventData data, string detail = "")
        {
            Debug.Log("frame " + Time.frameCount + ": " + gameobject.name + " " + what + detail
                + (data.pointerCurrentRaycast.gameObject != null ? " (hit " + data.pointerCurrentRaycast.gameObject.name + ")" : ""));
        }

        public void OnPointerEnter(SRVLCustomEventData e) { Print("pointer enter", e); }
        public void OnPointerExit(SRVLCustomEventData e) { Print("pointer exit", e); }
        public void OnPointerDown(SRVLCustomEventData e) { Print("pointer down", e); }
        public void OnPointerUp(SRVLCustomEventData e) { Print("pointer up", e); }
        public void OnPointerClick(SRVLCustomEventData e) { Print("click", e, " x" + e.clickCount); }
        public void OnPointerClickBlank(SRVLCustomEventData e) { Print("click on blank", e); }
        public void OnBeginDrag(SRVLCustomEventData e) { Print("begin drag", e); }
        public void OnDrag(SRVLCustomEventData e) { Print("drag", e, " " + e.delta); }
        public void OnEndDrag(SRVLCustomEventData e) { Print("end drag", e); }
        public void OnVRPointerDown(SRVLCustomEventData e) { Print("VR pointer down", e, " hand " + e.handle); }
        public void OnVRPointerUp(SRVLCustomEventData e) { Print("VR pointer up", e, " hand " + e.handle); }
        public void OnVRPointerClick(SRVLCustomEventData e) { Print("VR click", e, " hand " + e.handle); }
        public void OnVRTriggerPointerEnter(SRVLCustomEventData e) { Print("controller enter", e, " hand " + e.handle); }
        public void OnVRTriggerPointerExit(SRVLCustomEventData e) { Print("controller exit", e, " hand " + e.handle); }
        public void OnVRTriggerPointerDown(SRVLCustomEventData e) { Print("controller down", e, " hand " + e.handle); }
        public void OnVRTriggerPointerUp(SRVLCustomEventData e) { Print("controller up", e, " hand " + e.handle); }
        public void OnVRTriggerPointerClick(SRVLCustomEventData e) { Print("controller click", e, " hand " + e.handle); }
        public void OnTouchDown(SRVLCustomEventData e) { Print("touch down", e, " finger " + e.pointerId); }
        public void OnTouchUp(SRVLCustomEventData e) { Print("touch up", e, " finger " + e.pointerId); }
        public void OnTouchClick(SRVLCustomEventData e) { Print("touch click", e, " finger " + e.pointerId); }
        public void OnTwoFingerPinchBegin(SRVLCustomEventData e) { Print("pinch begin", e, " " + e.fdelta); }
        public void OnTwoFingerPinchMove(SRVLCustomEventData e) { Print("pinch move", e, " " + e.fdelta); }
        public void OnTwoFingerPinchEnd(SRVLCustomEventData e) { Print("pinch end", e); }
        public void OnTwoFingerDragBegin(SRVLCustomEventData e) { Print("two-finger drag begin", e); }
        public void OnTwoFingerDragMove(SRVLCustomEventData e) { Print("two-finger drag move", e, " " + e.delta); }
        public void OnTwoFingerDragEnd(SRVLCustomEventData e) { Print("two-finger drag end", e); }
    }

    // The common event object's printer: also the global key events.
    class GlobalPrinter : EventPrinter, ISRVLKeyDownHandler, ISRVLKeyUpHandler
    {
        public void OnKeyDown(SRVLCustomEventData e) { Print("key down", e, " " + e.keyCode); }
        public void OnKeyUp(SRVLCustomEventData e) { Print("key up", e, " " + e.keyCode); }
    }
}
