/*
 * Runs the classification client against a local HTTP server seeded with a small catalogue of
 * dimensions, categories, resources and one lobby app. The class fixture writes those collections
 * once as JSON files into the server's data folder. It can also point the component's
 * StreamingAssets config at the server, handing back the earlier contents so a test can put them
 * back. Each test's constructor resets the scene, the component's init flag and the shared
 * ResInfoConfig and Authentication state, so tests do not depend on each other's order. Most tests
 * then call Init before querying categories, favourites, lobby scores, account calls or request
 * signing.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ResClassify;
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Service;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests.ResClassifyTests
{
    /// <summary>The business and lobby stand-ins on a free port, given a small storefront and lobby.</summary>
    public sealed class ClassificationServer : IDisposable
    {
        /// <summary>
        /// Owns the server process; Url and Data below pass straight through to it, and Dispose
        /// stops it.
        /// </summary>
        private readonly LocalServerProcess _server = new LocalServerProcess();
        public string Url => _server.Url;
        public string Data => _server.Data;

        public ClassificationServer()
        {
            // Two dimensions share the business key ONLINE_OPUS and differ by area (CN and US), so
            // the dimension a key resolves to shows which area was loaded.
            Put("bs", "tag_dimensions", @"[
                {""tag_dimension_id"":""dim-opus"",""business_key"":""ONLINE_OPUS"",""dimension_title"":""Books"",""group_code"":""LANBETEC"",""area"":""CN"",""project_guid"":""p1""},
                {""tag_dimension_id"":""dim-us"",""business_key"":""ONLINE_OPUS"",""dimension_title"":""US books"",""group_code"":""LANBETEC"",""area"":""US"",""project_guid"":""p2""}]");
            // Birds sits under Animals, so a query on animals also reaches resources tagged birds;
            // entries with an empty parent are the top level.
            Put("bs", "categories", @"[
                {""id"":""animals"",""name"":""Animals"",""dimension_id"":""dim-opus"",""parent_id"":""""},
                {""id"":""birds"",""name"":""Birds"",""dimension_id"":""dim-opus"",""parent_id"":""animals""},
                {""id"":""plants"",""name"":""Plants"",""dimension_id"":""dim-opus"",""parent_id"":""""}]");
            // Four resources belong to the CN dimension and one, us-owl, to the US one, so a
            // dimension switch shows in which ids come back.
            Put("bs", "resources", @"[
                {""id"":""owl"",""title"":""Owl Song"",""author"":""Ann"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""birds""],""format_type"":""EBOOK""},
                {""id"":""crow"",""title"":""Crow"",""author"":""Bo"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""birds""],""format_type"":""EBOOK""},
                {""id"":""bear"",""title"":""Bear Town"",""author"":""Cy"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""animals""],""format_type"":""EBOOK""},
                {""id"":""oak"",""title"":""Oak"",""author"":""Di"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""plants""],""format_type"":""EBOOK""},
                {""id"":""us-owl"",""title"":""Owl (US)"",""author"":""Ed"",""tag_dimension_id"":""dim-us"",""tag_ids"":[""birds""],""format_type"":""EBOOK""}]");
            // The single lobby app that the score test rates.
            Put("lobby", "apps", @"[{""app_id"":""maze"",""app_name"":""Maze"",""ownername"":""Ann"",""version"":""1.0"",""flag"":1}]");
        }

        /// <summary>Where ResClassifyComponent.Init reads its area, language and hosts.</summary>
        public static readonly string ConfigFile = Application.streamingAssetsPath + "/ResClassify/ResClassifyConfig.json";

        /// <summary>Points the config at this server; returns the file as it was (null: none) for RestoreConfig.</summary>
        public string PointConfig(string area, string language, string projectId)
        {
            // Keeps the earlier text, or null when no file exists, before it is overwritten.
            string shipped = File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : null;
            // StreamingAssets may not have the ResClassify folder yet; CreateDirectory does
            // nothing when it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            // The JSON is built by concatenation, so area, language and project id must not
            // contain quotes; the business and lobby hosts get the server URL plus bs/ and lobby/,
            // matching the folders Put writes.
            File.WriteAllText(ConfigFile, "{\"Area\":\"" + area + "\",\"Language\":\"" + language + "\",\"BsHost\":\"" + Url + "bs/\",\"CsHost\":\"\",\"LobbyHost\":\"" + Url + "lobby/\",\"ProjectId\":\"" + projectId + "\"}");
            return shipped;
        }

        public static void RestoreConfig(string shipped)
        {
            if (shipped != null) File.WriteAllText(ConfigFile, shipped);
        }

        private void Put(string service, string collection, string json)
        {
            // Each service gets its own folder under Data and each collection a file named after
            // it, e.g. Data/bs/categories.json.
            Directory.CreateDirectory(Path.Combine(Data, service));
            File.WriteAllText(Path.Combine(Data, service, collection + ".json"), json);
        }

        public void Dispose() { _server.Dispose(); }
    }

    public class ResClassifyTests : IClassFixture<ClassificationServer>
    {
        private readonly ClassificationServer _server;

        public ResClassifyTests(ClassificationServer server)
        {
            _server = server;
            // xUnit builds a new instance for each test, so this constructor is the per-test reset
            // of the shared singletons.
            PlayerLoopRunner.ClearScene();
            // Cleared so Init does its full setup again instead of relying on an earlier test's.
            ResClassifyComponent.Instance.isResClassifyInit = false;
            ResInfoConfig.Instance.SetOfflineMode(false);
            ResInfoConfig.Instance.SetArea("CN");
            ResInfoConfig.Instance.SetServerHost(server.Url + "bs/");
            ResInfoConfig.Instance.SetLobbyHost(server.Url + "lobby/");
            // Signs in as reader with the key key; the signing test recomputes the MAC from these
            // same two values.
            Authentication.InitAuthorization("reader", "key", DateTime.Now, DateTime.Now, false);
        }

        private static void Init()
        {
            bool? ok = null;
            // Init answers through a callback on a later frame, so frames are pumped until it has
            // answered, and the answer must be true.
            ResClassifyComponent.Instance.Init(done => ok = done, true);
            Assert.True(ObservableWait.Frames(() => ok != null));
            Assert.True(ok);
        }

        /// <summary>
        /// Page 1 with size 10 holds every matching resource of this catalogue, so lists come back
        /// whole unless a test narrows them.
        /// </summary>
        private static FrontCategoryResFliter Books(string tag) => new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SettagId(tag).SetPage(1).SetSize(10);

        /// <summary>Init reads StreamingAssets/ResClassify/ResClassifyConfig.json and loads the dimensions of its area, by key.</summary>
        [Fact]
        public void InitReadsTheConfigAndLoadsTheDimensionsOfItsArea()
        {
            // Area US makes the config the only thing that can select dim-us.
            string shipped = _server.PointConfig("US", "en-US", "");
            try
            {
                // A host Init must replace: afterwards the host equals the one in the config,
                // which shows the file was read.
                ResInfoConfig.Instance.SetServerHost("http://not-read.invalid/");
                bool? ok = null;
                ResClassifyComponent.Instance.Init(done => ok = done);
                Assert.True(ObservableWait.Frames(() => ok != null));
                Assert.True(ok);
                Assert.Equal(_server.Url + "bs/", ResInfoConfig.Instance.GetServerHost());
                // Both dimensions carry ONLINE_OPUS; the config's area US picks dim-us.
                Assert.Equal("dim-us", ResInfoConfig.Instance.GetCurrentTagByKey("ONLINE_OPUS"));
                // Init leaves a ServerObj in the scene that holds the API service component.
                Assert.NotNull(GameObject.Find("ServerObj").GetComponent<FrontCategoryApiService>());
            }
            finally
            {
                ClassificationServer.RestoreConfig(shipped);
                ResInfoConfig.Instance.SetArea("CN");
            }
        }

        /// <summary>Online the lists come from the service and fill the cache; offline ResClassifyMgr answers the same from it, until it is cleared.</summary>
        [Fact]
        public void BrowsesOnlineThenTheSameFromTheCacheOffline()
        {
            Init();
            var top = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategory(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS")));
            // Only categories with an empty parent are top level, so Birds is not listed.
            Assert.Equal(new[] { "Animals", "Plants" }, top.Select(c => c.name));
            var online = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("birds")));
            // Owl and crow are the two CN resources tagged birds; us-owl belongs to the other
            // dimension.
            Assert.Equal(new[] { "owl", "crow" }, online.items.Select(r => r.id));

            ResInfoConfig.Instance.SetOfflineMode(true);
            try
            {
                // With offline mode on, ResClassifyMgr.Instance yields the local-data
                // implementation.
                Assert.IsType<ResClassifyLocalData>(ResClassifyMgr.Instance);
                var cached = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("birds")));
                // The cache need not keep the service's order, so ids are sorted descending (owl
                // before crow) before comparing.
                Assert.Equal(new[] { "owl", "crow" }, cached.items.Select(r => r.id).OrderByDescending(i => i));
                ResClassifyComponent.Instance.ResClassifyCacheClear();
                // After the clear the offline list is empty, showing the earlier offline answer
                // came only from the cache.
                Assert.Empty(ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("birds"))).items);
                // A batch of new resources reaches the database, a row for each format of a resource.
                Func<string, ResTable.TbResource> format = f => new ResTable.TbResource { ResId = "fmt", FormatType = f, TagId = "t1", DimensionId = "d", Name = "n" };
                // Reads the tag column of the row with res_id fmt and the given format, or null
                // when there is none.
                Func<string, string> stored = f => SqliteClient.SqlServer.Instance.Select().Where("res_id='fmt' and format_type='" + f + "'").DoRead<ResTable.TbResource>().Select(r => r.TagId).FirstOrDefault();
                ResCache.FrontCategoryCacheMgr.Instance.CreateResources(new[] { format("pdf"), format("epub") }.ToList());
                // The write lands on a later frame, so this waits until both rows carry t1.
                Assert.True(ObservableWait.Frames(() => stored("pdf") == "t1" && stored("epub") == "t1"));
                // A tag added to one format's row leaves the other format's row as it was.
                ResCache.FrontCategoryCacheMgr.Instance.CreateResources(new[] { format("pdf") }.Select(r => { r.TagId = "t2"; return r; }).ToList());
                // Creating the pdf row again with tag t2 appends to its stored tags, giving t1,t2.
                Assert.True(ObservableWait.Frames(() => stored("pdf") == "t1,t2"));
                Assert.Equal("t1", stored("epub"));
            }
            finally
            {
                ResInfoConfig.Instance.SetOfflineMode(false);
            }
            // Once offline mode is off, the service implementation is returned again.
            Assert.IsType<ResClassifyServiceData>(ResClassifyMgr.Instance);
        }

        /// <summary>
        /// The filter's dimension key goes as the dimension's id, its category takes in the categories below it, words
        /// narrow by title, page and size pick the page; a value left null is not sent.
        /// </summary>
        [Fact]
        public void CategoryFiltersSelectByDimensionCategoryWordsAndPage()
        {
            Init();
            var all = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("animals")));
            // Animals takes in Birds, so bear plus owl and crow make 3; oak is under Plants and
            // us-owl is in the US dimension.
            Assert.Equal(3, all.total);
            // OWL finds Owl Song despite the case; crow and bear do not match, and us-owl is
            // outside this dimension.
            var owls = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("animals").SetWords("OWL")));
            Assert.Equal(new[] { "owl" }, owls.items.Select(r => r.id));
            // With the three in the order owl, crow, bear, page 2 of size 2 holds only bear, while
            // total still counts all 3.
            var second = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("animals").SetPage(2).SetSize(2)));
            Assert.Equal(new[] { "bear" }, second.items.Select(r => r.id));
            Assert.Equal(3, second.total);

            // Rebinding ONLINE_OPUS to dim-us sends the same filter to the US dimension, where
            // only us-owl is tagged birds.
            ResInfoConfig.Instance.SetCurrentTag(new[] { new FrontCategoryTagItem { businessKey = "ONLINE_OPUS", tagId = "dim-us" } }.ToList());
            var us = ObservableWait.Await(ResClassifyMgr.Instance.GetFrontCategoryList(Books("birds")));
            Assert.Equal(new[] { "us-owl" }, us.items.Select(r => r.id));
        }

        /// <summary>Favourites: collected books are listed and reported collected; removed ones are not.</summary>
        [Fact]
        public void FavouritesListAndCheckWhatWasCollected()
        {
            Init();
            var ids = new[] { "owl", "oak" }.Select(i => new CollectBookId().SetBookId(i)).ToList();
            // The collected ids, with an empty category id, become the favourites the next calls
            // read.
            ObservableWait.Await(CollectApiService.Instance.BatchCollectBook(new CollectBookBody().SetBookIds(ids).SetCategoryId("")));
            var list = ObservableWait.Await(CollectApiService.Instance.GetCollectBookList("", "", 1, 10));
            // Names come back in the order collected, not sorted, since Oak would sort before Owl
            // Song.
            Assert.Equal(new[] { "Owl Song", "Oak" }, list.items.Select(b => b.name));
            // isExist is 1 for a collected book and 0 once it has been removed.
            Assert.Equal(1, ObservableWait.Await(CollectApiService.Instance.CheckBookCollectStatus("", "oak")).isExist);

            ObservableWait.Await(CollectApiService.Instance.DeleteCollectBook(new DelCollectBody().SetBookIds(new[] { new CollectBookId().SetBookId("oak") })));
            Assert.Equal(0, ObservableWait.Await(CollectApiService.Instance.CheckBookCollectStatus("", "oak")).isExist);
        }

        /// <summary>A failed request reaches the observer as an ErrorMsgInfo carrying the server's error code.</summary>
        [Fact]
        public void LobbyRefusesASecondScoreWithItsErrorCode()
        {
            Init();
            // The first score for maze is accepted; a second one from the same user is refused.
            ObservableWait.Await(GameLobbyApiService.Instance.SetAppScore(new SetScoreBody { appId = "maze", score = 4, version = "1.0" }));
            var error = Assert.Throws<ErrorMsgInfo>(() => ObservableWait.Await(GameLobbyApiService.Instance.SetAppScore(new SetScoreBody { appId = "maze", score = 2, version = "1.0" })));
            // The refusal's code sits in responseErrorMsgInfo, not in the exception's own code.
            Assert.Equal("LANNEREX_LOBBY/ALLREADY_SET_SCORE", error.responseErrorMsgInfo.code);
            var detail = ObservableWait.Await(GameLobbyApiService.Instance.GetResDetails("maze"));
            // The refused score leaves the first score of 4 and a count of 1.
            Assert.Equal(4, detail.userScore);
            Assert.Equal(1, detail.scoreCount);
        }

        /// <summary>The avatar goes up in the session the account service opens and comes back; a token is logged out once.</summary>
        [Fact]
        public void AvatarUploadsIntoItsSessionAndATokenLogsOutOnce()
        {
            Init();
            // The account service is added to the ServerObj that Init created.
            var account = ResClassifyComponent.Instance.GetServerObj().AddComponent<AccountApiService>();
            string picture = Path.Combine(_server.Data, "face.png");
            File.WriteAllText(picture, "face bytes");
            var session = ObservableWait.Await(account.GetCommonSession());
            // The avatar is stored under the path of the session the service just opened.
            var stored = ObservableWait.Await(account.UploadAvatar(new FileInfo(picture), session.session, session.path + "/face.png"));
            // The returned path begins with a slash, which is trimmed before fetching; the same
            // text comes back.
            Assert.Equal("face bytes", ObservableWait.Await(account.GetAvatar(stored.path.TrimStart('/'))));

            ObservableWait.Await(account.Logout("token-7"));
            // The first logout spends the token, so the second fails with code 401.
            var error = Assert.Throws<ErrorMsgInfo>(() => ObservableWait.Await(account.Logout("token-7")));
            Assert.Equal("401", error.code);
        }

        /// <summary>
        /// A signed-in user's request carries a MAC over its own method, path with query and host; a visitor's the sdk
        /// token; both the JSON headers and bysyskey.
        /// </summary>
        [Fact]
        public void RequestsAreSignedForUsersAndMarkedForVisitors()
        {
            Init();
            var request = new UnityWebRequest(_server.Url + "bs/v1.0/theme_packages?page=2", "PUT");
            CollectApiService.Instance.Intercept(request);
            // The header must be exactly MAC with id reader, a nonce and a mac; the two groups
            // capture the nonce and the mac.
            var mac = Regex.Match(request.GetRequestHeader("Authorization"), "^MAC id=\"reader\",nonce=\"([^\"]+)\",mac=\"([^\"]+)\"$");
            Assert.True(mac.Success, request.GetRequestHeader("Authorization"));
            // Recomputes the MAC as Base64 HMAC-SHA256, keyed with the sign-in key, over nonce,
            // method, path with query and host, each followed by a newline; e.g. nonce N gives N,
            // PUT, /bs/v1.0/theme_packages?page=2 and localhost on four lines.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("key")))
                Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(mac.Groups[1].Value + "\nPUT\n/bs/v1.0/theme_packages?page=2\nlocalhost\n"))), mac.Groups[2].Value);
            Assert.Equal("<SYSTEM_KEY>", request.GetRequestHeader("bysyskey"));

            // Visitor status replaces the MAC with the sdk token; it is reset in finally so later
            // tests are signed in again.
            Authentication.SetVisitorStatus(true);
            try
            {
                var visitor = new UnityWebRequest(_server.Url + "bs/v1.0/theme_packages", "GET");
                CollectApiService.Instance.Intercept(visitor);
                Assert.Equal("sdk \"<VISITOR_ACCESS_TOKEN>\"", visitor.GetRequestHeader("Authorization"));
                // The JSON content type is set for visitors as well as for users.
                Assert.Equal("application/json", visitor.GetRequestHeader("Content-Type"));
            }
            finally
            {
                Authentication.SetVisitorStatus(false);
            }
        }
    }
}
