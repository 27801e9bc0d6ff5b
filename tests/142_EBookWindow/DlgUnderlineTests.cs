/*
 * Exercises the underline menu dialog opened through the FrameworkUIManager singleton. Open shows
 * the dialog, presets its type and colour, and then attaches a recorder to each menu event; Click
 * simulates a click on a child found by path. The tests check the toggles and position that the
 * presets and SetPosition set, and which clicks raise which events and close the window. The
 * "FrameworkUI" collection keeps these tests from running in parallel with other tests in that
 * collection, which share the manager.
 */
using System.Collections.Generic;
using EBookWindow;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.EBookWindow
{
    [Collection("FrameworkUI")]
    public class DlgUnderlineTests
    {
        private static DlgUnderline Open(List<string> events)
        {
            var dlg = (DlgUnderline)FrameworkUIManager.GetInstance().OpenWnd<DlgUnderline>();
            // Type and colour preset before listening, as its caller does: the colour group's first frame turns a colour on otherwise.
            dlg.SetDefaultType(1);
            dlg.SetdefaultColor(1);
            dlg.clickMenuUnderline += () => events.Add("underline");
            dlg.clickMenuHighLight += () => events.Add("highlight");
            dlg.clickMenuSelectColor += i => events.Add("color" + i);
            dlg.clickMenuDelete += () => events.Add("delete");
            dlg.clickMenuClose += () => events.Add("close");
            return dlg;
        }

        private static void Click(DlgUnderline dlg, string path)
        {
            // The path is relative to the dialog's root, so "MainGroup/ColorGroup/Color3" reaches
            // a nested toggle.
            EventSystem.SimulateClick(dlg.transform.Find(path).gameObject);
        }

        [Fact]
        public void MenuOpensAtItsPlaceWithPresetTypeAndColour()
        {
            var dlg = Open(new List<string>());
            // Presets applied again after Open: type 1 turns on the HighLight toggle, and colour 4
            // turns on Color4, as the asserts check.
            dlg.SetDefaultType(1);
            dlg.SetdefaultColor(4);
            dlg.SetPosition(new Vector3(10, 20, 5));

            Assert.True(dlg.transform.Find("MainGroup/HighLight").GetComponent<Toggle>().isOn);
            Assert.True(dlg.transform.Find("MainGroup/ColorGroup/Color4").GetComponent<Toggle>().isOn);
            // SetPosition puts MainGroup at world x 10 but sets its local z to 0, although the
            // requested z was 5.
            Assert.Equal(0f, dlg.transform.Find("MainGroup").localPosition.z);
            Assert.Equal(10f, dlg.transform.Find("MainGroup").position.x);
            FrameworkUIManager.GetInstance().CloseWnd<DlgUnderline>();
        }

        [Fact]
        public void MenuClicksRaiseTheirEventsAndCloseWhereTheCodeSays()
        {
            var events = new List<string>();
            var dlg = Open(events);
            Click(dlg, "MainGroup/Underline");
            Click(dlg, "MainGroup/HighLight");
            // Underline and highlight leave the dialog open; choosing colour 3 then raises
            // "color3" followed by "close" and closes it.
            Assert.Same(dlg, FrameworkUIManager.GetInstance().GetPDType<DlgUnderline>());
            Click(dlg, "MainGroup/ColorGroup/Color3");
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgUnderline>());

            // Each Open builds a fresh dialog that records into the same list; Delete adds only
            // "delete", the close area adds "close", and afterwards no dialog is open.
            Click(Open(events), "MainGroup/Delete");
            Click(Open(events), "CloseArea");
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgUnderline>());
            Assert.Equal(new[] { "underline", "highlight", "color3", "close", "delete", "close" }, events);
        }
    }
}
