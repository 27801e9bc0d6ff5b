using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using SRInputPerformanceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.SRInputInteractiveLibTests
{
    public class SRInputInteractiveLibTests
    {
        private readonly List<string> _log = new List<string>();

        public SRInputInteractiveLibTests()
        {
            SREventFacade.eventObjManager.CleanAllEventObjects();
            SREventFacade.axisManager = null;
            InputKit.Reset();
            Input.SimulateTouchScreen(false);
            SREventFacade.PlaybackInputModule.StartSystem("SRUnityInput");
            Assert.True(InputKit.Until(() => SRVLInputManager.GetActiveDeviceName() == "SRUnityInput" && SRVLInputManager.deviceMainInput.CameraComponent != null));
            // The factory (its platform and the agents it switches) comes from the container each test builds anew.
            SRPerformanceFacade.PerformanceFactoryMgr = null;
            SRPerformanceFacade.PerformanceFactoryMgr.GlobalEnableClimb = false;
        }

        /// <summary>A world-space canvas 6 units before the device camera with an object at the given canvas point.</summary>
        private static GameObject Stage(string name, Vector2 local)
        {
            Camera cam = SRVLInputManager.deviceMainInput.CameraComponent;
            var stage = new GameObject("Stage").AddComponent<Canvas>();
            stage.renderMode = RenderMode.WorldSpace;
            stage.worldCamera = cam;
            stage.transform.position = cam.transform.position + cam.transform.forward * 6;
            stage.transform.rotation = cam.transform.rotation;
            stage.transform.localScale = Vector3.one * 0.01f;
            SRRaycastFacade.AddTarget(stage);
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(stage.transform, false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(100, 100);
            go.AddComponent<Image>();
            go.transform.localPosition = local;
            return go;
        }

        /// <summary>A mouse drag: pressed at from, held, moved by step a frame the given times, released.</summary>
        private static void Drag(Vector2 from, Vector2 step, int steps)
        {
            Input.SimulateMousePosition(from);
            Input.SimulateKey(KeyCode.Mouse0, true);
            Frames(2);
            for (int i = 1; i <= steps; i++)
            {
                Input.SimulateMousePosition(from + step * i);
                Frames(1);
            }
            Input.SimulateKey(KeyCode.Mouse0, false);
            Frames(2);
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                PlayerLoopRunner.RunFrame();
        }

        private ISRMoveComponent Crate(out GameObject crate)
        {
            crate = Stage("Crate", new Vector2(-150, -100));
            int id;
            var move = SRPerformanceFacade.CreatePerformance<ISRMoveComponent>(crate, "", out id);
            Assert.NotEqual(0, id);
            move.SetMovePlane(PlaneType.PLANEXY, crate.transform.position);
            move.SetIsKeepOriginalOffset(false);
            move.SetCallBack("mastercontrol0", d => _log.Add(d.m_strType));
            return move;
        }

        // Job 1 (drag): a mouse drag over an object with a move performance moves it with the pointer in its plane (X and Y;
        // Z stays), reporting begin, moving and end.
        [Fact]
        public void DragPerformanceMovesTheObjectInItsPlane()
        {
            GameObject crate;
            Crate(out crate);
            Vector3 start = crate.transform.position;
            Drag(EventSystem.ScreenPointOf(crate), new Vector2(20, 10), 5);

            Assert.Equal(MoveType.BeginMove, _log.First());
            Assert.Equal(MoveType.EndMove, _log.Last());
            Assert.Contains(MoveType.Moving, _log);
            Vector3 moved = crate.transform.position - start;
            Assert.True(moved.x > 0.5f && moved.y > 0.25f, "moved " + moved);
            Assert.Equal(0f, moved.z, 3);
            // The object follows the pointer: it ends under it.
            Assert.True((EventSystem.ScreenPointOf(crate) - (Vector2)Input.mousePosition).magnitude < 2, "off the pointer by " + (EventSystem.ScreenPointOf(crate) - (Vector2)Input.mousePosition));
        }

        // Rule (drag clamp): a limit area is a wall the dragged object stops at, on the edge, however far the pointer goes.
        [Fact]
        public void DragStopsAtALimitArea()
        {
            GameObject crate;
            ISRMoveComponent move = Crate(out crate);
            // The move agent's limit calculator works on the XZ plane (its default); the wall's corners are relative to the
            // parent: from 0.3 right of the Crate on.
            move.AddLimitArea(PlaneType.PLANEXZ, new Vector2(-1.2f, -1), new Vector2(0, 1));
            Vector3 parent = crate.transform.parent.position;
            Drag(EventSystem.ScreenPointOf(crate), new Vector2(40, 0), 5);

            Assert.Equal(parent.x - 1.2f, crate.transform.position.x, 3);
            Assert.Contains(MoveType.EndMove, _log);
        }

        // Rule (ignored part): a drag begun on an ignored part of the object leaves it, and a later drag on the object moves it.
        [Fact]
        public void DragOnAnIgnoredPartLeavesLaterDragsFree()
        {
            GameObject crate;
            ISRMoveComponent move = Crate(out crate);
            var handle = new GameObject("Handle", typeof(RectTransform));
            handle.transform.SetParent(crate.transform, false);
            ((RectTransform)handle.transform).sizeDelta = new Vector2(30, 30);
            handle.AddComponent<Image>();
            handle.transform.localPosition = new Vector2(35, 35);
            move.AddIgnoreObject(handle);
            Vector3 start = crate.transform.position;
            Drag(EventSystem.ScreenPointOf(handle), new Vector2(20, 0), 5);
            Assert.Equal(start, crate.transform.position);

            Drag(EventSystem.ScreenPointOf(crate), new Vector2(20, 0), 5);
            Assert.True(crate.transform.position.x - start.x > 0.5f, "moved " + (crate.transform.position - start));
        }

        // Rule (migration): a Mouse move component that takes over a drag in progress from another (its data migrated)
        // goes on with the drag by the same button and grab point, and ends it.
        [Fact]
        public void MigratedMoveComponentCarriesOnTheDrag()
        {
            // The Mouse component's chain starts with a boundary calculator the tree has no implementation of: one that limits nothing.
            DependencyInjection.Build(b => b.RegisterType<NoBoundary>().As<IBoundaryLimitAreaSpeedCalculator>());
            GameObject crate = Stage("Crate", new Vector2(-150, -100));
            var first = DependencyInjection.Container.ResolveKeyed<ISRMoveComponent>("Mouse");
            DependencyInjection.Container.Resolve<ISRInputInteractiveManager>().AddInteractiveComponent(crate, "", first);
            first.SetMovePlane(PlaneType.PLANEXY, crate.transform.position);
            first.SetCallBack("mastercontrol0", d => _log.Add(d.m_strType));
            Vector2 grab = new Vector2(20, 20);
            Vector2 from = EventSystem.ScreenPointOf(crate) + grab;
            Input.SimulateMousePosition(from);
            Input.SimulateKey(KeyCode.Mouse0, true);
            Frames(2);
            Input.SimulateMousePosition(from + new Vector2(10, 0));
            Frames(1);

            var second = DependencyInjection.Container.ResolveKeyed<ISRMoveComponent>("Mouse");
            SREventFacade.eventObjManager.GetEventObjectByGameObject(crate).RemoveEventComponent((ISREventComponent)first);
            DependencyInjection.Container.Resolve<ISRInputInteractiveManager>().AddInteractiveComponent(crate, "", second);
            ((ISRDataMigrationBase)second).MigrateData(((ISRDataMigrationBase)first).GetDataToBeMigrate());
            for (int i = 2; i <= 4; i++)
            {
                Input.SimulateMousePosition(from + new Vector2(10 * i, 0));
                Frames(1);
            }
            Input.SimulateKey(KeyCode.Mouse0, false);
            Frames(2);

            Assert.Equal(MoveType.EndMove, _log.Last());
            Assert.False(SRDragObjectInfoCenter.isMoveComActive);
            Assert.True((EventSystem.ScreenPointOf(crate) + grab - (Vector2)Input.mousePosition).magnitude < 2, "off the grab point by " + (EventSystem.ScreenPointOf(crate) + grab - (Vector2)Input.mousePosition));
        }

        private class NoBoundary : IBoundaryLimitAreaSpeedCalculator
        {
            public Vector3 Calculate(Vector3 pOffset) { return pOffset; }
            public void Init(object pData) { }
            public void Update() { }
            public void RefreshBounds() { }
            public void RefreshBounds(Bounds bounds, Vector3 offset) { }
            public void SetBounds(Vector3 center, Vector3 size) { }
        }

        // Job 1 (rotate) and rule (angle range): a drag on a dial with a rotate performance on XY turns it about its Z axis
        // only, the way the pointer goes round it, and never past the range set.
        [Fact]
        public void RotatePerformanceTurnsAboutItsAxisWithinItsRange()
        {
            GameObject dial = Stage("Dial", new Vector2(0, 0));
            int id;
            var rotate = SRPerformanceFacade.CreatePerformance<ISRRotateComponent>(dial, "", out id);
            rotate.SetRotateAxies(RotateType.XY);
            rotate.SetAngleRange(RotateType.XY, -60, 60);
            rotate.SetCallBack("mastercontrol0", d => _log.Add(d.m_strType + " " + dial.transform.localEulerAngles.z.ToString("F1")));
            // 30 px right of the centre, then 30 px up: the pointer has gone 45 degrees round it, anticlockwise.
            Vector2 from = EventSystem.ScreenPointOf(dial) + new Vector2(30, 0);
            Drag(from, new Vector2(0, 30), 1);
            Assert.Equal(new[] { RotateStrType.BeginRotate + " 0.0", RotateStrType.Rotate + " 45.0", RotateStrType.EndRotate + " 45.0" }, _log.Distinct());

            // Again, further round: the dial stops at the top of its range.
            Drag(from, new Vector2(0, 25), 6);
            Vector3 euler = dial.transform.localEulerAngles;
            Assert.Equal(60f, euler.z, 1);
            Assert.Equal(0f, euler.x, 3);
            Assert.Equal(0f, euler.y, 3);
        }

        // Job 1 on a headset, as the input example runs it: its Stage and performances are built once the headset's rig,
        // loaded from its bundle a few frames after the device is active, is there.
        [Fact]
        public void ExampleBuildsItsPerformancesOnAHeadsetOnceItsRigIsThere()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GamesMedia.sln")))
                dir = dir.Parent;
            var player = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "out/UnityPlayer.exe") + "\" --start Examples.ExampleInput BraribexViveInput")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            });
            var errors = new StringBuilder();
            player.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            player.BeginErrorReadLine();
            player.StandardInput.WriteLine("frames 5\nscreen\nquit");
            player.StandardInput.Close();
            string output = player.StandardOutput.ReadToEnd();
            Assert.True(player.WaitForExit(60000));

            lock (errors)
                Assert.DoesNotContain("Exception", output + errors);
            int rig = output.IndexOf("main input created: BraribexViveCamera camera [SRCameraRoot]/Rotater/Slider/Camera (head)");
            int built = output.IndexOf("performances on the Mouse platform: Stage/Crate (move), Stage/Dial (rotate), Stage/Lamp (click)");
            Assert.True(rig >= 0 && built > rig, output);
            Assert.Contains("\nStage/Dial", output);
        }

        // Rule (angle range and axes, the rotate performance's own offsets): the running angle is clamped to the range before
        // each step and written to the axis the rotation type names; an inverted range is refused.
        [Fact]
        public void RotateOffsetsAreClampedAndWrittenToTheirAxis()
        {
            GameObject dial = Stage("Dial", Vector2.zero);
            int id;
            var rotate = (SRPerformanceRotateAgent)SRPerformanceFacade.CreatePerformance<ISRRotateComponent>(dial, "", out id);
            rotate.SetRotateAxies(RotateType.XZ);
            rotate.SetAngleRange(RotateType.XZ, -30, 60);
            rotate.SetAngleRange(RotateType.XZ, 10, 5);
            rotate.SetRotateOffset(50);
            rotate.SetRotateOffset(25);
            Assert.Equal(60f, rotate.LocalEularAngle.y, 3);
            rotate.SetRotateOffset(-10);
            Assert.Equal(50f, rotate.LocalEularAngle.y, 3);
            Assert.Equal(0f, rotate.LocalEularAngle.z, 3);

            rotate.SetRotateAxies(RotateType.YZ);
            rotate.SetRotateOffset(15);
            Assert.Equal(15f, rotate.LocalEularAngle.x, 3);
        }

        // Job 1 (click): a click on an object with a click performance reports a click with the pointer's place.
        [Fact]
        public void ClickPerformanceReportsTheClick()
        {
            GameObject lamp = Stage("Lamp", new Vector2(150, 100));
            int id;
            SRPerformanceFacade.CreatePerformance<ISRClickComponent>(lamp, "", out id)
                .SetCallBack("mastercontrol0", d => _log.Add(d.m_strInteractiveType + " " + d.m_v2ScreenPosition));
            Vector2 at = EventSystem.ScreenPointOf(lamp);
            Input.SimulateMousePosition(at);
            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);

            Assert.Equal(new[] { InteractiveType.Click + " " + at }, _log);
        }

        // Job 2: agents take the current platform's manipulates (Mouse first); switching the platform swaps them on the
        // agents made before; an unknown platform changes nothing.
        [Fact]
        public void PlatformSwitchSwapsTheAgentsManipulates()
        {
            GameObject crate;
            var agent = (SRPerformanceMoveAgent)Crate(out crate);
            Assert.Equal("Mouse", SRPerformanceFacade.PerformanceFactoryMgr.CurrentPlatForm);
            Assert.Equal(new[] { "Mouse" }, agent.manipulates.Keys);

            SRPerformanceFacade.TransformPlatform("VR");
            Assert.Equal(new[] { "VRRay", "VRTrigger" }, agent.manipulates.Keys.OrderBy(k => k));
            SRPerformanceFacade.TransformPlatform("NoSuchPlatform");
            Assert.Equal("VR", SRPerformanceFacade.PerformanceFactoryMgr.CurrentPlatForm);
            Assert.Equal(new[] { "VRRay", "VRTrigger" }, agent.manipulates.Keys.OrderBy(k => k));
        }

        // Job 5: a global key callback is told when its key goes down and up; a click on nothing reaches the blank-click callback.
        [Fact]
        public void GlobalKeyAndBlankClickCallbacks()
        {
            SRPerformanceFacade.AddKeysClick(new HashSet<VLKeyCode> { VLKeyCode.Space }, d => _log.Add(d.m_strType));
            SRPerformanceFacade.AddClickBlank("mastercontrol0", d => _log.Add("blank"));
            Frames(1);
            Input.SimulateKeyPress(KeyCode.Space);
            Frames(3);
            Assert.Equal(new[] { "KeysDown", "KeysUp" }, _log);

            Input.SimulateMousePosition(new Vector2(10, 10));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            // A single click is told once the time for a second one has passed.
            Frames(60);
            Assert.Equal(new[] { "KeysDown", "KeysUp", "blank" }, _log);
        }

        // Rule (held keys): two key callbacks held together are each told their own hold time.
        [Fact]
        public void TwoHeldKeysEachReportTheirOwnHoldTime()
        {
            var up = new Dictionary<VLKeyCode, float>();
            foreach (VLKeyCode key in new[] { VLKeyCode.Space, VLKeyCode.B })
                SRPerformanceFacade.AddKeysClick(new HashSet<VLKeyCode> { key }, d => { if (d.m_strType == "KeysUp") up[key] = d.m_fContinueTime; });
            Frames(1);
            // The input module tells one key going down (or up) a frame.
            Input.SimulateKey(KeyCode.Space, true);
            Frames(1);
            Input.SimulateKey(KeyCode.B, true);
            Frames(30);
            Input.SimulateKey(KeyCode.Space, false);
            Frames(1);
            Input.SimulateKey(KeyCode.B, false);
            Frames(2);
            Assert.Equal(0.5f, up[VLKeyCode.Space], 1);
            Assert.Equal(0.5f, up[VLKeyCode.B], 1);
        }

        // Job 5: an axis-key callback (the axis config loaded by the input system's start) is silent until a key of its
        // axis goes down, then told of the press and the release.
        [Fact]
        public void AxisKeyCallbackWaitsForItsAxisKey()
        {
            SRPerformanceFacade.AddAxisKeyClick(new HashSet<string> { "Horizontal" }, d => _log.Add(d.m_strType));
            Frames(3);
            Assert.Empty(_log);
            Input.SimulateKeyPress(KeyCode.A);
            Frames(3);
            Assert.Equal(new[] { "KeysDown", "KeysUp" }, _log);
        }

        // Job 4: for each device key the substance factory gives a role, a role control and a camera control (for another
        // key, none); the role control, on the role's object, walks the role on the move axes (D: to its right).
        [Fact]
        public void SubstanceFactoryGivesARoleThatItsControlWalks()
        {
            var factory = SRSubstanceFactory.Instance;
            foreach (string device in new[] { "SRUnityInput", "BraribexViveInput" })
            {
                Assert.NotNull(factory.CreateRPG(device));
                Assert.NotNull(factory.CreateRPGCtrl(device));
                Assert.NotNull(factory.CreateCameraCtrl(device));
            }
            Assert.Null(factory.CreateRPG("GearInput"));

            ISRRpgRole role = factory.CreateRPG("SRUnityInput");
            var hero = new GameObject("Hero");
            role.SetRole(hero);
            role.Init();
            ISRRpgRoleControl control = factory.CreateRPGCtrl("SRUnityInput");
            DependencyInjection.Container.Resolve<ISRInputInteractiveManager>().AddInteractiveComponent(hero, "", control);
            control.SetControlObject(role);
            control.MoveSpeed = 6;
            Input.SimulateKey(KeyCode.D, true);
            Frames(10);
            Input.SimulateKey(KeyCode.D, false);
            Frames(2);
            // 6 a second for 10 frames of 1/60 s.
            Assert.Equal(1f, hero.transform.position.x, 3);
            Assert.Equal(0f, hero.transform.position.z, 3);
        }

        // Job 3 (focus): a focus performance made through the facade brings the camera, on a double click on its object, to
        // its focus distance before it; a single click leaves the camera.
        [Fact]
        public void CameraFocusMadeThroughTheFacadeFocusesOnADoubleClick()
        {
            GameObject globe = Stage("Globe", new Vector2(150, 0));
            int id;
            ISRCameraFocus focus = SRPerformanceFacade.CreatePerformance<ISRCameraFocus>(globe, "", out id);
            Assert.NotEqual(0, id);
            focus.SetFocusDistance(2);
            Transform cam = SRVLInputManager.deviceMainInput.CameraGameObject.transform;
            Vector3 before = cam.position;
            Input.SimulateMousePosition(EventSystem.ScreenPointOf(globe));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);
            Assert.Equal(before, cam.position);

            Input.SimulateKeyPress(KeyCode.Mouse0);
            Frames(3);
            Assert.True((cam.position - (globe.transform.position - cam.forward * 2)).magnitude < 0.001f, "camera at " + cam.position + ", globe at " + globe.transform.position);
        }

        // Rule (climbing): with climbing on for all, an object moved over a box collider is lifted to stand on it, and never
        // sinks below the table height; an ignored object, or climbing off, leaves the move as it is.
        [Fact]
        public void ClimbingLiftsOntoBoxesUnlessOffOrIgnored()
        {
            var box = new GameObject("Table");
            box.transform.position = new Vector3(2, 0.5f, 0);
            box.AddComponent<BoxCollider>().size = Vector3.one;
            var cup = new GameObject("Cup");
            cup.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            cup.transform.position = new Vector3(0, 0.1f, 0);
            var climb = DependencyInjection.Container.Resolve<IClimbSpeedCalculator>();
            climb.Init(new ClimbInitData { gameObject = cup, offsetY = 0, detectBounds = new Bounds(cup.transform.position, cup.GetComponent<BoxCollider>().size) });

            SRPerformanceFacade.PerformanceFactoryMgr.GlobalEnableClimb = true;
            Assert.Equal(new Vector3(2, 1, 0), climb.Calculate(new Vector3(2, 0, 0)));
            Assert.Equal(new Vector3(-1, 0, 0), climb.Calculate(new Vector3(-1, -0.5f, 0)));

            ISREventObject table;
            SREventFacade.eventObjManager.BindEventObject(box, out table);
            climb.AddIgnoreObject(table);
            Assert.Equal(new Vector3(2, 0, 0), climb.Calculate(new Vector3(2, 0, 0)));
            climb.ClearIgnoreList();
            climb.SetClimbEnable(false);
            Assert.Equal(new Vector3(2, 0, 0), climb.Calculate(new Vector3(2, 0, 0)));
            climb.SetClimbEnable(true);
            SRPerformanceFacade.PerformanceFactoryMgr.GlobalEnableClimb = false;
            Assert.Equal(new Vector3(2, 0, 0), climb.Calculate(new Vector3(2, 0, 0)));
        }

        // Job 3 (pan): the camera control agent, its move on, moves the device camera on the move axes as the keys are held
        // (W forward, D right, A left, along the world's axes), through its Mouse manipulate's late update.
        [Fact]
        public void CameraControlMovesTheCameraOnWDA()
        {
            int id;
            var control = SRPerformanceFacade.CreatePerformance<ISRCameraControl>(new GameObject("CameraControl"), "", out id);
            IMinoLixMainInput device = SRVLInputManager.deviceMainInput;
            Assert.True(control.SetControlObject(device));
            control.EnableMove = true;
            control.EnableWorldSpaceMove = true;
            Transform cam = device.CameraGameObject.transform;
            Vector3 start = cam.position;
            Frames(1);

            Input.SimulateKey(KeyCode.W, true);
            Frames(5);
            Input.SimulateKey(KeyCode.W, false);
            Frames(2);
            Vector3 forward = cam.position - start;
            Assert.True(forward.z > 0.01f && Mathf.Abs(forward.x) < 1e-4f, "W moved " + forward);
            Input.SimulateKey(KeyCode.D, true);
            Frames(5);
            Input.SimulateKey(KeyCode.D, false);
            Frames(2);
            Assert.True(cam.position.x - start.x > 0.01f, "D moved " + (cam.position - start));
            Input.SimulateKey(KeyCode.A, true);
            Frames(10);
            Input.SimulateKey(KeyCode.A, false);
            Frames(2);
            Assert.True(cam.position.x - start.x < -0.01f, "A moved " + (cam.position - start));
        }

        // Job 3 (self rotate): under self control the camera pitches on its vertical rotate axis (up arrow) by speed times frame time,
        // as far with the view limit off as with it on (well inside the limit).
        [Fact]
        public void SelfControlPitchesAlikeWithOrWithoutTheViewLimit()
        {
            int id;
            var control = SRPerformanceFacade.CreatePerformance<ISRCameraControl>(new GameObject("CameraControl"), "", out id);
            Assert.True(control.SetControlObject(SRVLInputManager.deviceMainInput));
            control.EnableRotate = true;
            control.EnableSelfControl = true;
            Assert.True(control.SetVRotateAxis("Orbit Y"));
            Transform cam = SRVLInputManager.deviceMainInput.CameraGameObject.transform;
            var pitches = new List<float>();
            foreach (bool limit in new[] { true, false })
            {
                control.EnableLimitView = limit;
                float start = cam.eulerAngles.x;
                Input.SimulateKey(KeyCode.UpArrow, true);
                Frames(6);
                Input.SimulateKey(KeyCode.UpArrow, false);
                Frames(2);
                pitches.Add(Mathf.DeltaAngle(start, cam.eulerAngles.x));
            }
            Assert.True(pitches[0] > 0.01f, "limited pitch " + pitches[0]);
            Assert.Equal(pitches[0], pitches[1], 3);
        }

        // Job 3 (bind): on the VR platform the camera control agent, given a camera object, controls the device input that
        // takes that camera.
        [Fact]
        public void CameraControlBindsACameraObjectOnVR()
        {
            SRPerformanceFacade.TransformPlatform("VR");
            int id;
            var control = SRPerformanceFacade.CreatePerformance<ISRCameraControl>(new GameObject("CameraControl"), "", out id);
            var camera = new GameObject("Camera").AddComponent<Camera>();
            Assert.True(control.SetControlObject(camera.gameObject));
            Assert.True(control.IsInitFinish);
            Assert.Same(SRVLInputManager.deviceMainInput, control.SRCamera);
            Assert.Same(camera.gameObject, SRVLInputManager.deviceMainInput.CameraGameObject);
        }

        // Job 3 (cursor): a cursor agent on an object shows its Enter cursor while the pointer is over it and its Click
        // cursor while pressed there, and takes them away when released and left.
        [Fact]
        public void CursorAgentShowsItsCursorsOverItsObject()
        {
            GameObject lamp = Stage("Lamp", new Vector2(150, 100));
            CursorUtility.Instance.AddCursor("lampHand", new CursorInfo(null, new PCInfo("hand.png", Vector2.zero), 1));
            CursorUtility.Instance.AddCursor("lampPress", new CursorInfo(null, new PCInfo("press.png", Vector2.zero), 2));
            int id;
            var cursor = SRPerformanceFacade.CreatePerformance<ISRCursorComponent>(lamp, "", out id);
            cursor.Set("Enter", "lampHand");
            cursor.Set("Click", "lampPress");
            Input.SimulateMousePosition(new Vector2(5, 5));
            Frames(2);
            Assert.Null(CursorUtility.Instance.currentCursor(cursor.GetHandIndex()));

            Input.SimulateMousePosition(EventSystem.ScreenPointOf(lamp));
            Frames(2);
            Assert.Equal("lampHand", CursorUtility.Instance.currentCursor(cursor.GetHandIndex()));
            Input.SimulateKey(KeyCode.Mouse0, true);
            Frames(2);
            Assert.Equal("lampPress", CursorUtility.Instance.currentCursor(cursor.GetHandIndex()));
            Input.SimulateKey(KeyCode.Mouse0, false);
            Frames(2);
            Assert.Equal("lampHand", CursorUtility.Instance.currentCursor(cursor.GetHandIndex()));
            Input.SimulateMousePosition(new Vector2(5, 5));
            Frames(2);
            Assert.Null(CursorUtility.Instance.currentCursor(cursor.GetHandIndex()));
        }

        // Rule (key speeds): a property's speed starts at its move speed and grows by its added speed while it has a
        // direction; with none, it drops back and nothing moves.
        [Fact]
        public void KeyMoveSpeedAcceleratesWhileHeld()
        {
            var speed = new SRKeyMoveSpeed();
            speed.SpeedInit();
            speed.SetMoveSpeed(new Vector3(1, 0, 0), new Vector3(2, 0, 0), "Positon");
            speed.SetMoveDirection(Vector3.right, "Positon");
            speed.SpeedProcess(0.5f);
            Assert.Equal(0.5f, speed.GetSpeedChangedOffset("Positon").x, 3);
            speed.SpeedProcess(0.5f);
            Assert.Equal(1f, speed.GetSpeedChangedOffset("Positon").x, 3);
            Assert.Equal(new Vector3(1, 0, 0) * 1f + new Vector3(2, 0, 0) * 0.5f, speed.GetTransformOffsetByTime("Positon", 1));

            speed.SetMoveDirection(Vector3.zero, "Positon");
            speed.SpeedProcess(0.5f);
            Assert.Equal(Vector3.zero, speed.GetSpeedChangedOffset("Positon"));
            speed.SetMoveDirection(Vector3.left, "Positon");
            speed.SpeedProcess(0.5f);
            Assert.Equal(-0.5f, speed.GetSpeedChangedOffset("Positon").x, 3);
        }
    }
}
