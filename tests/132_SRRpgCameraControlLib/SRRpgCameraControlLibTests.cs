using MinoLix.VLEventSystems;
using SRInputEventSystemLib;
using SRRpgCameraControlLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.SRRpgCameraControlLibTests
{
    public class SRRpgCameraControlLibTests
    {
        private readonly GameObject _player;
        private readonly SRRpgCameraControlLib.ISRCameraControl _control; // 131 holds an ISRCameraControl of its own in the global namespace
        private readonly ISRCameraRig _rig;

        /// <summary>
        /// The input system on the desktop device with 130's axis config, and a camera control on the default rig
        /// centred (third person, 6 behind) on a Player, as a program sets it up.
        /// </summary>
        public SRRpgCameraControlLibTests()
        {
            // The facade's managers come from the container, which each test builds anew.
            SREventFacade.eventObjManager.CleanAllEventObjects();
            SREventFacade.axisManager = null;
            SREventFacade.GestureMgr = null;
            InputKit.Reset();
            SREventFacade.PlaybackInputModule.StartSystem("SRUnityInput");
            _player = new GameObject("Player");
            SRCameraModuleFacade.Init();
            _control = SRCameraModuleFacade.cameraControlManager.Create("Default");
            _rig = SRCameraModuleFacade.cameraRigFactory.Create("SRDefaultCameraRig");
            _control.SetCameraRig(_rig);
            _rig.centerGameObject = _player;
            _rig.cameraType = SRECameraType.ThirdPerson;
            _rig.theoryPosition = new Vector3(0, 0, -6);
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                PlayerLoopRunner.RunFrame();
        }

        /// <summary>Holds the key for the given frames, then lets it go.</summary>
        private static void Hold(KeyCode key, int frames)
        {
            Input.SimulateKey(key, true);
            Frames(frames);
            Input.SimulateKey(key, false);
            Frames(2);
        }

        // Jobs 1, 3 and 5: the camera control, made active, follows its target as a character controller moves it.
        [Fact]
        public void RigFollowsTheMovedTarget()
        {
            int? id;
            var target = new SRTargetObject();
            target.SetTarget(_player);
            var follow = _control.AddCameraAction<ISRCameraFollowPosition>("Default", out id);
            follow.SetFollowTarget(target);
            follow.enable = true;
            _control.Active();
            var body = SRCameraModuleFacade.characterControllerFactory.CreateCharacterController<ISRU3DCharacterController>();
            body.SetControlObject(_player);
            body.enabled = true;

            body.Move(new Vector3(3, 0, 1));
            Frames(2);

            Assert.Equal(new Vector3(3, 0, 1), _player.transform.position);
            // Third person: the rig stays on the player, the camera 6 behind it (the rig's theoryPosition, on its slider).
            Assert.Equal(new Vector3(3, 0, 1), _rig.rootPosition);
            Assert.Equal(new Vector3(3, 0, -5), _rig.camera.transform.position);
            Assert.Equal("SRCameraControlModule", ((SREventComponent)_control).gameobject.name);
        }

        // Job 3: the orbit turns the rig on its axes (arrow keys), and with a limited view keeps the pitch within the
        // angle range, however long the key is held; the yaw is not limited.
        [Fact]
        public void OrbitKeepsThePitchWithinItsRange()
        {
            int? id;
            var rotate = _control.AddCameraAction<ISRCameraRotate>("Default", out id);
            rotate.SetRightAxisName("Orbit X");
            rotate.SetUpAxisName("Orbit Y");
            rotate.rightAxisSpeed = rotate.upAxisSpeed = 900;
            rotate.limiteView = true;
            rotate.SetAngleRange(-10, 40);
            rotate.enable = true;
            _control.Active();
            Frames(1);

            Hold(KeyCode.RightArrow, 8);
            Assert.Equal(120f, _rig.rotaterLocalEulerAngles.y, 1);
            Hold(KeyCode.UpArrow, 8);
            Assert.Equal(40f, _rig.rotaterLocalEulerAngles.x, 1);
            Hold(KeyCode.DownArrow, 8);
            Assert.Equal(350f, _rig.rotaterLocalEulerAngles.x, 1);
        }

        // Job 3: the zoom moves the camera along the rig and stops at the ends of its range.
        [Fact]
        public void ZoomStopsAtItsRange()
        {
            int? id;
            var zoom = _control.AddCameraAction<ISRCameraZoom>("Default", out id);
            zoom.SetZoomAxis("Zoom");
            zoom.speed = 60;
            zoom.rub = 60;
            zoom.limiteDistance = true;
            zoom.SetZoomRange(2, 12);
            zoom.enable = true;
            _control.Active();
            Frames(1);

            Hold(KeyCode.Minus, 1);
            Assert.InRange(_rig.sliderLocalPostion.z, -12f, -6.01f);
            Hold(KeyCode.Minus, 10);
            Assert.Equal(-12f, _rig.sliderLocalPostion.z, 2);
            Hold(KeyCode.Equals, 20);
            Assert.Equal(-2f, _rig.sliderLocalPostion.z, 2);
        }

        /// <summary>A trajectory over the given points in half a second, played on its action player.</summary>
        private static GameObject Fly(string name, params Vector3[] path)
        {
            var target = new GameObject(name);
            target.transform.position = path[0];
            var trajectory = (ICameraActionPreformance)SRCameraActionFactoryMgr.CreatActionPerformanceInstance<ICameraActionPreformance>();
            trajectory.SetTarget(target, new System.Collections.Generic.List<Vector3>(path), 0.5f);
            trajectory.OnFinishAction(() => target.name += " finished");
            SRCameraActionFactoryMgr.GetCameraActionPlayer(SRCameraActionFactoryMgr.CreateCameraActionPlayer(trajectory)).Play();
            return target;
        }

        // Job 4: with no camera control (none made, or all destroyed), a trajectory flies its target along its path and
        // reports finished at the end, and an action beside it keeps running; with one active on a rig, it flies the same.
        [Fact]
        public void TrajectoryMovesItsTargetWithOrWithoutACameraControl()
        {
            SRCameraModuleFacade.cameraControlManager.Destroy();
            GameObject box = Fly("Box", Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 2));
            GameObject ball = Fly("Ball", Vector3.zero, new Vector3(0, 3, 0));
            Frames(60);
            Assert.Equal("Box finished", box.name);
            Assert.Equal(new Vector3(4, 0, 2), box.transform.position);
            Assert.Equal("Ball finished", ball.name);
            Assert.Equal(new Vector3(0, 3, 0), ball.transform.position);

            SRCameraModuleFacade.Init();
            var control = SRCameraModuleFacade.cameraControlManager.Create("Default");
            control.SetCameraRig(_rig);
            control.Active();
            box = Fly("Box", Vector3.zero, new Vector3(4, 0, 0));
            Frames(15);
            Assert.InRange(box.transform.position.x, 0.5f, 3.5f);
            Frames(45);
            Assert.Equal("Box finished", box.name);
            Assert.Equal(new Vector3(4, 0, 0), box.transform.position);

            // a path of no length holds its target where it is
            GameObject still = Fly("Still", new Vector3(1, 2, 3), new Vector3(1, 2, 3));
            Frames(15);
            Assert.Equal(new Vector3(1, 2, 3), still.transform.position);
        }

        // Job 2: in first person a rig's root sits on its centre object plus the theory offset, however often it is set.
        [Fact]
        public void FirstPersonRigTakesTheTheoryOffsetOnce()
        {
            _player.transform.position = new Vector3(1, 0, 2);
            foreach (var rig in new[] { _rig, SRCameraModuleFacade.cameraRigFactory.Create("MinoLixCameraRig") })
            {
                rig.centerGameObject = _player;
                rig.cameraType = SRECameraType.FirstPerson;
                rig.theoryPosition = new Vector3(0, 1.5f, 0);
                rig.theoryPosition = new Vector3(0, 1.5f, 0);
                Assert.Equal(new Vector3(1, 1.5f, 2), rig.rootPosition);
            }
        }

        // Job 2: a camera handed to the rig again stays alive as the rig's camera.
        [Fact]
        public void RigKeepsACameraGivenTwice()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            _rig.SetCamera(camera.gameObject);
            _rig.SetCamera(camera.gameObject);
            Assert.True(camera != null);
            Assert.Same(camera, _rig.camera);
        }
    }
}
