/*
 * Checks that a DeviceInput, once told which master control and axes to poll, broadcasts their
 * values through MessageHelper. Each message name joins the query, the control or axis name and
 * the owning GameObject's name. The test clears the event objects, the axis manager and the input
 * kit, starts the input system and waits for the Unity device to become active. It registers its
 * listeners before any polling. A finally block removes the listeners and stops the input system,
 * so later tests start from clean shared state.
 */
using System.Collections.Generic;
using BluePrintActionCommon;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.BluePrintTests
{
    public class DeviceInputTests
    {
        // Job 2: after the input system's usual start (130's PlayAble with the default device), a DeviceInput polling the
        // master control "Menu" and the axis "Horizontal" broadcasts Escape's press and D's axis value: the start loads
        // 129's MasterController.json and 130's SRAxisConfig.json.
        [Fact]
        public void MasterControlAndAxisReachTheirMessagesAfterTheStart()
        {
            // Event objects and the axis manager are static state; clearing them keeps
            // registrations left by earlier tests out of this one.
            SREventFacade.eventObjManager.CleanAllEventObjects();
            SREventFacade.axisManager = null;
            InputKit.Reset();
            new PlayAble().Play();
            // The result of Until is asserted, so the test stops here if the Unity device never
            // becomes active.
            Assert.True(InputKit.Until(() => SRVLInputManager.GetActiveDeviceName() == "SRUnityInput"));
            var got = new List<string>();
            MessageHandler menu = () => got.Add("Menu");
            MessageHandler<float> horizontal = v => got.Add("Horizontal " + v);
            // Each name ends in "Pad", the name of the GameObject created below; renaming that
            // object would leave these listeners unreached.
            MessageHelper.AddListener("GetMasterControllerDownMenuPad_GameObject", menu);
            MessageHelper.AddListener("GetAxisHorizontalPad_GameObject", horizontal);
            MessageHandler<float> raw = v => got.Add("Raw " + v);
            MessageHelper.AddListener("GetAxisRawHorizontalPad_GameObject", raw);
            try
            {
                var input = new GameObject("Pad").AddComponent<DeviceInput>();
                input.GetMasterControllerDown("Menu");
                input.GetAxis("Horizontal");
                input.GetAxisRaw("Horizontal");
                InputKit.Frame();
                // Polling with no key held broadcasts nothing, not even a zero axis value.
                Assert.Empty(got);
                InputKit.Press(KeyCode.Escape);
                // Three frames run after the press, yet exactly one Menu message is expected: the
                // down event is sent once per press.
                for (int i = 0; i < 3; i++)
                    InputKit.Frame();
                Assert.Equal(new[] { "Menu" }, got);
                got.Clear();
                Input.SimulateKey(KeyCode.D, true);
                InputKit.Frame();
                InputKit.Frame();
                Input.SimulateKey(KeyCode.D, false);
                // Contains rather than Equal, because the two held frames may broadcast the axis
                // value more than once.
                Assert.Contains("Horizontal 1", got);
                Assert.Contains("Raw 1", got);
            }
            finally
            {
                MessageHelper.RemoveListener("GetMasterControllerDownMenuPad_GameObject", menu);
                MessageHelper.RemoveListener("GetAxisHorizontalPad_GameObject", horizontal);
                MessageHelper.RemoveListener("GetAxisRawHorizontalPad_GameObject", raw);
                new PlayAble().Stop();
            }
        }
    }
}
