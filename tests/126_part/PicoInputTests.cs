using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.PicoInputTests
{
    public class PicoInputTests
    {
        public PicoInputTests()
        {
            InputKit.Reset();
        }

        // Job 1: activating the Pico input registers its camera rig and then the controller as pad 1.
        [Fact]
        public void ActivationRegistersTheRigAndTheControllerPad()
        {
            InputKit.Activate("MinoLixPicoGoblinInput", 1);

            Assert.IsType<PicoGoblinCamera>(SRVLInputManager.deviceMainInput);
            Assert.Equal("[SRCameraRoot]/Rotater/Slider/PvrController", PlayerLoopRunner.PathOf(SRVLInputManager.GetGamePad(1).gameobject));
            Assert.Equal(9, SRVLInputManager.GetVLKeyCode().Length);
        }

        // Job 2: the touchpad clicked to one side is that direction's key, by code and by name; the side buttons are
        // read as they are; a touchpad press with no direction is none of the touchpad keys.
        [Fact]
        public void TouchpadDirectionsAndButtons()
        {
            InputKit.Activate("MinoLixPicoGoblinInput", 1);
            InputKit.Frame();

            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick1Button0 + Pvr_UnitySDKAPI.Controller.TouchpadLeft, VLKeyCode.PicoTouchPadLeft));
            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick1Button3, VLKeyCode.PicoVolumeUp));
            InputKit.Press(KeyCode.Joystick1Button0 + Pvr_UnitySDKAPI.Controller.TouchpadDown);
            InputKit.Frame();
            Assert.Equal("dh-", InputKit.State("pico_TouchPadDown"));
            Assert.True(SRVLInputManager.anyKeyDown);
            InputKit.Frame();
            InputKit.Press(KeyCode.Joystick1Button2);
            InputKit.Frame();
            foreach (var key in new[] { VLKeyCode.PicoTouchPad, VLKeyCode.PicoTouchPadUp, VLKeyCode.PicoTouchPadDown, VLKeyCode.PicoTouchPadLeft, VLKeyCode.PicoTouchPadRight })
                Assert.Equal("---", InputKit.State(key));
        }

        // Job 3: the controller is found by its name each frame, and its hand picks which controller's buttons count.
        [Fact]
        public void ControllerIsFoundByNameAndItsHandPicksTheButtons()
        {
            InputKit.Activate("MinoLixPicoGoblinInput", 1);
            InputKit.Frame();
            var controller = GameObject.Find("[SRCameraRoot]/Rotater/Slider/PvrController");
            Assert.Equal(1, SRVLInputManager.GetPadIndex(controller.transform));

            controller.GetComponent<Pvr_Controller>().handness = Pvr_Controller.UserHandNess.Left;
            InputKit.Frame();
            Assert.Equal("--- --- ---", InputKit.Tap(KeyCode.Joystick1Button5, VLKeyCode.PicoKeyTrigger));
            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick2Button5, VLKeyCode.PicoKeyTrigger));
        }
    }
}
