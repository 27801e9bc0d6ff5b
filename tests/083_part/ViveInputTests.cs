using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.ViveInputTests
{
    public class ViveInputTests
    {
        public ViveInputTests()
        {
            InputKit.Reset();
        }

        // Job 1: activating the Vive input adds its rig, key codes and cursor, and names its keys in the PC key table.
        [Fact]
        public void ActivationAddsRigKeysAndCursorAndNamesTheKeys()
        {
            InputKit.Activate("BraribexViveInput", 2);
            var parts = SRVLInputManager.GetActiveDevicePartManager();

            Assert.IsType<BraribexViveCamera>(parts.GetDevicePartByType<IMinoLixMainInput>());
            Assert.IsType<BraribexViveKeyCode>(parts.GetDevicePartByType<IMinoLixKeyCode>());
            Assert.NotNull(SRVLInputManager.GetSRCursor());
            Assert.Contains("BRARIBEX_R_Grip", SRVLKeyName.pcKeyName);
            Assert.Equal(16, SRVLInputManager.GetVLKeyCode().Length);
        }

        // Job 2: a controller button is down, then up, a frame each; a touchpad press at its top is the D-pad up.
        [Fact]
        public void ButtonsAndTouchpadDirections()
        {
            InputKit.Activate("BraribexViveInput", 2);
            InputKit.Frame();

            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick1Button2, VLKeyCode.BRARIBEX_L_Grip));
            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick2Button0 + SteamVR_Controller.TouchpadUp, VLKeyCode.BRARIBEX_R_Dpad_Up));
            InputKit.Press(KeyCode.Joystick2Button0 + SteamVR_Controller.TouchpadUp);
            InputKit.Frame();
            Assert.True(SRVLInputManager.GetKeyDown("BRARIBEX_R_Axis_0"));
            Assert.False(SRVLInputManager.GetKeyDown(VLKeyCode.BRARIBEX_L_Dpad_Up));
        }

        // Job 2: a touch exactly on the pad's horizontal axis falls between the D-pad sectors: the press reports no direction.
        [Fact]
        public void TouchOnTheAxisReportsNoDirection()
        {
            InputKit.Activate("BraribexViveInput", 2);
            InputKit.Frame();
            SteamVR_Controller.Input(1).SetAxis(new Vector2(-1, 0));
            try
            {
                InputKit.Press(KeyCode.Joystick1Button8);
                InputKit.Frame();
                Assert.True(SRVLInputManager.GetKeyDown(VLKeyCode.BRARIBEX_L_Axis_0));
                Assert.False(SRVLInputManager.GetKeyDown(VLKeyCode.BRARIBEX_L_Dpad_Left));

                SteamVR_Controller.Input(1).SetAxis(new Vector2(-1, 0.2f));
                InputKit.Press(KeyCode.Joystick1Button8);
                InputKit.Frame();
                Assert.True(SRVLInputManager.GetKeyDown(VLKeyCode.BRARIBEX_L_Dpad_Left));
            }
            finally
            {
                SteamVR_Controller.Input(1).SetAxis(null);
            }
        }

        // Job 3: pads 1 and 2 are the left and right controllers, found by name each frame.
        [Fact]
        public void PadsAreTheLeftAndRightControllers()
        {
            InputKit.Activate("BraribexViveInput", 2);
            InputKit.Frame();
            var left = GameObject.Find("[SRCameraRoot]/Rotater/Slider/Controller (left)");
            var right = GameObject.Find("[SRCameraRoot]/Rotater/Slider/Controller (right)");

            Assert.Same(left, SRVLInputManager.GetGamePad(1).gameobject);
            Assert.Same(right, BraribexViveDevice.Instance.GetMoveGameObject(2));
            Assert.Equal(1, SRVLInputManager.GetPadIndex(left.transform));
            Assert.Equal(2, SRVLInputManager.GetPadIndex(right.transform));
            Assert.Equal(-1, SRVLInputManager.GetPadIndex(Camera.main.transform));
        }

        // Job 4: a device bundle under the resource root loads by its folder and name.
        [Fact]
        public void BundleLoadsFromTheResourceRoot()
        {
            GameObject rig = null;
            BraribexViveDevice.Instance.LoadAssetBundleByArc<GameObject>("SRInputDeviceLib/BraribexViveInput/ControllerAb/", "[CameraRig].assetbundle", go => rig = go);

            Assert.True(InputKit.Until(() => rig != null));
            Assert.Equal("[CameraRig]", rig.name);
        }
    }
}
