/*
 * Drives the microphone manager with simulated device input and engine frames. The tests check
 * which device it records from and the peak volume its receiver reports, either each frame or at a
 * set interval.
 */
using System.Collections.Generic;
using System.Linq;
using MicrophoneCompl;
using UnityEngine;
using Xunit;

namespace Tests.MicrophoneCompl
{
    [Collection("EngineFrames")]
    public class MicrophoneManagerTests
    {
        private static readonly string Device = Microphone.devices[0];

        /// <summary>
        /// Builds count samples at a steady level with 0.9 at each listed index, so a spike shows
        /// as the peak only when it falls inside the sampled window.
        /// </summary>
        private static float[] Sound(int count, float level, params int[] spikes)
        {
            var s = Enumerable.Repeat(level, count).ToArray();
            foreach (int i in spikes) s[i] = 0.9f;
            return s;
        }

        [Fact]
        public void InitializeRecordsFromTheFirstDeviceWhenTheNameIsUnknown()
        {
            string error = null;
            // A name no device has still starts recording: no error is reported, and the first
            // device's position advances during a frame.
            MicrophoneManager.Instance.Initialize("DefaultDevice", e => error = e);
            int before = Microphone.GetPosition(Device);
            PlayerLoopRunner.RunFrames(1);
            Assert.Null(error);
            Assert.InRange(Microphone.GetPosition(Device) - before, 734, 736); // 44.1 kHz for 1/60 s
        }

        [Fact]
        public void ReceiverReportsPeakOfLast128SamplesEachFrame()
        {
            MicrophoneManager.Instance.Initialize();
            var volumes = new List<float>();
            MicrophoneManager.Instance.StartReceiveVolumn(0, volumes.Add);
            Assert.NotNull(GameObject.Find("VolumnReceiver"));
            // one frame records 735 samples: the spike at 100 is outside the last 128, the one at 735 + 700 inside
            Microphone.SimulateInput(Device, Sound(1470, 0.25f, 100, 1435));
            PlayerLoopRunner.RunFrames(3);
            MicrophoneManager.Instance.StopReceiveVolumn();
            // Trace: frame one covers samples 0 to 734, whose last 128 lack the spike at 100,
            // giving 0.25. Frame two covers 735 to 1469 with 1435 in its last 128, giving 0.9. The
            // input is used up by frame three, giving 0.
            Assert.Equal(new[] { 0.25f, 0.9f, 0f }, volumes);
        }

        [Fact]
        public void IntervalKeepsItsCadenceAndStopDropsListeners()
        {
            MicrophoneManager.Instance.Initialize();
            var volumes = new List<float>();
            MicrophoneManager.Instance.StartReceiveVolumn(0.04f, volumes.Add);
            PlayerLoopRunner.RunFrames(6); // 1/60 s frames: reports after frames 3 and 5
            MicrophoneManager.Instance.StopReceiveVolumn();
            // Starting again with a null listener after Stop adds no report, so the count of 2
            // shows the earlier listener was dropped.
            MicrophoneManager.Instance.StartReceiveVolumn(0, null);
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(2, volumes.Count);
        }

        [Fact]
        public void DestroyRemovesReceiverAndStartMakesANewOne()
        {
            MicrophoneManager.Instance.Initialize();
            MicrophoneManager.Instance.StartReceiveVolumn();
            MicrophoneManager.Instance.DestroyVolumnReceiver();
            // The frame lets the engine finish destroying the receiver object before it is looked
            // up.
            PlayerLoopRunner.RunFrames(1);
            Assert.Null(GameObject.Find("VolumnReceiver"));
            MicrophoneManager.Instance.StartReceiveVolumn();
            Assert.NotNull(GameObject.Find("VolumnReceiver"));
            MicrophoneManager.Instance.DestroyVolumnReceiver();
        }
    }
}
