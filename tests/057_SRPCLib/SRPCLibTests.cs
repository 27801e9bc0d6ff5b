using System.Linq;
using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.SRPCLibTests
{
    public class SRPCLibTests
    {
        public SRPCLibTests()
        {
            InputKit.Reset();
        }

        // Job 1: the desktop input registers its main input, touch, cursor and key-code parts, and its pointer is the mouse.
        [Fact]
        public void ActivationRegistersPartsAndPointerFollowsTheMouse()
        {
            InputKit.Activate("SRUnityInput");
            var parts = SRVLInputManager.GetActiveDevicePartManager();
            Assert.IsType<MinoLixPCCamera>(parts.GetDevicePartByType<IMinoLixMainInput>());
            Assert.IsType<SRPCLib.SRPCTouch>(parts.GetDevicePartByType<IMinoLixTouch>());
            Assert.IsType<SRPCLib.SRCursor>(SRVLInputManager.GetSRCursor());
            Assert.IsType<MinoLixPCKeyCode>(parts.GetDevicePartByType<IMinoLixKeyCode>());
            Assert.True(SRVLInputManager.IsSurportMouse());

            Input.SimulateMousePosition(new Vector3(30, 40, 0));
            InputKit.Frame();
            Assert.Equal(new Vector3(30, 40, 0), SRVLInputManager.ScreenPointPosition);
        }

        // Job 2: with no main camera the rig makes one and builds root > rotator > slider > puppet; moving the slider
        // and turning the rotator carry the camera.
        [Fact]
        public void RigMakesTheCameraAndCarriesIt()
        {
            InputKit.Activate("SRUnityInput");
            var rig = SRVLInputManager.deviceMainInput;
            Assert.Same(Camera.main, rig.CameraComponent);
            Assert.NotNull(GameObject.Find("[SRCameraRoot]/SRCameraRotator/SRCameraSlider/SRPCCameraPuppet"));

            rig.TranslateSlider(new Vector3(0, 0, -3), true);
            Assert.Equal(new Vector3(0, 0, -3), rig.CameraGameObject.transform.position);
            rig.SetRotator(new Vector3(0, 90, 0));
            Assert.Equal(1f, rig.CameraGameObject.transform.forward.x, 3);
            rig.LookAt(new Vector3(0, 0, 10));
            Assert.Equal(1f, rig.GetForwardDir().z, 3);
        }

        // Job 2: a tagged main camera in the scene is taken over, not replaced.
        [Fact]
        public void RigTakesOverTheSceneCamera()
        {
            var own = new GameObject("Scene Camera").AddComponent<Camera>();
            own.tag = "MainCamera";
            InputKit.Activate("SRUnityInput");

            Assert.Same(own, SRVLInputManager.deviceMainInput.CameraComponent);
            Assert.Null(GameObject.Find("Main Camera"));
        }

        // Job 3: the PC keys answer by code and by their names (Mouse0 is the left button); a device's code above the
        // PC range is never held through the PC part.
        [Fact]
        public void KeysByNameAndCodeAndNoDeviceCodes()
        {
            InputKit.Activate("SRUnityInput");
            Input.SimulateKey(KeyCode.Mouse0, true);
            Input.SimulateKey(KeyCode.Joystick1Button1, true);
            InputKit.Frame();

            Assert.True(SRVLInputManager.GetKeyDown("Mouse0"));
            Assert.True(SRVLInputManager.GetKey(VLKeyCode.Joystick1Button1));
            Assert.False(SRVLInputManager.GetKey(VLKeyCode.BRARIBEX_L_ApplicationMenu));
            Assert.Contains(VLKeyCode.Mouse0, SRVLInputManager.GetVLKeyCode());
        }

        // Job 4: the desktop gamepad is pad 0, sits on the rig and carries a 3D pointer with its two methods.
        [Fact]
        public void GamepadIsPadZeroWithItsPointer()
        {
            InputKit.Activate("SRUnityInput");
            var pad = SRVLInputManager.GetGamePad(0);

            Assert.Equal("[SRCameraRoot]/PcPad", PlayerLoopRunner.PathOf(pad.gameobject));
            var pointer = pad.Raycaster(SRRaycastMode.MODE3D_RAY);
            Assert.Equal(new[] { SRRaycastMethodMode.NONE_PHYSICS, SRRaycastMethodMode._3D_NORMAL }, pointer.raycastMethodContainer.raycastMethod.Select(m => m.mode).ToArray());
            Assert.False(pad.Is3DDevice());
        }
    }
}
