using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.GearInputTests
{
    public class GearInputTests
    {
        public GearInputTests()
        {
            InputKit.Reset();
        }

        // Job 1: activating Gear VR loads its rig from the GearVR bundle as [SRCameraRoot], its camera the main camera.
        [Fact]
        public void ActivationLoadsTheRigFromItsBundle()
        {
            // A listener of the finished device init (as the camera rigs) places the rig's slider.
            bool placed = false;
            System.Action sdk = () => placed = SRVLInputManager.deviceMainInput.SetSlider(Vector3.forward, true);
            MinoLixInputListener.OnDeviceInitFinish += sdk;
            try { InputKit.Activate("GearInput"); }
            finally { MinoLixInputListener.OnDeviceInitFinish -= sdk; }
            var rig = SRVLInputManager.deviceMainInput;
            Assert.True(placed);
            Assert.Equal(Vector3.forward, rig.GetSlider(true));

            Assert.Equal("[SRCameraRoot]", rig.Root.name);
            Assert.Same(Camera.main, rig.CameraComponent);
            Assert.Equal("[SRCameraRoot]/Rotater/Slider/CenterEyeAnchor", PlayerLoopRunner.PathOf(rig.CameraGameObject));
            Assert.Equal("GearVR", SRVLInputManager.VRSdkName("GearInput"));
        }

        // Job 2: the rig moves and turns, looks at a target, and its gaze raycasters follow the raycaster switch.
        [Fact]
        public void RigMovesTurnsAndSwitchesItsRaycasters()
        {
            InputKit.Activate("GearInput");
            InputKit.Frame();
            var rig = SRVLInputManager.deviceMainInput;
            rig.SetRootPosition(new Vector3(1, 2, 3));
            rig.SetSlider(new Vector3(0, 0, 1), true);
            rig.SetRotator(new Vector3(0, 180, 0));

            Assert.True(Vector3.Distance(new Vector3(1, 2, 2), rig.CameraGameObject.transform.position) < 1e-4f);
            rig.LookAt(new Vector3(1, 2, 10));
            Assert.Equal(1f, (rig.GetQuaternionRotator() * Vector3.forward).z, 3);
            Assert.True(rig.Raycaster(SRRaycastMode.UGUI).enabled);
            rig.EnableRaycaster = false;
            Assert.False(rig.Raycaster(SRRaycastMode.UGUI).enabled);
            Assert.False(rig.Raycaster(SRRaycastMode.COLLIDER).enabled);
        }

        // Job 3: the headset's buttons are polled each frame and only their held state is reported; there are no controllers.
        [Fact]
        public void HeadsetButtonsAreHeldStateOnlyAndThereAreNoControllers()
        {
            InputKit.Activate("GearInput");
            InputKit.Press(KeyCode.Joystick3Button1);
            InputKit.Frame();

            Assert.Equal("-h-", InputKit.State(VLKeyCode.OVRInput_Button_One));
            Assert.True(SRVLInputManager.GetKey(VLKeyCode.SRInput_ButtonEnter));
            InputKit.Frame();
            Assert.Equal("---", InputKit.State(VLKeyCode.OVRInput_Button_One));
            Assert.Null(SRVLInputManager.GetGamePad(1));
            Assert.Equal(-1, SRVLInputManager.GetPadIndex(SRVLInputManager.deviceMainInput.CameraGameObject.transform));
        }
    }
}
