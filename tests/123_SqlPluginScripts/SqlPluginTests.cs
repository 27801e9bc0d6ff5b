/*
 * Tests the e-book shop services in online and offline modes, with SQLite behind the offline side
 * and the shared ClassificationServer fixture at its Url behind the online side. Each test begins
 * the same way: it closes the SQLite manager, deletes the database file, clears the scene and sets
 * up the classification component online for user u5. Dispose turns offline mode off and clears
 * the user id. Service calls answer through callbacks, so Ask captures each answer and steps
 * frames until it arrives. EbookServiceMgr.Instance is read again after every offline switch
 * because it picks the service each time it is accessed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Context;
using LoginModule;
using ResClassify;
using SQLite;
using SqlPlugin.Scripts;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.SqlAdapter;
using SqlPlugin.Scripts.Table;
using Tests.ResClassifyTests;
using UnityEngine;
using Xunit;

namespace Tests.SqlPluginTests
{
    public class SqlPluginTests : IClassFixture<ClassificationServer>, IDisposable
    {
        private readonly ClassificationServer _server;

        /// <summary>A fresh e-book database and the classification services on the stand-ins, online, for user u5.</summary>
        public SqlPluginTests(ClassificationServer server)
        {
            // Closing before deleting lets go of the database file, so every test starts with no
            // e-book data.
            SqliteMgr.Intance.Close();
            File.Delete(EbookDbMgr.Instance.DbFile);
            PlayerLoopRunner.ClearScene();
            _server = server;
            InitOnline(server, "u5");
        }

        /// <summary>The classification services on the stand-ins initialised again, online, for the user (who signs the requests).</summary>
        internal static void InitOnline(ClassificationServer server, string user)
        {
            // Clearing the init flag makes Init run again rather than keep an earlier test's
            // setup, and the mode, area, project and hosts it depends on are set first.
            ResClassifyComponent.Instance.isResClassifyInit = false;
            ResInfoConfig.Instance.SetOfflineMode(false);
            ResInfoConfig.Instance.SetArea("CN");
            ResInfoConfig.Instance.SetProjectId("p1");
            ResInfoConfig.Instance.SetServerHost(server.Url + "bs/");
            ResInfoConfig.Instance.SetLobbyHost(server.Url + "lobby/");
            // The bundle value is what SqlUtils.GetUserId returns, so the tables read and written
            // below belong to this user.
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", user);
            Authentication.InitAuthorization(user, "key", DateTime.Now, DateTime.Now, false);
            bool? ok = null;
            // ok stays null until the callback fires. The assert needs both an answer within the
            // wait and a true result.
            ResClassifyComponent.Instance.Init(done => ok = done, true);
            Assert.True(ObservableWait.Frames(() => ok != null) && ok == true);
        }

        public void Dispose()
        {
            ResInfoConfig.Instance.SetOfflineMode(false);
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", null);
        }

        /// <summary>
        /// Hands call a callback that stores the answer and raises a flag, then steps frames until
        /// the flag is set. A null or false reply still counts as answered and is returned as it
        /// came.
        /// </summary>
        private static T Ask<T>(Action<Action<T>> call)
        {
            bool answered = false;
            T answer = default(T);
            call(a => { answer = a; answered = true; });
            Assert.True(ObservableWait.Frames(() => answered), "no answer");
            return answer;
        }

        /// <summary>
        /// Asks for page 1, ten books per page, of the tag's books in the ONLINE_OPUS dimension,
        /// narrowed by the optional words; null words are passed on as they are.
        /// </summary>
        private static FrontCategoryResFliter Books(string tag, string words = null) =>
            new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SettagId(tag).SetWords(words).SetPage(1).SetSize(10);

        /// <summary>The shop is the SQLite one while offline and the online one otherwise, checked at each access.</summary>
        [Fact]
        public void ShopFollowsTheOfflineSwitchAtEachAccess()
        {
            Assert.IsType<EbookOnlineService>(EbookServiceMgr.Instance);
            ResInfoConfig.Instance.SetOfflineMode(true);
            Assert.IsType<EbookLocalService>(EbookServiceMgr.Instance);
            ResInfoConfig.Instance.SetOfflineMode(false);
            Assert.IsType<EbookOnlineService>(EbookServiceMgr.Instance);
        }

        /// <summary>What the online shop answered (dimensions, categories, books, one book) the offline shop answers the same.</summary>
        [Fact]
        public void OnlineAnswersAreKeptForTheOfflineShop()
        {
            var online = EbookServiceMgr.Instance;
            // These online reads come first because the offline shop is later expected to give the
            // same answers without the server.
            Assert.True(Ask<bool>(done => online.GetTagDimensionByProject(done)));
            var categories = Ask<List<BookShopClassify>>(done => online.GetFrontCategory(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS"), done));
            var second = Ask<List<BookShopClassify>>(done => online.GetFrontCategoryByDimensionId(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS"), done));
            var books = Ask<List<Book>>(done => online.GetFrontCategoryList(Books("animals"), done));
            Assert.Equal(new[] { "animals", "plants" }, categories.Select(c => c.classifyId));
            Assert.Equal(new[] { "birds" }, second.Select(c => c.classifyId));
            Assert.Equal(new[] { "Bear Town", "Crow", "Owl Song" }, books.Select(b => b.name).OrderBy(n => n));

            ResInfoConfig.Instance.SetOfflineMode(true);
            ResInfoConfig.Instance.SetCurrentTag(new List<FrontCategoryTagItem>());
            var offline = EbookServiceMgr.Instance;
            Assert.True(Ask<bool>(done => offline.GetTagDimensionByProject(done)));
            // Offline categories are sorted before comparing because their order is not assumed,
            // and the offline search narrows the "animals" books to the one matching "owl".
            Assert.Equal(new[] { "animals", "plants" }, Ask<List<BookShopClassify>>(done => offline.GetFrontCategory(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS"), done)).Select(c => c.classifyId).OrderBy(i => i));
            Assert.Equal(new[] { "birds" }, Ask<List<BookShopClassify>>(done => offline.GetFrontCategoryByDimensionId(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS"), done)).Select(c => c.classifyId));
            Assert.Equal(new[] { "Owl Song" }, Ask<List<Book>>(done => offline.GetFrontCategoryList(Books("animals", "owl"), done)).Select(b => b.name));
            Assert.Equal("Ann", Ask<FrontCategoryResItem>(done => offline.GetFrontCategoryResInfo("owl", done)).author);
        }

        /// <summary>Favourites changed offline are kept as pending changes, and SyncData sends them when online.</summary>
        [Fact]
        public void FavouritesChangedOfflineAreSentBySync()
        {
            // Owl is collected online first so that the offline delete has something to remove.
            Assert.True(Ask<bool>(done => EbookServiceMgr.Instance.BatchCollectBook(new List<string> { "owl" }, done)));
            Assert.Equal(new[] { "owl" }, Ask<List<CollectBookInfo>>(done => EbookServiceMgr.Instance.GetCollectBookList("", "", done)).Select(b => b.collectBookId));

            ResInfoConfig.Instance.SetOfflineMode(true);
            var offline = EbookServiceMgr.Instance;
            Assert.True(Ask<bool>(done => offline.DelCollectBook(new CollectBookInfo { collectBookId = "owl" }, done)));
            Assert.True(Ask<bool>(done => offline.CollectBook(new CollectBookInfo { collectBookId = "oak", name = "Oak" }, done)));
            Assert.Equal(new[] { "oak" }, Ask<List<CollectBookInfo>>(done => offline.GetCollectBookList("", "", done)).Select(b => b.collectBookId));
            // The offline delete and collect each left one SyncDataInfo row for u5, two pending
            // changes in all.
            Assert.Equal(2, SqliteMgr.Intance.Select<SyncDataInfo>("userId = @p0", "u5").Count);

            ResInfoConfig.Instance.SetOfflineMode(false);
            var online = EbookServiceMgr.Instance;
            // Before the sync, the server still shows owl as collected.
            Assert.True(Ask<bool>(done => online.CheckBookCollectedStatus("owl", done)));
            // SyncDataOnline sends the pending rows and removes them. Once u5's rows reach zero,
            // the server shows owl gone and oak collected.
            EbookDbMgr.Instance.SyncDataOnline();
            Assert.True(ObservableWait.Frames(() => SqliteMgr.Intance.Select<SyncDataInfo>("userId = @p0", "u5").Count == 0));
            Assert.False(Ask<bool>(done => online.CheckBookCollectedStatus("owl", done)));
            Assert.True(Ask<bool>(done => online.CheckBookCollectedStatus("oak", done)));
        }

        /// <summary>Each user signed in at the user centre lists only the favourites they collected, again after signing in anew.</summary>
        [Fact]
        public void EachUserListsOnlyTheirOwnFavourites()
        {
            // User-centre logins go to the uc path on the same server.
            UcManager.Instance.SetUcHost(_server.Url + "uc/v0.93");
            Action<string> signIn = name =>
            {
                string error = "no answer";
                // error starts as a non-null marker and the callback overwrites it with the
                // reported error, so waiting for null means a login that answered without error.
                UcManager.Instance.Login(name, "secret", "", false, (u, e) => error = e);
                Assert.True(ObservableWait.Frames(() => error == null));
            };
            Func<IEnumerable<string>> favourites = () => Ask<List<CollectBookInfo>>(done => EbookServiceMgr.Instance.GetCollectBookList("", "", done)).Select(b => b.collectBookId);
            signIn("ann");
            Assert.True(Ask<bool>(done => EbookServiceMgr.Instance.BatchCollectBook(new List<string> { "owl" }, done)));
            signIn("bo");
            Assert.True(Ask<bool>(done => EbookServiceMgr.Instance.BatchCollectBook(new List<string> { "crow" }, done)));
            // After ann and bo each collect a book, bo lists only crow, and ann lists only owl
            // after signing in again.
            Assert.Equal(new[] { "crow" }, favourites());
            signIn("ann");
            Assert.Equal(new[] { "owl" }, favourites());
        }

        /// <summary>SDataBase makes and drops a row type's table; a dropped table cannot be read, a remade one is empty.</summary>
        [Fact]
        public void TablesAreMadeAndDroppedPerRowType()
        {
            // Init(null) runs before Save so that the Book table is in place.
            EbookDbMgr.Instance.Init(null);
            SqliteMgr.Intance.Save(new Book { Id = "b1", resId = "owl", name = "Owl" });
            var table = new SDataBase<Book>();
            // After DelTable, selecting Book rows throws because the table is gone. CreateTable
            // makes the table again with no rows.
            Assert.True(table.DelTable());
            Assert.ThrowsAny<Exception>(() => SqliteMgr.Intance.Select<Book>());
            Assert.True(table.CreateTable());
            Assert.Empty(SqliteMgr.Intance.Select<Book>());
        }

        /// <summary>Values travel as parameters: quotes and SQL in a value are stored as text, and the table stays.</summary>
        [Fact]
        public void ValuesAreStoredAsParametersNotAsSql()
        {
            EbookDbMgr.Instance.Init(null);
            // The name holds single and double quotes and a DROP TABLE statement, so any splicing
            // into the SQL text would keep the row from reading back as written.
            string name = "O'Neil \"x\"'); DROP TABLE Book; --";
            SqliteMgr.Intance.Save(new Book { Id = "b2", resId = "r'1", name = name, bookSize = 3, isCollect = true });
            // The @p0 placeholder carries r'1 as a value. Reading back the name, flag and size
            // shows all three stored exactly as given.
            var book = SqliteMgr.Intance.Select<Book>("resId = @p0", "r'1").Single();
            Assert.Equal(name, book.name);
            Assert.True(book.isCollect);
            Assert.Equal(3, book.bookSize);
        }

        /// <summary>The user is the bundle's UserInfo.UserId (a real one clears visitor status), 10000 without one.</summary>
        [Fact]
        public void UserIdComesFromTheBundleElse10000()
        {
            // InitOnline put u5 in the bundle. Clearing that value makes GetUserId fall back to
            // 10000.
            Assert.Equal("u5", SqlUtils.Instance.GetUserId());
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", null);
            Assert.Equal("10000", SqlUtils.Instance.GetUserId());
        }
    }
}
