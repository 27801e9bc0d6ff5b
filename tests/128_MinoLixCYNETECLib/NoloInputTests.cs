using System.Linq;
using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.NoloInputTests
{
    public class NoloInputTests
    {
        public NoloInputTests()
        {
            InputKit.Reset();
        }

        // Job 1: with no part layout the NOLO input starts from its defaults: key codes, cursor, left pad 1, right pad 2.
        [Fact]
        public void DefaultStartRegistersKeysCursorAndTwoPads()
        {
            InputKit.Activate("MinoLixCYNETECInput", 2);
            var parts = SRVLInputManager.GetActiveDevicePartManager();

            Assert.Equal(18, SRVLInputManager.GetVLKeyCode().Length);
            Assert.NotNull(SRVLInputManager.GetSRCursor());
            Assert.Equal(new[] { 1, 2 }, parts.GetDevicePartsByType<IMinoLixGamePad>().Cast<IMinoLixGamePad>().Select(p => p.ID));
            Assert.Equal("MinoLixCYNETECCamera", SRVLInputManager.deviceMainInput.GetType().Name);
        }

        // Job 2: the rig comes from the NOLO loader's bundle and gets the SDK's manager, tracked devices and base station;
        // the camera is made under the headset.
        [Fact]
        public void RigGetsTheTrackingComponents()
        {
            InputKit.Activate("MinoLixCYNETECInput", 2);
            var root = SRVLInputManager.deviceMainInput.Root;

            Assert.Equal(TurnAroundButtonType.Menu, root.GetComponent<NoloVR_Manager>().turnAroundButtonType);
            Assert.Equal(CYNETECDeviceType.LeftController, root.transform.Find("Rotater/Slider/LeftController").GetComponent<NoloVR_TrackedDevice>().deviceType);
            Assert.Equal(CYNETECDeviceType.Hmd, root.transform.Find("Rotater/Slider/Hmd(camera)").GetComponent<NoloVR_TrackedDevice>().deviceType);
            Assert.NotNull(root.transform.Find("Rotater/Slider/Basestation").GetComponent<NoloVR_BaseStation>());
            Assert.Equal("[SRCameraRoot]/Rotater/Slider/Hmd(camera)/Main Camera", PlayerLoopRunner.PathOf(SRVLInputManager.deviceMainInput.CameraGameObject));
        }

        // Job 3: controller buttons are down, then up, a frame each, by code and by name; a pad's position is its controller's.
        [Fact]
        public void ButtonsAndControllerPoses()
        {
            InputKit.Activate("MinoLixCYNETECInput", 2);
            InputKit.Frame();

            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick1Button1, VLKeyCode.Nolo_Trigger_L));
            InputKit.Press(KeyCode.Joystick2Button4);
            InputKit.Frame();
            Assert.Equal("dh-", InputKit.State("Nolo_Grip_R"));
            var right = SRVLInputManager.GetGamePad(2);
            right.gameobject.transform.position = new Vector3(0.4f, 1.1f, 0.3f);
            Assert.Equal(new Vector3(0.4f, 1.1f, 0.3f), right.GetGamePadPosition());
            Assert.Equal(2, SRVLInputManager.GetPadIndex(right.gameobject.transform));
        }

        // Job 4: the camera follows a tracked object's position each frame.
        [Fact]
        public void CameraFollowsTheTrackedObject()
        {
            InputKit.Activate("MinoLixCYNETECInput", 2);
            var target = new GameObject("Target");
            target.transform.position = new Vector3(2, 1.5f, -1);
            SRVLInputManager.deviceMainInput.SetTrakerGameObject(target);
            InputKit.Frame();

            Assert.Equal(new Vector3(2, 1.5f, -1), SRVLInputManager.deviceMainInput.CameraGameObject.transform.position);
        }
    }
}
