using SRInputDeviceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Xunit;

namespace Tests.ThreeGlassesInputTests
{
    public class ThreeGlassesInputTests
    {
        public ThreeGlassesInputTests()
        {
            InputKit.Reset();
        }

        // Job 1: activating the 3Glasses input registers its rig and key codes and makes wand pads 1 and 2.
        [Fact]
        public void ActivationRegistersRigKeysAndWandPads()
        {
            InputKit.Activate("SRThreeGlassesInput", 2);

            Assert.IsType<SRThreeGlassesCamera>(SRVLInputManager.deviceMainInput);
            Assert.IsType<SRThreeGlassesKeyCode>(SRVLInputManager.GetActiveDevicePartManager().GetDevicePartByType<IMinoLixKeyCode>());
            Assert.Same(SRThreeGlassesCamera.LeftWand_3Wand, SRVLInputManager.GetGamePad(1).gameobject);
            Assert.Equal(2, SRVLInputManager.GetPadIndex(SRThreeGlassesCamera.RightWand_3Wand.transform));
            Assert.Contains("ThreeGlasses_HMD_Exit", SRVLKeyName.pcKeyName);
        }

        // Job 2: a wand key goes down, then up, a frame each, as the device's per-frame state has it; rockers too.
        [Fact]
        public void WandKeysAndRockers()
        {
            InputKit.Activate("SRThreeGlassesInput", 2);
            InputKit.Frame();

            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick2Button4, VLKeyCode.ThreeGlasses_R_Trigger));
            Assert.Equal("dh- --u ---", InputKit.Tap(KeyCode.Joystick1Button16, VLKeyCode.ThreeGlasses_L_RockerUp));
            Input.SimulateKey(KeyCode.Joystick3Button7, true);
            InputKit.Frame();
            Assert.True(SRTGInput.anyKeyDown);
            Assert.Equal("dh-", InputKit.State("ThreeGlasses_HMD_Exit"));
            InputKit.Frame();
            Assert.False(SRTGInput.anyKeyDown);
            Assert.Equal("-h-", InputKit.State(VLKeyCode.ThreeGlasses_HMD_Exit));
            Input.SimulateKey(KeyCode.Joystick3Button7, false);
        }

        // Job 3: a wand shows the cursor from the common bundle, and a new hand model takes the wand model's place.
        [Fact]
        public void WandCursorAndHandModel()
        {
            InputKit.Activate("SRThreeGlassesInput", 2);
            InputKit.Frame();
            var pad = SRVLInputManager.GetGamePad(1);
            GameObject cursor = null;
            pad.GetCursor(c => cursor = c);
            Assert.True(InputKit.Until(() => cursor != null));
            Assert.Same(SRThreeGlassesCamera.LeftWand_3Wand.transform, cursor.transform.parent);

            GameObject previous = null;
            pad.ChangePadModel(new GameObject("Hand"), p => previous = p);
            Assert.Equal("WandModel", previous.name);
            Assert.False(previous.activeSelf);
            Assert.NotNull(SRThreeGlassesCamera.LeftWand_3Wand.transform.Find("Hand"));
        }
    }
}
