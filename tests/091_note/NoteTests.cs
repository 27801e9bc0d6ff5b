/*
 * Tests the note plugin's dialogs and its store. DlgEditNote must raise save, delete and cancel
 * and close in the right cases, and DlgNoteDelConfirm must close before running its callback.
 * NoteInfoMgr keeps notes per page in Note.json and merges them across sessions. A main canvas
 * holds an Image placed away from the panel for the outside-press test. Dialogs open through
 * FrameworkUIManager, and a null from GetPDType is how a closed dialog is detected.
 */
using System.Collections.Generic;
using System.IO;
using NDPluginsKit.UISystem;
using note;
using NotePlugin.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Note
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which keeps them from sharing the UI
    /// manager at the same time.
    /// </summary>
    [Collection("FrameworkUI")]
    public class NoteTests : System.IDisposable
    {
        private readonly GameObject mainCanvas;
        private readonly GameObject outside;

        public NoteTests()
        {
            // Clicks below are simulated through the EventSystem, so one must exist first.
            EventSystem.EnsureCurrent();
            mainCanvas = new GameObject("MainCanvas", typeof(RectTransform), typeof(Canvas));
            // The Image makes this object a raycast target. At (-800, 400) from the canvas centre
            // it lies outside the edit panel.
            outside = new GameObject("Outside", typeof(RectTransform), typeof(Image));
            outside.transform.SetParent(mainCanvas.transform, false);
            ((RectTransform)outside.transform).anchoredPosition = new Vector2(-800, 400);
        }

        /// <summary>
        /// Closes every window, destroys the canvas, then runs a frame so the next test starts from
        /// an empty scene.
        /// </summary>
        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            Object.DestroyImmediate(mainCanvas);
            PlayerLoopRunner.RunFrame();
        }

        private static DlgEditNote OpenEditor(List<string> events)
        {
            var dlg = (DlgEditNote)FrameworkUIManager.GetInstance().OpenWnd<DlgEditNote>();
            // The handlers append to the caller's list, so a test can check both which events came
            // and in what order.
            dlg.OnNoteSave += t => events.Add("save " + t);
            dlg.OnNoteDelete += () => events.Add("delete");
            dlg.clickNoteCancel += () => events.Add("cancel");
            PlayerLoopRunner.RunFrame();
            return dlg;
        }

        /// <summary>
        /// Looks a child up by path under the dialog. A wrong path makes Find return null, and
        /// reading gameObject from it throws.
        /// </summary>
        private static GameObject Find(Component dlg, string path) { return dlg.transform.Find(path).gameObject; }

        [Fact]
        public void EditingANoteRaisesSaveWithTheTypedTextAndCloses()
        {
            var events = new List<string>();
            var dlg = OpenEditor(events);
            dlg.SetSelectedContent("the quoted line");
            Assert.Equal("the quoted line", Find(dlg, "EditNote/TxtSelected").GetComponent<Text>().text);
            var save = Find(dlg, "EditNote/BtnGroup/BtnSave").GetComponent<Button>();
            // Save starts disabled with an empty input, and whitespace alone keeps it disabled.
            Assert.False(save.interactable);
            InputField.SimulateTyping(Find(dlg, "EditNote/InputField").GetComponent<InputField>(), "   ");
            Assert.False(save.interactable);
            InputField.SimulateTyping(Find(dlg, "EditNote/InputField").GetComponent<InputField>(), "my note");
            Assert.True(save.interactable);
            // One click must raise OnNoteSave with the typed text and close the dialog.
            EventSystem.SimulateClick(save.gameObject);
            Assert.Equal(new[] { "save my note" }, events);
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgEditNote>());

            // An existing note shows Delete and keeps Save off until it is changed.
            dlg = OpenEditor(events);
            dlg.SetNoteContent("old note");
            Assert.True(Find(dlg, "EditNote/BtnGroup/BtnDelete").activeSelf);
            Assert.False(Find(dlg, "EditNote/BtnGroup/BtnSave").GetComponent<Button>().interactable);
            EventSystem.SimulateClick(Find(dlg, "EditNote/BtnGroup/BtnDelete"));
            EventSystem.SimulateClick(Find(dlg, "EditNote/BtnGroup/BtnCancel"));
            Assert.Equal(new[] { "save my note", "delete", "cancel" }, events);
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgEditNote>());
        }

        [Fact]
        public void APressOutsideThePanelClosesTheEditorAndOneInsideDoesNot()
        {
            var dlg = OpenEditor(new List<string>());
            // A frame runs after each click before the check, so a close done during that frame is
            // seen.
            EventSystem.SimulateClick(Find(dlg, "EditNote/TxtSelected"));
            PlayerLoopRunner.RunFrame();
            Assert.Same(dlg, FrameworkUIManager.GetInstance().GetPDType<DlgEditNote>());
            EventSystem.SimulateClick(outside);
            PlayerLoopRunner.RunFrame();
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgEditNote>());
        }

        [Fact]
        public void DeleteConfirmationClosesThenRunsTheChosenCallback()
        {
            var events = new List<string>();
            var confirm = (DlgNoteDelConfirm)FrameworkUIManager.GetInstance().OpenWnd<DlgNoteDelConfirm>();
            // The callback records whether the confirm dialog is still open while it runs. "open:
            // False" shows it closed first.
            confirm.clickOnDelete = () => events.Add("delete, open: " + (FrameworkUIManager.GetInstance().GetPDType<DlgNoteDelConfirm>() != null));
            confirm.clickOnCancel = () => events.Add("cancel");
            EventSystem.SimulateClick(Find(confirm, "background/BtnOk"));
            // A second dialog is opened because the first one closed on OK. Its delete callback is
            // left unset, since only Cancel is pressed.
            confirm = (DlgNoteDelConfirm)FrameworkUIManager.GetInstance().OpenWnd<DlgNoteDelConfirm>();
            confirm.clickOnCancel = () => events.Add("cancel");
            EventSystem.SimulateClick(Find(confirm, "background/BtnCancel"));
            Assert.Equal(new[] { "delete, open: False", "cancel" }, events);
        }

        [Fact]
        public void NotesAreStoredPerPageAndKeptAcrossSessions()
        {
            // Any existing Note.json is kept in memory and restored in finally, or the file is
            // deleted if there was none.
            string file = Application.streamingAssetsPath + "/Note.json";
            Directory.CreateDirectory(Application.streamingAssetsPath);
            string before = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                var mgr = new NoteInfoMgr();
                // nEnd of 9 on the nested UITextInfo is read back at the end, showing nested
                // entries survive the round trip.
                mgr.AddNoteInfo("n1", new NoteInfo { guidNote = "n1", noteContent = "first", listUITextInfo = new List<UITextInfo> { new UITextInfo { guidUIText = "t1", nBegin = 2, nEnd = 9 } } });
                mgr.AddNoteInfo("n2", new NoteInfo { guidNote = "n2", noteContent = "second", listUITextInfo = new List<UITextInfo>() });
                // Both notes go under page p1; the assert below expects the keys back in the order
                // they were added.
                mgr.AddPageNote("p1", "n1");
                mgr.AddPageNote("p1", "n2");
                mgr.Save();

                // a later session loads the stored notes before it saves its own, as the example does
                var next = new NoteInfoMgr();
                next.LoadAllPageNotes();
                next.AddNoteInfo("n3", new NoteInfo { guidNote = "n3", noteContent = "third", listUITextInfo = new List<UITextInfo>() });
                next.AddPageNote("p1", "n3");
                next.Save();

                var read = new NoteInfoMgr();
                read.LoadAllPageNotes();
                var notes = read.GetPageNotes("p1");
                // The three notes from both sessions must come back under p1 in order n1, n2, n3.
                Assert.Equal(new[] { "n1", "n2", "n3" }, notes.Keys);
                Assert.Equal("first", notes["n1"].noteContent);
                Assert.Equal(9, notes["n1"].listUITextInfo[0].nEnd);
                // A page with no notes gives null, not an empty dictionary.
                Assert.Null(read.GetPageNotes("p2"));
            }
            finally
            {
                if (before != null) File.WriteAllText(file, before); else File.Delete(file);
            }
        }
    }
}
