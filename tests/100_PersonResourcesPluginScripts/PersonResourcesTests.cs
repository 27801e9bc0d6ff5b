/*
 * Drives the person-resources plug-in's desktop shelf and mobile book bag end to end against the
 * ClassificationServer fixture, whose favorites.json each test writes before it opens a window.
 * The constructor resets the scene, the classification flag and offline mode, redirects the config
 * through PointConfig, and seeds two favourites for user u7 along with the context bundle and the
 * authorization. Dispose undoes the config, the user values and the mobile switches so that the
 * next test starts on the desktop side. Each test opens a window through FrameworkUIManager, waits
 * frame by frame with ObservableWait, presses buttons found by scene path, then checks the visible
 * state and, where a book is deleted, the favourites file on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Context;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Common;
using PersonResourcesPlugin.Scripts.View;
using ResClassify;
using Tests.ResClassifyTests;
using UnityEngine;
using UnityEngine.UI;
using utils;
using PersonResourcesPlugin.Scripts.View.MobileUI;
using Xunit;

namespace Tests.PersonResourcesTests
{
    /// <summary>
    /// 100's desktop shelf as the reader opens it, over the classification stand-ins (107's ClassificationServer), with
    /// user u7's favourites Owl Song and Crow on the server. The shelf's dialog reads ResClassifyConfig.json, so the
    /// test points it at the stand-ins while it runs.
    /// </summary>
    public class PersonResourcesTests : IClassFixture<ClassificationServer>, IDisposable
    {
        private readonly ClassificationServer _server;
        /// <summary>
        /// Holds whatever PointConfig returned; it is read only in Dispose, where RestoreConfig
        /// gets it back.
        /// </summary>
        private readonly string _shipped;

        public PersonResourcesTests(ClassificationServer server)
        {
            _server = server;
            // Windows left open by an earlier test are dropped first, so every transform.Find by
            // path below sees only objects this test created.
            PlayerLoopRunner.ClearScene();
            // A true flag left by an earlier test in the same process must not carry over, so each
            // test starts with the component marked uninitialised.
            ResClassifyComponent.Instance.isResClassifyInit = false;
            ResInfoConfig.Instance.SetOfflineMode(false);
            // This must run before any window opens, because the shelf dialog reads the config
            // when it is opened.
            _shipped = server.PointConfig("CN", "zh-CN", "p1");
            // The file is rewritten for every test because the delete tests remove rows from it.
            // Both rows belong to u7, the id put into the bundle below, and their order, owl then
            // crow, is the shelf order the first test expects.
            File.WriteAllText(Path.Combine(server.Data, "bs", "favorites.json"), @"[
                {""user"":""u7"",""id"":""owl"",""category_guid"":"""",""title"":""Owl Song"",""creator"":""Ann"",""version"":""1.0""},
                {""user"":""u7"",""id"":""crow"",""category_guid"":"""",""title"":""Crow"",""creator"":""Bo"",""version"":""1.0""}]");
            // A non-empty user id here is what LoginStateFollowsTheContextsUser reads as signed
            // in; clearing it is how that test signs out.
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "u7");
            Authentication.InitAuthorization("u7", "key", DateTime.Now, DateTime.Now, false);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", "Ann");
            // Each test starts outside manage mode; only the delete test turns it on, by pressing
            // ManageButton.
            BookItemMgr.GetInstance().IsManaged = false;
            // Desktop layout by default; OpenBag switches both of these to mobile, and Dispose
            // switches them back.
            EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
        }

        public void Dispose()
        {
            // OpenBag leaves isMobile true and the UI folder at "Mobile", so both are reset before
            // the config and the user values.
            EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
            ClassificationServer.RestoreConfig(_shipped);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", null);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", null);
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>
        /// Returns only once the shelf has settled: first exactly `books` cells must exist, then
        /// the first cell must show its name, which marks it centred. Each failure message carries
        /// the count actually seen.
        /// </summary>
        private static DlgPersonResuorcesPanel OpenShelf(int books)
        {
            var dlg = (DlgPersonResuorcesPanel)FrameworkUIManager.GetInstance().OpenWnd<DlgPersonResuorcesPanel>();
            Assert.True(ObservableWait.Frames(() => Cells(dlg).Count == books), "shelf shows " + Cells(dlg).Count + " books");
            Assert.True(ObservableWait.Frames(() => NameShown(Cells(dlg)[0])), "the first book is not centred");
            return dlg;
        }

        /// <summary>
        /// Sorted by DataIndex so that index 0 is always the first data item, whatever order the
        /// cells have in the hierarchy.
        /// </summary>
        private static List<MyBookItem> Cells(DlgPersonResuorcesPanel dlg) =>
            dlg.transform.Find("NewBookShelf").GetComponentsInChildren<MyBookItem>().OrderBy(c => c.DataIndex).ToList();

        private static string Name(MyBookItem cell) => cell.transform.Find("NameGroup/bookname").GetComponent<Text>().text;

        /// <summary>
        /// Only the centred cell has its NameGroup active; the first test expects {true, false} for
        /// two books, so this flag is used throughout as the sign of selection.
        /// </summary>
        private static bool NameShown(MyBookItem cell) => cell.transform.Find("NameGroup").gameObject.activeSelf;

        /// <summary>
        /// activeSelf reads the object's own flag only, not whether its parents are active.
        /// </summary>
        private static bool Active(DlgPersonResuorcesPanel dlg, string path) => dlg.transform.Find(path).gameObject.activeSelf;

        /// <summary>Job 1: the user's favourites fill the shelf in the server's order; the first is centred (its name shown), only Next is offered.</summary>
        [Fact]
        public void ShelfShowsTheFavouritesWithTheFirstCentred()
        {
            var dlg = OpenShelf(2);
            var cells = Cells(dlg);
            // Titles come out in the order the server file lists them, not sorted.
            Assert.Equal(new[] { "Owl Song", "Crow" }, cells.Select(Name));
            Assert.Equal(new[] { true, false }, cells.Select(NameShown));
            // At index 0 there is nothing before, so Previous is hidden while Next is shown;
            // EmptyTipBg stays off because the list is not empty.
            Assert.False(Active(dlg, "PrevCellButton"));
            Assert.True(Active(dlg, "NextCellButton"));
            Assert.False(Active(dlg, "EmptyTipBg"));
        }

        /// <summary>The previous/next buttons follow the selection: at the last book only Previous is offered.</summary>
        [Fact]
        public void NextSelectsTheFollowingBookUpToTheLast()
        {
            var dlg = OpenShelf(2);
            dlg.transform.Find("NextCellButton").GetComponent<Button>().onClick.Invoke();
            // The selection moves on a later frame, so the test waits for the second cell to show
            // its name; the first loses its name at the same time.
            Assert.True(ObservableWait.Frames(() => NameShown(Cells(dlg)[1])));
            Assert.False(NameShown(Cells(dlg)[0]));
            Assert.True(Active(dlg, "PrevCellButton"));
            // At the last of two books the buttons are the reverse of the opening state.
            Assert.False(Active(dlg, "NextCellButton"));
        }

        /// <summary>Job 2: a search narrows the shelf to the matching favourites; ticked books deleted in manage mode are un-collected on the server.</summary>
        [Fact]
        public void SearchNarrowsAndDeleteUncollects()
        {
            var dlg = OpenShelf(2);
            // Typing "Crow" leaves one cell; ClearButton then brings both back before the delete
            // step.
            InputField.SimulateTyping(dlg.transform.Find("TopPanel/SearchInputField").GetComponent<InputField>(), "Crow");
            Assert.True(ObservableWait.Frames(() => Cells(dlg).Count == 1 && Name(Cells(dlg)[0]) == "Crow"));
            dlg.transform.Find("TopPanel/ClearButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(ObservableWait.Frames(() => Cells(dlg).Count == 2));

            dlg.transform.Find("TopPanel/ManageButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(Active(dlg, "DeleteBook"));
            // Cell 1 in DataIndex order is Crow; its SelectState toggle marks it for deletion.
            Cells(dlg)[1].transform.Find("SelectState").GetComponent<Toggle>().isOn = true;
            dlg.transform.Find("DeleteBook").GetComponent<Button>().onClick.Invoke();
            Assert.True(ObservableWait.Frames(() => Cells(dlg).Count == 1));
            Assert.Equal("Owl Song", Name(Cells(dlg)[0]));
            // After the delete, DeleteBook is hidden again.
            Assert.False(Active(dlg, "DeleteBook"));
            // The server rewrites the file, so the check reads the disk. DoesNotContain("crow") is
            // case-sensitive: it looks for the id, not the title "Crow".
            string favourites = File.ReadAllText(Path.Combine(_server.Data, "bs", "favorites.json"));
            Assert.Contains("owl", favourites);
            Assert.DoesNotContain("crow", favourites);
        }

        /// <summary>Job 3: a press on another book centres it; a press on the centred book hands it to the host's OnResOpenAction.</summary>
        [Fact]
        public void PressCentresABookAndASecondPressOpensIt()
        {
            var dlg = OpenShelf(2);
            var opened = new List<BookItemInfo>();
            // Opens are recorded in the list instead of being handled by a host.
            dlg.OnResOpenAction = opened.Add;
            // The same button is pressed twice; what it does depends on whether its cell is
            // already centred.
            var crow = Cells(dlg)[1].transform.Find("DownloadButton").GetComponent<Button>();
            crow.onClick.Invoke();
            Assert.True(ObservableWait.Frames(() => NameShown(Cells(dlg)[1])));
            // The first press only centres Crow; nothing has been opened yet.
            Assert.Empty(opened);
            crow.onClick.Invoke();
            // Assert.Single also fails if the second press opened the book more than once.
            Assert.Equal("crow", Assert.Single(opened).bookId);
        }

        /// <summary>Job 4: with a user id in the context the signed-in head shows and the person centre names the nickname; without one the shelf is signed out.</summary>
        [Fact]
        public void LoginStateFollowsTheContextsUser()
        {
            var dlg = OpenShelf(2);
            // The constructor put u7 in the bundle, so the signed-in head is shown and the
            // signed-out one is hidden.
            Assert.True(Active(dlg, "TopPanel/HeadIconButton"));
            Assert.False(Active(dlg, "TopPanel/UnLoginHeadIconButton"));
            dlg.transform.Find("PersonCenterPanel/PersonCenterBtn").GetComponent<Button>().onClick.Invoke();
            // The person centre opens under UIRoot, not under the shelf, so it is found from the
            // scene root.
            var center = GameObject.Find("UIRoot").transform.Find("DlgPersonCenter");
            Assert.Equal("Ann", center.Find("LoginInPanel/UserName").GetComponent<Text>().text);
            Assert.False(center.Find("UnLoginPanel").gameObject.activeSelf);

            bool exited = false;
            // The handler clears the user id as a host would; the checks below run with no frame
            // wait, so the shelf must switch its heads within the same click.
            dlg.OnExitLogin += () => { exited = true; ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", ""); };
            dlg.transform.Find("PersonCenterPanel/ExitButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(exited);
            Assert.False(Active(dlg, "TopPanel/HeadIconButton"));
            Assert.True(Active(dlg, "TopPanel/UnLoginHeadIconButton"));
        }

        /// <summary>
        /// Rewrites the favourites, switches to the mobile UI folder and re-initialises the plug-in
        /// before opening the bag. isInitFinish is cleared first so the wait cannot pass on a value
        /// left true by an earlier call.
        /// </summary>
        private DlgMyBookBag OpenBag(string favourites, int books)
        {
            File.WriteAllText(Path.Combine(_server.Data, "bs", "favorites.json"), favourites);
            EBookUtils.isMobile = true;
            FrameworkUIManager.GetInstance().SetUIFolder("Mobile");
            var plugin = global::PersonResourcesPlugin.PersonResourcesPlugin.GetInstance();
            plugin.isInitFinish = false;
            plugin.Initialize();
            Assert.True(ObservableWait.Frames(() => plugin.isInitFinish), "the plug-in did not finish initialising");
            var bag = (DlgMyBookBag)FrameworkUIManager.GetInstance().OpenWnd<DlgMyBookBag>();
            Assert.True(ObservableWait.Frames(() => SmallBooks(bag).Count == books), "the list shows " + SmallBooks(bag).Count + " books");
            return bag;
        }

        /// <summary>
        /// Inactive items are included by passing true. The Where drops destroyed components, which
        /// Unity's bool conversion reports as false.
        /// </summary>
        private static List<SmallBookItem> SmallBooks(DlgMyBookBag bag) =>
            bag.transform.Find("ListModeView/Viewport/Content").GetComponentsInChildren<SmallBookItem>(true).Where(b => b).ToList();

        /// <summary>Job 5: the mobile bag lists every favourite; in delete mode the ticked book is named in the confirmation and, confirmed, un-collected.</summary>
        [Fact]
        public void MobileBagDeletesTheTickedBookAfterConfirmation()
        {
            var bag = OpenBag(@"[{""user"":""u7"",""id"":""owl"",""category_guid"":"""",""title"":""Owl Song""},{""user"":""u7"",""id"":""crow"",""category_guid"":"""",""title"":""Crow""}]", 2);
            // SmallBookItem cells live under ListModeView, so the bag is switched to list mode
            // before ticking.
            bag.transform.Find("BookDisplayPanel/ListModeBtn").GetComponent<Button>().onClick.Invoke();
            // ArrangementBtn puts the bag into delete mode, where the toggles and DelGroup are
            // used.
            bag.transform.Find("MobileTopGroup/ArrangementBtn").GetComponent<Button>().onClick.Invoke();
            // The book is picked by id, not by position, so the list's order does not matter.
            SmallBooks(bag).Single(b => b.Info.bookId == "crow").SetToggleState(true);
            bag.transform.Find("DelGroup/DeleteBook").GetComponent<Button>().onClick.Invoke();
            var confirm = bag.transform.Find("DelConfrimGroup/DelOnlyOneText").GetComponent<Text>();
            // The confirmation text is filled on a later frame and must name the ticked book's
            // title.
            Assert.True(ObservableWait.Frames(() => confirm.text.Contains("Crow")));
            bag.transform.Find("DelConfrimGroup/DelConfrimBook").GetComponent<Button>().onClick.Invoke();
            Assert.True(ObservableWait.Frames(() => SmallBooks(bag).Count == 1 && SmallBooks(bag)[0].Info.bookId == "owl"));
            Assert.DoesNotContain("crow", File.ReadAllText(Path.Combine(_server.Data, "bs", "favorites.json")));
        }

        /// <summary>Past six favourites the bag's shelf holds the first five and a group cell; at the group the show-all button counts every book.</summary>
        [Fact]
        public void MobileShelfGroupsTheBooksPastTheFifth()
        {
            // Builds seven rows, b1 to b7, titled "Book 1" to "Book 7", all for u7.
            string seven = "[" + string.Join(",", Enumerable.Range(1, 7).Select(i => "{\"user\":\"u7\",\"id\":\"b" + i + "\",\"category_guid\":\"\",\"title\":\"Book " + i + "\"}")) + "]";
            var bag = OpenBag(seven, 7);
            var shelf = bag.transform.Find("BookDisplayPanel/NewBookShelf").GetComponent<MyBookScrollView>();
            // Seven books give 6 data items: the first five books plus one group cell holding the
            // other two.
            Assert.Equal(6, shelf.scrollPositionController.GetDataCount());
            // Index 5 is the group cell; selecting it is what brings up the show-all button.
            shelf.UpdateSelection(5);
            var showAll = bag.transform.Find("BookDisplayPanel/ShowAllBookBtn");
            Assert.True(ObservableWait.Frames(() => showAll.gameObject.activeSelf));
            // The expected label carries 7, the count of every favourite, rather than the two
            // books inside the group.
            Assert.Equal("全部7本", showAll.GetComponentInChildren<Text>().text);
        }
    }
}
