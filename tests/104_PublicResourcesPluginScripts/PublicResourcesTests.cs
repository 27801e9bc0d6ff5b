/*
 * Exercises the public-resources plug-in against ClassificationServer data: initialisation, the
 * desktop store's categories, tiles, paging and search, the mobile store's groups, the collect API
 * and the progress dialog. The constructor closes SQLite before deleting its file so each test
 * starts with an empty store database, redirects the config, writes one favourite (owl) for u8 and
 * adds a canvas tagged BookCanvas. Tests that rewrite categories.json or resources.json keep the
 * old text and put it back in finally, since the fixture's data is shared by the whole class.
 * Helpers wait through ObservableWait, and Ask turns a callback API into a plain return value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Context;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.View;
using PublicResourcesPlugin.Scripts.View.Mobile;
using PublicResourcesPlugin.Scripts.View.Mobile.BookGroup;
using PublicResourcesPlugin.Scripts.View.Mobile.BookItem;
using utils;
using ResClassify;
using SQLite;
using SqlPlugin.Scripts;
using Tests.ResClassifyTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.PublicResourcesTests
{
    /// <summary>
    /// 104's store as the reader opens it, over the classification stand-ins (107's ClassificationServer: the second
    /// level of p1 is Birds, with Owl Song and Crow), with Owl Song already a favourite; ResClassifyConfig.json points at
    /// the stand-ins while a test runs, and the store's SQLite file starts afresh.
    /// </summary>
    public class PublicResourcesTests : IClassFixture<ClassificationServer>, IDisposable
    {
        private readonly ClassificationServer _server;
        private readonly string _shipped;

        public PublicResourcesTests(ClassificationServer server)
        {
            _server = server;
            PlayerLoopRunner.ClearScene();
            // The connection is closed first so the file is not in use when it is deleted; the
            // store then starts from a new database.
            SqliteMgr.Intance.Close();
            File.Delete(EbookDbMgr.Instance.DbFile);
            ResClassifyComponent.Instance.isResClassifyInit = false;
            ResInfoConfig.Instance.SetOfflineMode(false);
            _shipped = server.PointConfig("CN", "zh-CN", "p1");
            // Only owl is a favourite, so crow starts uncollected;
            // CollectedBookIsReportedCollected relies on that.
            File.WriteAllText(Path.Combine(server.Data, "bs", "favorites.json"), @"[{""user"":""u8"",""id"":""owl"",""category_guid"":"""",""title"":""Owl Song"",""creator"":""Ann""}]");
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "u8");
            Authentication.InitAuthorization("u8", "key", DateTime.Now, DateTime.Now, false);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", "Bo");
            // The canvas is tagged BookCanvas and created fresh each time; ClearScene in Dispose
            // removes it again.
            new GameObject("BookCanvas", typeof(RectTransform), typeof(Canvas)).tag = "BookCanvas";
            // Desktop layout by default; the mobile test switches both values and restores them in
            // its own finally.
            EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
        }

        public void Dispose()
        {
            ClassificationServer.RestoreConfig(_shipped);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", null);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", null);
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>
        /// The plug-in is a single instance shared across tests; isInitFinish is cleared before
        /// Initialize so the wait cannot pass on a value left true by an earlier call.
        /// </summary>
        private static void InitPlugin()
        {
            var plugin = global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance();
            plugin.isInitFinish = false;
            plugin.Initialize();
            Assert.True(ObservableWait.Frames(() => plugin.isInitFinish), "the plug-in did not finish initialising");
        }

        /// <summary>
        /// Waits only for some tile to appear; callers then wait for the exact count they expect.
        /// </summary>
        private static DlgPublicResourcesPanel OpenStore()
        {
            var dlg = (DlgPublicResourcesPanel)FrameworkUIManager.GetInstance().OpenWnd<DlgPublicResourcesPanel>();
            Assert.True(ObservableWait.Frames(() => Tiles(dlg).Count > 0), "no books shown");
            return dlg;
        }

        /// <summary>
        /// Tiles sit in two row roots, each a row of four, so a full page of eight spans both. The
        /// Where drops destroyed tiles, via Unity's bool conversion, and detached ones.
        /// </summary>
        private static List<Transform> Tiles(DlgPublicResourcesPanel dlg) =>
            new[] { "BookDisplayPanel/ResContentRoot", "BookDisplayPanel/ResContentRoot2" }
                .SelectMany(p => dlg.transform.Find(p).Cast<Transform>()).Where(t => t && t.parent != null).ToList();

        /// <summary>
        /// Names are sorted, so comparisons do not depend on the order in which tiles were laid
        /// out.
        /// </summary>
        private static List<string> TileNames(DlgPublicResourcesPanel dlg) =>
            Tiles(dlg).Select(t => t.Find("Describe").GetComponent<Text>().text).OrderBy(n => n).ToList();

        /// <summary>
        /// The callback stores its argument and sets a flag; frames run until the flag is set, and
        /// the stored value is returned. If the callback is called more than once, the last value
        /// wins; if it is never called, the assert fails with "no answer".
        /// </summary>
        private static T Ask<T>(Action<Action<T>> call)
        {
            bool answered = false;
            T answer = default(T);
            call(a => { answer = a; answered = true; });
            Assert.True(ObservableWait.Frames(() => answered), "no answer");
            return answer;
        }

        /// <summary>Job 1: Initialize sets up ResFactory from ResManagerConfig.json and then ResClassify, adds the collect service and reports ready.</summary>
        [Fact]
        public void InitializeSetsUpTheServicesAndReportsReady()
        {
            InitPlugin();
            // Initialize must leave a CollectApiService on an object named ServerObj.
            Assert.NotNull(GameObject.Find("ServerObj").GetComponent<CollectApiService>());
        }

        /// <summary>Job 2: the store lists the categories and the first one's books (a favourite marked collected); a search narrows the list.</summary>
        [Fact]
        public void StoreListsTheFirstCategorysBooksAndSearches()
        {
            InitPlugin();
            var dlg = OpenStore();
            var nodes = dlg.GetTfCategroyNodePanel().GetComponentsInChildren<Toggle>().Select(t => t.transform.Find("Label").GetComponent<Text>().text);
            // At the level the store lists, the only category node is Birds.
            Assert.Equal(new[] { "Birds" }, nodes);
            Assert.True(ObservableWait.Frames(() => Tiles(dlg).Count == 2));
            Assert.Equal(new[] { "Crow", "Owl Song" }, TileNames(dlg));
            // The first category's list is asked twice (chosen, then its toggle switched on) and each answer redraws the
            // tiles: the Owl Song tile is looked up afresh until the one shown is marked collected.
            Assert.True(ObservableWait.Frames(() => Tiles(dlg).Any(t => t.Find("Describe").GetComponent<Text>().text == "Owl Song" && t.Find("Collected").gameObject.activeSelf)));
            // Two books fit on one page of eight, so the counter reads page 1 of 1.
            Assert.Equal("1/1", dlg.transform.Find("PageText").GetComponent<Text>().text);

            InputField.SimulateTyping(dlg.transform.Find("TopPanel/SearchInputField").GetComponent<InputField>(), "Crow");
            Assert.True(ObservableWait.Frames(() => Tiles(dlg).Count == 1 && TileNames(dlg)[0] == "Crow"));
        }

        /// <summary>A category's books go 8 to a page (two rows of 4): ten books make pages 1/2 and 2/2, the second holding two.</summary>
        [Fact]
        public void TenBooksMakeTwoPagesOfEight()
        {
            string categories = Path.Combine(_server.Data, "bs", "categories.json"), resources = Path.Combine(_server.Data, "bs", "resources.json");
            string oldCategories = File.ReadAllText(categories), oldResources = File.ReadAllText(resources);
            try
            {
                // Trimming the closing ']' and appending ",{...}]" adds a Fish category under
                // animals; this relies on the file being a JSON array.
                File.WriteAllText(categories, oldCategories.TrimEnd().TrimEnd(']') + @",{""id"":""fish"",""name"":""Fish"",""dimension_id"":""dim-opus"",""parent_id"":""animals""}]");
                // Appends ten books, fish1 to fish10, all tagged with the new fish category.
                File.WriteAllText(resources, oldResources.TrimEnd().TrimEnd(']') + string.Concat(Enumerable.Range(1, 10).Select(i =>
                    @",{""id"":""fish" + i + @""",""title"":""Fish " + i + @""",""author"":""Fa"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""fish""],""format_type"":""EBOOK""}")) + "]");
                InitPlugin();
                var dlg = OpenStore();
                // The store still opens on Birds with its two books before Fish is chosen.
                Assert.True(ObservableWait.Frames(() => Tiles(dlg).Count == 2));
                var fish = dlg.GetTfCategroyNodePanel().GetComponentsInChildren<Toggle>().Single(t => t.transform.Find("Label").GetComponent<Text>().text == "Fish");
                fish.isOn = true;
                var page = dlg.transform.Find("PageText").GetComponent<Text>();
                // Ten books at eight a page give two pages, the first showing 8.
                Assert.True(ObservableWait.Frames(() => page.text == "1/2" && Tiles(dlg).Count == 8));
                // The first row root holds four tiles, the first of the two rows.
                Assert.Equal(4, dlg.transform.Find("BookDisplayPanel/ResContentRoot").childCount);
                dlg.transform.Find("NextPageButton").GetComponent<Button>().onClick.Invoke();
                // Page 2 holds what is left: 10 − 8 = 2.
                Assert.True(ObservableWait.Frames(() => page.text == "2/2" && Tiles(dlg).Count == 2));
                // On the last page Next is disabled and Previous enabled.
                Assert.False(dlg.transform.Find("NextPageButton").GetComponent<Button>().interactable);
                Assert.True(dlg.transform.Find("PrePageButton").GetComponent<Button>().interactable);

                // A search's pages are its own: with two sharks added to Fish, "Fish" finds ten, and page 2 holds two.
                File.WriteAllText(resources, File.ReadAllText(resources).TrimEnd().TrimEnd(']') + string.Concat(Enumerable.Range(11, 2).Select(i =>
                    @",{""id"":""fish" + i + @""",""title"":""Shark " + i + @""",""author"":""Fa"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""fish""],""format_type"":""EBOOK""}")) + "]");
                InputField.SimulateTyping(dlg.transform.Find("TopPanel/SearchInputField").GetComponent<InputField>(), "Fish");
                Assert.True(ObservableWait.Frames(() => page.text == "1/2" && Tiles(dlg).Count == 8));
                dlg.transform.Find("NextPageButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(ObservableWait.Frames(() => page.text == "2/2" && Tiles(dlg).Count == 2));
            }
            finally
            {
                // The original files go back even when an assert fails, so the later tests see the
                // usual Birds data.
                File.WriteAllText(categories, oldCategories);
                File.WriteAllText(resources, oldResources);
            }
        }

        /// <summary>
        /// Job 3: the mobile store shows the classes under ClassifyValueConfig.json's normal category and a book group for
        /// each of the system category's "recommended" and "guess" subcategories, laid out as each says (1 a row, 3 a grid);
        /// a class opens its classification, a group a subcategory.
        /// </summary>
        [Fact]
        public void MobileStoreShowsClassesAndGroupsByLayout()
        {
            string categories = Path.Combine(_server.Data, "bs", "categories.json"), resources = Path.Combine(_server.Data, "bs", "resources.json");
            string oldCategories = File.ReadAllText(categories), oldResources = File.ReadAllText(resources);
            try
            {
                // The tree is shop, with a normal branch (Animals, then Birds with layout 2) and a
                // system branch (Recommended with layout 1, Guess with layout 3).
                File.WriteAllText(categories, @"[
                    {""id"":""shop"",""name"":""Shop"",""dimension_id"":""dim-opus"",""parent_id"":""""},
                    {""id"":""cat-normal"",""name"":""Classes"",""dimension_id"":""dim-opus"",""parent_id"":""shop""},
                    {""id"":""cat-system"",""name"":""For you"",""dimension_id"":""dim-opus"",""parent_id"":""shop""},
                    {""id"":""animals"",""name"":""Animals"",""dimension_id"":""dim-opus"",""parent_id"":""cat-normal""},
                    {""id"":""birds"",""name"":""Birds"",""dimension_id"":""dim-opus"",""parent_id"":""animals"",""layout"":2},
                    {""id"":""cat-recommend"",""name"":""Recommended"",""dimension_id"":""dim-opus"",""parent_id"":""cat-system"",""layout"":1},
                    {""id"":""cat-guess"",""name"":""Guess"",""dimension_id"":""dim-opus"",""parent_id"":""cat-system"",""layout"":3}]");
                // owl is tagged Recommended and crow Guess, so each group gets one book and Birds
                // gets both.
                File.WriteAllText(resources, @"[
                    {""id"":""owl"",""title"":""Owl Song"",""author"":""Ann"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""birds"",""cat-recommend""],""format_type"":""EBOOK""},
                    {""id"":""crow"",""title"":""Crow"",""author"":""Bo"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""birds"",""cat-guess""],""format_type"":""EBOOK""}]");
                EBookUtils.isMobile = true;
                FrameworkUIManager.GetInstance().SetUIFolder("Mobile");
                InitPlugin();
                var store = (DlgBookStorePanel)FrameworkUIManager.GetInstance().OpenWnd<DlgBookStorePanel>();
                // Waits for both system groups to exist and for one SimpleBookItem to be drawn.
                Assert.True(ObservableWait.Frames(() => store.GetComponentsInChildren<BaseBookGroup>().Length == 2 && store.GetComponentsInChildren<SimpleBookItem>().Length == 1));
                Assert.Equal(new[] { "Animals" }, store.GetComponentsInChildren<ClassifyItem>().Select(c => c.transform.Find("Text").GetComponent<Text>().text));
                var groups = store.GetComponentsInChildren<BaseBookGroup>().ToDictionary(g => g.transform.Find("BookText").GetComponent<Text>().text);
                // The layout picks the group type: 1 gives HorizontalBookGroup and 3 gives
                // GridBookGroup.
                Assert.IsType<HorizontalBookGroup>(groups["Recommended"]);
                Assert.IsType<GridBookGroup>(groups["Guess"]);
                // Guess's content fills on a later frame with its single book, crow.
                Assert.True(ObservableWait.Frames(() => groups["Guess"].transform.Find("Content").childCount == 1));

                // Pressing the Animals class opens DlgClassification under UIRoot; Birds' layout 2
                // shows both books as DetailBookItem cells in a VerticalBookGroup.
                store.GetComponentInChildren<ClassifyItem>().GetComponent<Button>().onClick.Invoke();
                var classification = GameObject.Find("UIRoot").transform.Find("DlgClassification");
                Assert.True(ObservableWait.Frames(() => classification.GetComponentsInChildren<DetailBookItem>().Length == 2));
                Assert.IsType<VerticalBookGroup>(classification.GetComponentInChildren<BaseBookGroup>());
            }
            finally
            {
                File.WriteAllText(categories, oldCategories);
                File.WriteAllText(resources, oldResources);
                // Restoring the mobile switches here keeps the later tests on the desktop layout.
                EBookUtils.isMobile = false;
                FrameworkUIManager.GetInstance().SetUIFolder("");
            }
        }

        /// <summary>Job 4: a book collected through BookRequestApi is reported collected, and the category's list carries it.</summary>
        [Fact]
        public void CollectedBookIsReportedCollected()
        {
            InitPlugin();
            // SyncData runs before the queries below.
            SingleTon<BookRequestApi>.Instance.SyncData(null);
            // Only owl was seeded, so crow starts out uncollected.
            Assert.False(Ask<bool>(done => SingleTon<BookRequestApi>.Instance.IsCollected("crow", done)));
            // The BookItemInfo passed to CollectBook is taken from Birds' own list rather than
            // built by hand.
            var crow = Ask<List<BookItemInfo>>(done => SingleTon<BookRequestApi>.Instance.GetItemListById("birds", done)).Single(b => b.bookId == "crow");
            Assert.True(Ask<bool>(done => SingleTon<BookRequestApi>.Instance.CollectBook(crow, done)));
            Assert.True(Ask<bool>(done => SingleTon<BookRequestApi>.Instance.IsCollected("crow", done)));
            // Collecting writes through to the server's favourites file.
            Assert.Contains("crow", File.ReadAllText(Path.Combine(_server.Data, "bs", "favorites.json")));
        }

        /// <summary>Job 5: the progress dialog shows a fraction as a percentage with one decimal; the person centre names the signed-in user.</summary>
        [Fact]
        public void ProgressShowsThePercentageAndPersonCentreTheUser()
        {
            // The progress dialog is opened without initialising the plug-in first.
            var bar = (DlgProgressBar)FrameworkUIManager.GetInstance().OpenWnd<DlgProgressBar>();
            // 0.425 shows as 42.5% with one decimal; the slider takes the fraction itself,
            // compared to 3 decimal places.
            bar.UpdateProgressValue(0.425f);
            Assert.Equal("42.5%", bar.transform.Find("ProgressBar/ProgressValue").GetComponent<Text>().text);
            Assert.Equal(0.425f, bar.transform.Find("ProgressBar").GetComponent<Slider>().value, 3);

            InitPlugin();
            var dlg = OpenStore();
            dlg.transform.Find("PersonCenterPanel/PersonCenterBtn").GetComponent<Button>().onClick.Invoke();
            var center = GameObject.Find("UIRoot").transform.Find("DlgPersonCenter");
            // The person centre shows the nickname the constructor put into the bundle.
            Assert.Equal("Bo", center.Find("LoginInPanel/UserName").GetComponent<Text>().text);
        }
    }
}
