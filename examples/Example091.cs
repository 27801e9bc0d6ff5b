using System;
using System.Collections.Generic;
using NDPluginsKit.UISystem;
using note;
using NotePlugin.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // 091's note dialogs and note store, doing the reader's part (010's NoteMgr):
    //   mono out/UnityPlayer.exe --start Examples.Example091 QUOTE [NOTE]
    // opens the note editor on the quoted text QUOTE (with the page's existing note NOTE, if given). Save stores the
    // typed note for page "page1" in NoteInfoMgr (holding the notes Note.json had at the start) and its Note.json and
    // prints the page's notes as read back from the file; Delete asks through the delete confirmation; Cancel closes.
    // MainCanvas/Outside is a spot outside the editor (a press there closes it); Example091/OpenNote opens it again.
    public class Example091 : MonoBehaviour
    {
        string quote, existing;
        DlgEditNote dlg;

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            int at = Array.IndexOf(args, GetType().FullName);
            quote = args.Length > at + 1 ? args[at + 1] : "";
            existing = args.Length > at + 2 ? args[at + 2] : "";
            EventSystem.EnsureCurrent();
            var main = new GameObject("MainCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            var outside = new GameObject("Outside", typeof(RectTransform), typeof(Image));
            outside.transform.SetParent(main.transform, false);
            ((RectTransform)outside.transform).anchoredPosition = new Vector2(-800, 400);
            var open = new GameObject("OpenNote", typeof(RectTransform), typeof(Image), typeof(Button));
            open.transform.SetParent(new GameObject("Example091", typeof(RectTransform), typeof(Canvas)).transform, false);
            ((RectTransform)open.transform).anchoredPosition = new Vector2(-800, -400);
            open.GetComponent<Button>().onClick.AddListener(OpenNote);
            NoteInfoMgr.Instance.LoadAllPageNotes();   // the notes of earlier runs, which Save would otherwise replace
            OpenNote();
        }

        void OpenNote()
        {
            dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgEditNote>() as DlgEditNote;
            dlg.SetSelectedContent(quote);
            dlg.SetNoteContent(existing);
            dlg.OnNoteSave += OnSave;
            dlg.OnNoteDelete += OnDelete;
            dlg.clickNoteCancel += () => Console.WriteLine("note cancelled");
            Console.WriteLine("note editor open on \"" + quote + "\"");
        }

        void Update()
        {
            if (dlg == null && !ReferenceEquals(dlg, null))
            {
                Console.WriteLine("note editor closed");
                dlg = null;
            }
        }

        void OnSave(string text)
        {
            string guid = Guid.NewGuid().ToString();
            var info = new NoteInfo { guidNote = guid, noteContent = text, listUITextInfo = new List<UITextInfo> { new UITextInfo { guidUIText = "text1", nBegin = 0, nEnd = quote.Length } } };
            NoteInfoMgr.Instance.AddNoteInfo(guid, info);
            NoteInfoMgr.Instance.AddPageNote("page1", guid);
            NoteInfoMgr.Instance.Save();
            existing = text;
            Console.WriteLine("note saved: " + text);
            var reread = new NoteInfoMgr();
            reread.LoadAllPageNotes();
            foreach (var kv in reread.GetPageNotes("page1"))
                Console.WriteLine("page1 note " + kv.Value.noteContent + " on " + kv.Value.listUITextInfo[0].guidUIText + " [" + kv.Value.listUITextInfo[0].nBegin + "," + kv.Value.listUITextInfo[0].nEnd + ")");
        }

        void OnDelete()
        {
            var confirm = FrameworkUIManager.GetInstance().OpenWnd<DlgNoteDelConfirm>() as DlgNoteDelConfirm;
            confirm.clickOnDelete = () =>
            {
                existing = "";
                Console.WriteLine("note deleted");
                FrameworkUIManager.GetInstance().CloseWnd<DlgEditNote>();
            };
            confirm.clickOnCancel = () => Console.WriteLine("delete cancelled");
        }
    }
}
