using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using annotation;
using AnnotationService.AnnotationService;
using EBookConvertPlugin.Scripts.ChapterElement;
using EBookEntityPlugin;
using EBookViewPlugin;
using NDPluginsKit.UISystem;
using note;
using NotePlugin.Scripts;
using ObjectSelectPlugin.Scripts;
using PainterPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Annotation
{
    /// <summary>
    /// 010's annotations as the reader (031's ThirdPluginsMgr) drives them: a book opened through 030's BookMgr, its
    /// annotations loaded from the SQLite cache by EAnnoMain.SetCurBookGuid, marks and notes made through the
    /// selection menu and the note editor, stored through the local server's anno service and the cache.
    /// </summary>
    [Collection("FrameworkUI")]
    public class AnnotationTests : IDisposable
    {
        private readonly LocalServerProcess mServer = new LocalServerProcess();
        private readonly string mDb = Path.Combine(Path.GetTempPath(), "anno010-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string mBook = Path.Combine(Path.GetTempPath(), "book010_" + Guid.NewGuid().ToString("N"));

        public AnnotationTests()
        {
            EventSystem.EnsureCurrent();
            AnnoService<EAnnotationData>.Host = mServer.Url;
            AnnoService<EAnnotationData>.UserId = "u1";
            AnnoService<EAnnotationData>.UserName = "Ann";
            AnnoService<EAnnotationData>.DbFile = mDb;
            AnnoService<EAnnotationData>.Instance.Init();
            EAnnoMain.Instance.SetPluginEnable(true);
            // Start binds the menu, note and paint events.
            PlayerLoopRunner.RunFrame();

            Directory.CreateDirectory(mBook);
            for (int i = 0; i < 2; i++)
                File.WriteAllBytes(Path.Combine(mBook, "page" + i + ".png"), new Texture2D(4, 4).EncodeToPNG());
            bool? created = null;
            Assert.True(BookMgr.GetInstance().CreateBookByGuid(mBook, p => { }, ok => created = ok, EBookViewType.View_2Pages));
            Assert.True(ObservableWait.Frames(() => created != null) && created.Value, "the book did not open");
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            BookMgr.GetInstance().DelBook(mBook);
            PlayerLoopRunner.RunFrame();
            AnnoService<EAnnotationData>.Instance.Close();
            mServer.Dispose();
            File.Delete(mDb);
            Directory.Delete(mBook, true);
            string paint = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/VLPaint/u1");
            if (Directory.Exists(paint)) Directory.Delete(paint, true);
        }

        private List<Anno<EAnnotationData>> Stored(string book)
        {
            return AnnoService<EAnnotationData>.Db.Table<Anno<EAnnotationData>>().Where(x => x.RelationId.Equals(book)).ToList();
        }

        // A highlight over characters 2..9 of the element "p0", as EAnnoMain.CreateCurSelectAnno makes it of a selection.
        private EAnnotation Selection()
        {
            var target = new EAnnotationTarget_Underline { targetGUID = "p0", targetType = typeof(EAnnotationTarget_Underline).FullName,
                type = UnderlineType.highlight, color = new Color32(255, 230, 91, 128), begin = 2, end = 9 };
            return EAnnoUtil.CreateAnno_Underline(mBook, new List<EAnnotationTarget_Underline> { target });
        }

        private static Anno<EAnnotationData> Row(EAnnotation anno, string user)
        {
            return new Anno<EAnnotationData>(anno.ebookGuid, EAnnotationSerializer.Object2EAnnotationData(anno), user, user);
        }

        private static void Click(string path)
        {
            EventSystem.SimulateClick(GameObject.Find(path));
            PlayerLoopRunner.RunFrame();
        }

        // Job 1 and the storage rule: the book's annotations are read from the cache by its guid, only the signed-in
        // user's (and those without a creator), not another book's; a row stored later is loaded on the table's change.
        [Fact]
        public void OpeningABookLoadsItsOwnAnnotationsAndFollowsTheCache()
        {
            EAnnotation mine = Selection(), others = Selection(), otherBook = Selection();
            otherBook.ebookGuid = "another'book";
            var db = AnnoService<EAnnotationData>.Db;
            db.Insert(Row(mine, "u1"));
            db.Insert(Row(others, "u2"));
            db.Insert(Row(otherBook, "u1"));

            EAnnoMain.Instance.SetCurBookGuid(mBook);
            Assert.Equal(new[] { mine.guid }, EAnnotationMgr.Instance.AllAnnotation().Select(a => a.guid).ToArray());
            var loaded = (EAnnotationTarget_Underline)EAnnotationMgr.Instance.GetAnnotation(mine.guid).listTarget[0];
            Assert.Equal(new object[] { "p0", 2, 9, UnderlineType.highlight }, new object[] { loaded.targetGUID, loaded.begin, loaded.end, loaded.type });

            EAnnotation later = Selection();
            db.Insert(Row(later, "u1"));
            Assert.Equal(new[] { mine.guid, later.guid }.OrderBy(g => g), EAnnotationMgr.Instance.AllAnnotation().Select(a => a.guid).OrderBy(g => g));
            // the server's (empty) list for the book leaves the cache as it is
            PlayerLoopRunner.RunFrames(20);
            Assert.Equal(2, EAnnotationMgr.Instance.AllAnnotation().Count());
        }

        // Job 2: the selection menu's Mark stores the highlight (server and cache, with its range and creator); a colour
        // from the sub-menu updates it.
        [Fact]
        public void MarkingASelectionStoresItAndAColourUpdatesIt()
        {
            EAnnoMain.Instance.SetCurBookGuid(mBook);
            EAnnotation anno = Selection();
            MenuMgr.Instance.OpenMenu(anno, new Vector3(500, 500, 0), true, true);
            Click("UIRoot/DlgSelectMenu/BG/Mark");
            Assert.True(GameObject.Find("UIRoot/DlgSelectMenu/BG/SubMenu").activeInHierarchy);
            Assert.True(ObservableWait.Frames(() => Stored(mBook).Any(r => r.IsServerData)), "the mark was not stored");
            Anno<EAnnotationData> row = Stored(mBook).Single();
            Assert.Equal(anno.guid, row.ExtendInfo.guid);
            Assert.Equal("u1", row.CreateUserId);
            Assert.Contains("\"begin\":2", row.ExtendInfo.listTarget[0].paramJson.Replace(" ", ""));

            Click("UIRoot/DlgSelectMenu/BG/SubMenu/Color2");
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgSelectMenu>());
            Assert.True(ObservableWait.Frames(() => Stored(mBook).Single().ExtendInfo.listTarget[0].paramJson.Contains("142")), "the colour was not stored");
            Assert.Single(Stored(mBook));
        }

        // Job 3: the menu's Notes opens the note editor; saving stores the note with its text; Delete, confirmed,
        // removes it from the server and the cache.
        [Fact]
        public void ANoteIsSavedFromTheEditorAndDeletedAfterConfirming()
        {
            int saves = 0;
            Action onSave = () => saves++;
            EAnnoMain.Instance.clickSave += onSave;
            try
            {
                EAnnoMain.Instance.SetCurBookGuid(mBook);
                MenuMgr.Instance.OpenMenu(Selection(), new Vector3(500, 500, 0), true, true);
                Click("UIRoot/DlgSelectMenu/BG/Notes");
                var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgEditNote>();
                Assert.NotNull(dlg);
                InputField.SimulateTyping(dlg.transform.Find("EditNote/InputField").GetComponent<InputField>(), "water boils at 100'C");
                EventSystem.SimulateClick(dlg.transform.Find("EditNote/BtnGroup/BtnSave").gameObject);
                Assert.Equal(1, saves);
                Assert.True(ObservableWait.Frames(() => Stored(mBook).Any(r => r.IsServerData)), "the note was not stored");
                EAnnotationData data = Stored(mBook).Single().ExtendInfo;
                Assert.Contains("water boils at 100'C", data.listContent[0].paramJson);
                Assert.Equal(typeof(EAnnotationTarget_Text).FullName, data.listTarget[0].targetType);

                EAnnotation note = EAnnotationMgr.Instance.GetAnnotation(data.guid);
                NoteMgr.Instance.OpenNoteEditor(note);
                PlayerLoopRunner.RunFrame();
                EventSystem.SimulateClick(FrameworkUIManager.GetInstance().GetPDType<DlgEditNote>().transform.Find("EditNote/BtnGroup/BtnDelete").gameObject);
                EventSystem.SimulateClick(FrameworkUIManager.GetInstance().GetPDType<DlgNoteDelConfirm>().transform.Find("background/BtnOk").gameObject);
                Assert.Null(EAnnotationMgr.Instance.GetAnnotation(data.guid));
                // the book's list query, answered meanwhile, replaces the cached rows (new keys) before the delete's answer
                AnnoServiceHelper.InserAll(mBook, Stored(mBook));
                Assert.True(ObservableWait.Frames(() => Stored(mBook).Count == 0), "the note was not deleted");
            }
            finally
            {
                EAnnoMain.Instance.clickSave -= onSave;
            }
        }

        // Job 4: painting on a page stores one paint annotation for the page and opens the painter on the user's folder
        // of that book and page; a second click reuses it. The eraser opens on the same folder.
        [Fact]
        public void PaintingAPageStoresItsPaintAnnotationOnceAndOpensThePainterOnItsFolder()
        {
            EAnnoMain.Instance.SetCurBookGuid(mBook);
            // 031's SetPageTarget: the shown pages' roots, then their elements.
            Book book = BookMgr.GetInstance().GetBook(mBook);
            ObjectDataMgr.GetInstance().SetCurRoots(book.GetBookView().GetCurViewRoot().Where(r => r != null).ToList());
            var chapter = book.GetBookFormat().GetChapterByIndex(0);
            List<IElement> elements = chapter.GetElementByPage(0).Select(chapter.GetElementByAnchor).ToList();
            ObjectDataMgr.GetInstance().SetCurData(elements);
            EAnnoMain.Instance.SetBookElements();
            string page = elements[0].GetAnchor();

            EAnnoMain.Instance.OnClickPaint();
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgPainterWindow>());
            string dir = Application.streamingAssetsPath + "/ThirdPlugins/VLPaint/u1/" + mBook + "/" + page;
            Assert.True(Directory.Exists(dir));
            Assert.True(ObservableWait.Frames(() => Stored(mBook).Any(r => r.IsServerData)), "the paint annotation was not stored");
            Assert.Equal(typeof(EAnnotationTarget_Paint).FullName, Stored(mBook).Single().ExtendInfo.listTarget[0].targetType);

            FrameworkUIManager.GetInstance().CloseAllWnd();
            EAnnoMain.Instance.OnClickPaint();
            EAnnoMain.Instance.OnClickEarse();
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgEarserWindow>());
            PlayerLoopRunner.RunFrames(20);
            Assert.Single(Stored(mBook));
        }

        private class PagesTarget : EAnnotationTarget
        {
            public int[] pages;
            public string[] words;
        }

        // The storage of a target's fields: an array field keeps its elements through save and load.
        [Fact]
        public void ATargetsArrayFieldsAreStoredWithTheirElements()
        {
            string json = (string)EAnnotationSerializer.Serialize(new PagesTarget { targetGUID = "p0", pages = new[] { 3, 4 }, words = new[] { "ice", "water" } });
            var loaded = new PagesTarget();
            EAnnotationSerializer.DeSerializeOverWrite(json, loaded);
            Assert.Equal(new[] { 3, 4 }, loaded.pages);
            Assert.Equal(new[] { "ice", "water" }, loaded.words);
            Assert.Equal("p0", loaded.targetGUID);
        }

        // The signed-in user (the context as 082's sign-in writes it) is the annotations' creator when none is set, and
        // the painting goes to that user's folder.
        [Fact]
        public void ASignedInUsersMarksAndPaintingsAreTheirs()
        {
            AnnoService<EAnnotationData>.UserId = AnnoService<EAnnotationData>.UserName = null;
            Context.ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "100007");
            Context.ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserName", "dora");
            try
            {
                EAnnoMain.Instance.SetCurBookGuid(mBook);
                MenuMgr.Instance.OpenMenu(Selection(), new Vector3(500, 500, 0), true, true);
                Click("UIRoot/DlgSelectMenu/BG/Mark");
                Assert.True(ObservableWait.Frames(() => Stored(mBook).Any(r => r.IsServerData)), "the mark was not stored");
                Assert.Equal(new[] { "100007", "dora" }, new[] { Stored(mBook).Single().CreateUserId, Stored(mBook).Single().CreateUserName });

                EAnnoMain.Instance.OnClickPaint();
                Assert.True(Directory.Exists(Application.streamingAssetsPath + "/ThirdPlugins/VLPaint/100007/" + mBook));
            }
            finally
            {
                Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
                string paint = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/VLPaint/100007");
                if (Directory.Exists(paint)) Directory.Delete(paint, true);
            }
        }
    }
}
