/*
 * Tests the plugin kit's framework UI: menu entries built from FrameworkMenuItem attributes and
 * the dialog manager's open, hide, resume and close cycle. RunMe is a menu target found through
 * its attribute; clicking the built entry must call it.
 */
using EBookWindow;
using NDPluginsKit.FrameworkAttribute;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.NDPluginsKit
{
    [Collection("FrameworkUI")]
    public class FrameworkUITests
    {
        /// <summary>
        /// Static so the attributed static method can count its calls; the test expects exactly one
        /// call after one click.
        /// </summary>
        private static int _runs;

        [FrameworkMenuItem("Tests/Run me", 5)]
        private static void RunMe()
        {
            _runs++;
        }

        [Fact]
        public void MenuItemsBecomeEntriesThatClickRuns()
        {
            FrameworkMenu.Build();
            // The entry's path in the hierarchy follows the menu path under "FrameworkMenu".
            GameObject entry = GameObject.Find("FrameworkMenu/Tests/Run me");

            Assert.Equal("Run me", entry.GetComponentInChildren<Text>().text);
            EventSystem.SimulateClick(entry);
            Assert.Equal(1, _runs);
        }

        [Fact]
        public void DialogsOpenOnceHideResumeAndClose()
        {
            var manager = FrameworkUIManager.GetInstance();
            FrameworkBaseDlg dlg = manager.OpenWnd<DlgUnderline>();
            // Opening the same dialog type again, by type object, returns the already-open
            // instance.
            Assert.Same(dlg, manager.OpenWnd(typeof(DlgUnderline)));
            Assert.Equal("UIRoot", dlg.transform.parent.name);
            Assert.Contains(dlg, manager.ListVLBaseDlg);

            manager.HideAllDlg();
            Assert.False(dlg.gameObject.activeSelf);
            // Resume shows again the dialogs HideAllDlg hid.
            manager.ResumeHideDlg();
            Assert.True(dlg.gameObject.activeSelf);
            manager.ShowDlg<DlgUnderline>(false);
            Assert.False(dlg.gameObject.activeSelf);

            // Closing all removes the dialog from the manager's list and from type lookup.
            manager.CloseAllWnd();
            Assert.Null(manager.GetPDType<DlgUnderline>());
            Assert.DoesNotContain(dlg, manager.ListVLBaseDlg);
        }
    }
}
