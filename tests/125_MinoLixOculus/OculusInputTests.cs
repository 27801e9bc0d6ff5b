using System.Collections.Generic;
using System.Linq;
using MinoLixOculus;
using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.OculusInputTests
{
    public class OculusInputTests
    {
        public OculusInputTests()
        {
            InputKit.Reset();
        }

        private static void Start()
        {
            InputKit.Activate("MinoLixOculusInput", 2);
            Assert.True(InputKit.Until(() => MinoLixOculusCamera.RHand != null), "the rig's hands did not load");
        }

        // Job 1: with no part layout the Oculus input starts from its defaults: camera, key codes, left pad 1, right pad 2.
        [Fact]
        public void DefaultStartRegistersCameraKeysAndTwoPads()
        {
            Start();
            var parts = SRVLInputManager.GetActiveDevicePartManager();

            Assert.IsType<MinoLixOculusCamera>(parts.GetDevicePartByType<IMinoLixMainInput>());
            Assert.IsType<MinoLixOculus.MinoLixOculusKeyCode>(parts.GetDevicePartByType<IMinoLixKeyCode>());
            Assert.Equal(new[] { 1, 2 }, parts.GetDevicePartsByType<IMinoLixGamePad>().Cast<IMinoLixGamePad>().Select(p => p.ID));
            Assert.Contains("SRInput_ButtonEnter", SRVLKeyName.pcKeyName);
        }

        // Job 2: the camera is built from the OVRCameraRig bundle with its hand models, follows the headset's mount,
        // and keeps its stereo settings.
        [Fact]
        public void CameraRigHandsMountAndStereo()
        {
            Start();
            var rig = SRVLInputManager.deviceMainInput;
            var mounts = new List<bool>();
            MinoLixInputListener.OnHelmetState = mounts.Add;
            try
            {
                OVRManager.SimulateHMDMounted(false);
                OVRManager.SimulateHMDMounted(true);
            }
            finally
            {
                MinoLixInputListener.OnHelmetState = null;
            }

            Assert.NotNull(rig.Root.GetComponent<OVRCameraRig>());
            Assert.NotNull(rig.Root.GetComponent<OVRManager>());
            Assert.Equal("[SRCameraRoot]/Rotater/RightHandAnchor/RightControllerPf(Clone)", PlayerLoopRunner.PathOf(MinoLixOculusCamera.RHand));
            Assert.Equal(new[] { false, true }, mounts);
            rig.SetStereoSeparation(0.064f);
            Assert.Equal(0.064f, rig.GetStereoSeparation());
        }

        // Job 3: the pads are the hand anchors: their rays start there and the anchors are found as pads 1 and 2.
        [Fact]
        public void PadsAreTheHandAnchors()
        {
            Start();
            MinoLixOculusCamera.LeftHandAnchor.transform.position = new Vector3(-0.3f, 1, 0.2f);
            var left = SRVLInputManager.GetGamePad(1);

            Assert.Same(MinoLixOculusCamera.LeftHandAnchor, left.gameobject);
            Assert.Equal(new Vector3(-0.3f, 1, 0.2f), left.GetGamePadRay().Value.origin);
            Assert.Equal(2, SRVLInputManager.GetPadIndex(MinoLixOculusCamera.RightHandAnchor.transform));
            GameObject cursor = null;
            left.GetCursor(c => cursor = c);
            Assert.True(InputKit.Until(() => cursor != null));
            Assert.Same(MinoLixOculusCamera.LeftHandAnchor.transform, cursor.transform.parent);
        }

        // Job 4: a Touch button is down, then up, a frame each, by code and by name; A is also the input layer's confirm.
        [Fact]
        public void TouchButtonsAreReadByCodeAndName()
        {
            Start();

            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick2Button1, VLKeyCode.OVRInput_Button_One));
            InputKit.Press(KeyCode.Joystick1Button3);
            InputKit.Frame();
            Assert.Equal("dh-", InputKit.State("OVRInput_Button_Three"));
            Assert.False(SRVLInputManager.GetKey(VLKeyCode.SRInput_ButtonEnter));
            InputKit.Press(KeyCode.Joystick2Button1);
            InputKit.Frame();
            Assert.True(SRVLInputManager.GetKeyDown(VLKeyCode.SRInput_ButtonEnter));
        }
    }
}
