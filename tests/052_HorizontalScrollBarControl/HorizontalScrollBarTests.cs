/*
 * Checks the horizontal scroll bar control: arrows, track and handle change its value; range, page
 * and line setters refuse bad input with codes; the inspector's rows write through to the control.
 * A sprite path loads its pack from a local server. Each test clears the scene, puts a
 * PickingBrowser in the dependency container so the editor's Bind opens it, and resets the asset
 * database. A last class runs the control in the designer shell and reads the values it reports
 * from the output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using Common._3dpControl;
using NAssetsDatabase;
using NAssetsDatabase.NEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Bar = HorizontalScrollBarControl;

namespace Tests.HorizontalScrollBarTests
{
    /// <summary>The shell's asset browser: the user picks Pick in it.</summary>
    public class PickingBrowser : INAssetBrowser
    {
        public string Pick;
        public Action<string, int, int> OnAssetBindEvent { get; set; }
        public Action<string> OnAssetFileSelectedEvent { get; set; }
        /// <summary>
        /// Calls the bind event at once with Pick, as if the user had picked it in the browser.
        /// </summary>
        public void OpenAssets() { OnAssetBindEvent?.Invoke(Pick, 1, 0); }
        public void OpenAssetFilePicker(IAssetDescription description) { }
    }

    [Collection("Designer")]
    public class HorizontalScrollBarTests
    {
        private readonly PickingBrowser _browser = new PickingBrowser();
        private readonly List<float> _values = new List<float>();

        public HorizontalScrollBarTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(Bar.HorizontalScrollBarControl);
            // The container resolves INAssetBrowser to this test's browser.
            DependencyInjection.Build(b => b.RegisterInstance(_browser).As<INAssetBrowser>());
            // Assets cached from another test point into its removed server folder.
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
        }

        private Bar.HorizontalScrollBarControl Create()
        {
            var control = (Bar.HorizontalScrollBarControl)Control.Create("HorizontalScrollBarControl");
            // Records every value the bar reports, in order.
            control.GetComponent<Bar.HorizontalScrollBar>().ScrollValueChangedObserver += _values.Add;
            PlayerLoopRunner.RunFrame();
            return control;
        }

        private static GameObject Part(Component control, string path)
        {
            return control.transform.Find(path).gameObject;
        }

        [Fact]
        public void ArrowsTrackAndHandleMoveTheValueByALineAPageAndTheDrag()
        {
            var control = Create();
            EventSystem.SimulateClick(Part(control, "RightButton"));
            EventSystem.SimulateClick(Part(control, "Background"));
            EventSystem.SimulateClick(Part(control, "LeftButton"));
            // Four values for three clicks: 0 comes first, then one line up (1), one page up (11)
            // and one line down (10).
            Assert.Equal(new[] { 0f, 1f, 11f, 10f }, _values);
            // the handle's centre: half its width (20) plus the track's free length (120 - 40) times the share of the range
            Assert.Equal(28f, ((RectTransform)Part(control, "Background/ScrollHandler").transform).anchoredPosition.x, 3);

            var handle = (RectTransform)Part(control, "Background/ScrollHandler").transform;
            // Drags the handle 40 px right over 4 steps.
            EventSystem.SimulateDrag(handle.gameObject, new Vector2(40, 0), 4);
            Assert.True(handle.anchoredPosition.x > 28f);
            // The value is the handle's centre mapped back onto the range, (x − 20) / 80 × 100;
            // before the drag, value 10 gave 20 + 80 × 0.1 = 28.
            Assert.Equal((handle.anchoredPosition.x - 20f) / 80f * 100f, _values[_values.Count - 1], 3);
            Assert.Equal(_values[_values.Count - 1], control.ScrollValue);
        }

        [Fact]
        public void RangeChangesKeepTheShareOfTheValueAndBadRangesOrSizesAreRefused()
        {
            var bar = Create().GetComponent<Bar.HorizontalScrollBar>();
            bar.ScrollValue = 25;
            // 0 means success, and the value keeps its share of the range: 25 of 100 becomes 50 of
            // 200.
            Assert.Equal(0, bar.SetScrollRange(0, 200));
            Assert.Equal(50f, bar.ScrollValue);
            // An empty range gives 1 and a negative minimum gives 2; neither changes the maximum.
            Assert.Equal(1, bar.SetScrollRange(5, 5));
            Assert.Equal(2, bar.SetScrollRange(-1, 10));
            Assert.Equal(200f, bar.MaxScrollValue);
            bar.ScrollValue = 500;
            // Values above the maximum are clamped to it, and lowering the maximum pulls the value
            // down with it.
            Assert.Equal(200f, bar.ScrollValue);
            bar.MaxScrollValue = 150;
            Assert.Equal(150f, bar.ScrollValue);
            // A negative page or line size is refused with 1.
            Assert.Equal(1, bar.SetPageSize(-1));
            Assert.Equal(1, bar.SetLineSize(-1));
        }

        [Fact]
        public void InspectorPanelRowsSetTheRangeAndPickedSpritePaths()
        {
            var control = Create();
            // The editor is found by key, and both of its control fields point at the same
            // control.
            var editor = (Common.Editor)DependencyInjection.Container.ResolveKeyed<Common.IEditor>("HorizontalScrollBarEditor");
            editor.Target = control;
            editor._3DpControl = control;
            var panel = editor.CreateInspectorGui().transform;
            // The row shows the control's current maximum.
            Assert.Equal("100", panel.Find("MaxScrollValue/Value").GetComponent<InputField>().text);

            panel.Find("MaxScrollValue/Value").GetComponent<InputField>().text = "40";
            panel.Find("ScrollValue/Value").GetComponent<InputField>().text = "90";
            // Typing in a row writes straight to the control; the value 90 is clamped to the new
            // maximum of 40.
            Assert.Equal(40f, control.MaxScrollValue);
            Assert.Equal(40f, control.GetComponent<Bar.HorizontalScrollBar>().ScrollValue);

            _browser.Pick = "arrow-pack";
            // Bind opens the stub browser, which returns Pick at once; the path goes to the
            // control and into the row.
            EventSystem.SimulateClick(panel.Find("LeftArrowSprite/Bind").gameObject);
            Assert.Equal("arrow-pack", control.LeftArrowSpritePath);
            Assert.Equal("arrow-pack", panel.Find("LeftArrowSprite/InputFiled").GetComponent<InputField>().text);
        }

        [Fact]
        public void ASpritePathLoadsItsPackOntoThePartAndUnturnsTheArrow()
        {
            using (var server = new LocalServerProcess())
            {
                // The server serves its data folder, and the pack folder holds one PNG.
                var pack = Path.Combine(server.Data, "ndr", "arrow-pack");
                Directory.CreateDirectory(pack);
                File.WriteAllBytes(Path.Combine(pack, "arrow.png"), new Texture2D(8, 8).EncodeToPNG());
                // The resource client fetches from the server and caches inside the server's
                // folder.
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var control = Create();
                var icon = Part(control, "LeftButton/Icon");
                // Before a path is set, the icon is rotated; setting a path resets its rotation at
                // once, while the sprite arrives asynchronously.
                Assert.NotEqual(Quaternion.identity, icon.transform.localRotation);
                control.LeftArrowSpritePath = "arrow-pack";
                Assert.Equal(Quaternion.identity, icon.transform.localRotation);
                var clock = Stopwatch.StartNew();
                // Frames run for up to 30 seconds while the sprite loads.
                while (icon.GetComponent<Image>().sprite == null && clock.Elapsed.TotalSeconds < 30) { PlayerLoopRunner.RunFrame(); System.Threading.Thread.Sleep(5); }
                // The sprite takes the name of the file in the pack.
                Assert.Equal("arrow.png", icon.GetComponent<Image>().sprite.name);
            }
        }
    }

    public class HorizontalScrollBarInTheDesignerTests
    {
        // The player's drag moves the handle over frames; its hold keeps an arrow pressed past the one-second long press.
        [Fact]
        public void TheHandleIsDraggedAndAHeldArrowRepeatsItsLineThenClicks()
        {
            const string bar = "Canvas/HorizontalScrollBarControl";
            // The shell runs the control with a scripted drag of the handle and a held right
            // arrow, and returns its output text.
            var output = Tests.PopoverControlTests.DesignerShell.Run("HorizontalScrollBarControl", "frames 5",
                "drag " + bar + "/Background/ScrollHandler 40 0", "hold " + bar + "/RightButton 120");

            // Each match captures one value reported to ScrollValueChangedObserver, in order.
            var values = System.Text.RegularExpressions.Regex.Matches(output, @"ScrollValueChangedObserver\((.*)\)");
            // a step a frame; then in the second held second eight lines (8 a second), and the release's click
            Assert.EndsWith("0 10 20 30 40 41 42 43 44 45 46 47 48 49", string.Join(" ", values.Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value)));
        }
    }
}
