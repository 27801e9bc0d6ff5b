/*
 * Drives the vertical scroll bar control through simulated clicks and through its inspector
 * editor, recording every value the bar reports in a list. The constructor clears the scene and
 * puts a picking browser in the container as the asset browser, so the editor's sprite rows take
 * whatever path the test sets on it. Create builds the control by name, subscribes the list and
 * runs one frame before any click.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using NAssetsDatabase.NEditor;
using Tests.HorizontalScrollBarTests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Bar = VerticalScrollBarControl;

namespace Tests.VerticalScrollBarTests
{
    [Collection("Designer")]
    public class VerticalScrollBarTests
    {
        private readonly PickingBrowser _browser = new PickingBrowser();
        private readonly List<float> _values = new List<float>();

        public VerticalScrollBarTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(Bar.VerticalScrollBarControl);
            DependencyInjection.Build(b => b.RegisterInstance(_browser).As<INAssetBrowser>());
        }

        private Bar.VerticalScrollBarControl Create()
        {
            var control = (Bar.VerticalScrollBarControl)Control.Create("VerticalScrollBarControl");
            control.GetComponent<Bar.VerticalScrollBar>().ScrollValueChangedObserver += _values.Add;
            // There are three clicks but four recorded values, so the initial 0 is reported during
            // this setup, before any click.
            PlayerLoopRunner.RunFrame();
            return control;
        }

        [Fact]
        public void ButtonsAndTrackMoveTheValueDownwardsByALineAndAPage()
        {
            var control = Create();
            EventSystem.SimulateClick(control.transform.Find("DownButton").gameObject);
            EventSystem.SimulateClick(control.transform.Find("Background").gameObject);
            EventSystem.SimulateClick(control.transform.Find("UpButton").gameObject);
            // Traced: 0 at start, the down button adds a line of 1, the track click adds a page of
            // 10 to give 11, and the up button takes a line back to 10.
            Assert.Equal(new[] { 0f, 1f, 11f, 10f }, _values);
            // the handle's centre below the track's top: half its height (20) plus the free length (80) times the share
            Assert.Equal(-28f, ((RectTransform)control.transform.Find("Background/ScrollHandler")).anchoredPosition.y, 3);
        }

        [Fact]
        public void InspectorPanelRowsSetTheValuesAndPickedSpritePaths()
        {
            var control = Create();
            var editor = (Common.Editor)DependencyInjection.Container.ResolveKeyed<Common.IEditor>("VerticalScrollBarEditor");
            editor.Target = control;
            editor._3DpControl = control;
            var panel = editor.CreateInspectorGui().transform;
            Assert.Equal("垂直滑动栏", editor.BarTitle);

            // Typing into the LineSize row sets the line step, so the next down click moves from 0
            // by 5; the last entry is checked because the list also holds the earlier values.
            panel.Find("LineSize/Value").GetComponent<InputField>().text = "5";
            EventSystem.SimulateClick(control.transform.Find("DownButton").gameObject);
            Assert.Equal(5f, _values[_values.Count - 1]);

            // The picking browser hands back this path when the row's Bind button asks it for a
            // pick, and the control stores it as the sprite path.
            _browser.Pick = "down-pack";
            EventSystem.SimulateClick(panel.Find("DownButtonNormalSprite/Bind").gameObject);
            Assert.Equal("down-pack", control.DownButtonNormalSpritePath);
        }
    }
}
