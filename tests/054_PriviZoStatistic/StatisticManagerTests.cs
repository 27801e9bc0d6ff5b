/*
 * Drives the StatisticManager singleton and reads back the log its backend writes into a fresh
 * temporary folder, one line per call. Run initializes with a fixed key, version, channel, debug
 * flag and environment, runs the test's calls, then reads every line. The first two lines are
 * therefore always the Init and DebugMode lines, so each test's own output starts at index 2.
 */
using System.Collections.Generic;
using System.IO;
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.PriviZoStatistic
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, which keeps the shared singleton from
    /// being used by two tests at once.
    /// </summary>
    [Collection("NativeStandIns")]
    public class StatisticManagerTests
    {
        private static string[] Run(System.Action<StatisticManager> calls)
        {
            // A random folder per run keeps lines from earlier tests out of the log being read.
            string dir = Path.Combine(Path.GetTempPath(), "ndstat-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Assert.True(StatisticManager.Instance.Initialize(dir, "key", "2.0", "web", true, StatisticEnvType.Integration));
            calls(StatisticManager.Instance);
            return File.ReadAllLines(Path.Combine(dir, "NDDataSdk.log"));
        }

        [Fact]
        public void SessionStartsAndStops()
        {
            string[] log = Run(m => m.DoRelease());
            // The Integration environment is written as env=1, and the true debug flag gives
            // "DebugMode 1" on the next line.
            Assert.Matches("^Init dir=.* appKey=key version=2.0 channel=web env=1$", log[0]);
            Assert.Equal(new[] { "DebugMode 1", "Release" }, new[] { log[1], log[2] });
        }

        [Fact]
        public void LoginAndLogoutAreReported()
        {
            string[] log = Run(m => { m.LogIn(42, "acc"); m.LogOut(); });
            Assert.Equal(new[] { "Login 42 acc", "Logout" }, new[] { log[2], log[3] });
        }

        [Fact]
        public void EventsMapsAndExceptionsAreReported()
        {
            var map = new Dictionary<string, string> { { "page", "3" }, { "book", "b1" } };
            string[] log = Run(m =>
            {
                m.StatisticEvent("open");
                m.StatisticEvent("open", "pc");
                m.StatisticEventMap("read", map);
                m.StatisticEventMap("read", map, 7);
                // An empty map writes nothing: six calls give five lines, and two setup lines plus
                // five makes the length of 7 asserted below.
                m.StatisticEventMap("read", new Dictionary<string, string>());
                m.StatisticException("crash", 0, "boom");
            });
            Assert.Equal(new[] { "Event open", "Event open pc", "EventMap read page=3 book=b1", "EventMap read page=3 book=b1 value=7", "Exception crash level=0 boom" },
                new[] { log[2], log[3], log[4], log[5], log[6] });
            Assert.Equal(7, log.Length);
        }

        [Fact]
        public void ClickOnTaggedInteractableObjectRecordsItsEvent()
        {
            var button = new GameObject("Btn", typeof(Button));
            var label = new GameObject("Label");
            label.transform.SetParent(button.transform, false);
            var off = new GameObject("Off", typeof(Button));
            off.GetComponent<Button>().interactable = false;

            string[] log = Run(m =>
            {
                m.AddStatisticTag(button, "tap");
                m.AddStatisticTag(off, "never");
                // Clicking the untagged child label still reports the tag on its parent button.
                m.SelectStatistic(label);
                // The tagged but non-interactable object reports nothing, so the log holds only
                // Init, DebugMode and one event: 3 lines.
                m.SelectStatistic(off);
            });
            Assert.Equal(new[] { "Event tap" }, new[] { log[2] });
            Assert.Equal(3, log.Length);
        }
    }
}
