/*
 * Drives the PririNia client services against a shared ClassificationServer and checks their
 * effects both through the services' answers and through the JSON files the server keeps in its
 * data folder. The constructor points every configured host at the server's bs path, sets the
 * signing identity, and puts the adapter and storefront service on one GameObject so that their
 * Instance properties resolve. Each test then blocks on the returned observables with
 * ObservableWait.Await. Hosts and authorization must be set before any service sends a request,
 * and tests that need more services add them to the same root object.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.RestClient;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.Api;
using PririNia.RestClient.RxApi;
using PririNia.RestClient.Service;
using Tests.ResClassifyTests;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests.PririNiaTests
{
    /// <summary>
    /// IClassFixture gives every test in the class one server, so files in its data folder persist
    /// between tests; the seeding tests overwrite whole files rather than relying on an empty
    /// store.
    /// </summary>
    public class PririNiaTests : IClassFixture<ClassificationServer>
    {
        private readonly ClassificationServer _server;
        /// <summary>
        /// Holds the service components; tests that need the copy-map, login or update-log services
        /// add them here next to the ones built in the constructor.
        /// </summary>
        private readonly GameObject _root;

        /// <summary>As 157 sets the library up: hosts and signer at run time, then the services on one object.</summary>
        public PririNiaTests(ClassificationServer server)
        {
            _server = server;
            PlayerLoopRunner.ClearScene();
            string host = new Uri(server.Url).Authority + "/bs";
            // The "English" setting is what GetLanguage later reports as "en-US".
            ResInfoConfig.Instance.Init("English", "China", server.Url + "bs", host, server.Url + "bs", host, host, host, false);
            // "writer" becomes the MAC id and the user_id the server stores; "key-150" is the HMAC
            // key the first test uses to re-derive the signature.
            Authentication.InitAuthorization("writer", "key-150", DateTime.Now, DateTime.Now);
            _root = new GameObject("PririNiaComponent");
            _root.AddComponent<RxBusinessServerAdapter>();
            _root.AddComponent<FrontCategoryApiService>();
        }

        /// <summary>Requests go to the business host given at run time, signed with the MAC token (the server sees its user).</summary>
        [Fact]
        public void ServicesUseTheRunTimeHostsAndSignTheirRequests()
        {
            Assert.Equal("en-US", ResInfoConfig.Instance.GetLanguage());
            // Creates a pack and then finds it in the list by id, so the create and the list both
            // reach the same runtime host.
            var pack = ObservableWait.Await(RxBusinessServerAdapter.Instance.CreateThemePackNode(new ThemePackBean.ThemePackCreateRequest { name = "Spring" }));
            Assert.Equal("Spring", pack.name);
            Assert.Contains(ObservableWait.Await(RxBusinessServerAdapter.Instance.GetThemePackNodeList()), p => p.themePackNodeId == pack.themePackNodeId);
            // The server's stored record carries the authenticated user, which proves that the
            // create request was signed as writer.
            string stored = File.ReadAllText(Path.Combine(_server.Data, "bs", "theme_packages.json"));
            Assert.Contains("\"user_id\": \"writer\"", stored);

            var adapter = RxBusinessServerAdapter.Instance;
            // Switching to the UnityWebRequest engine lets Intercept be applied to a hand-built
            // request, which is only decorated here and never sent.
            adapter.SwitchHttpEnging(HttpEngineImpl.UnityWebRequest);
            var request = new UnityWebRequest(_server.Url + "bs/v1.0/theme_packages?x=1", "DELETE");
            adapter.Intercept(request);
            // The header must be exactly this shape; group 1 is the nonce and group 2 the base64
            // MAC.
            var mac = Regex.Match(request.GetRequestHeader("Authorization"), "^MAC id=\"writer\",nonce=\"([^\"]+)\",mac=\"([^\"]+)\"$");
            Assert.True(mac.Success);
            // Re-derives the MAC from nonce, method, path with query, and host without its port,
            // each followed by a newline; for example
            // "n1\nDELETE\n/bs/v1.0/theme_packages?x=1\nlocalhost\n" is hashed with HMAC-SHA256
            // under key-150.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("key-150")))
                Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(mac.Groups[1].Value + "\nDELETE\n/bs/v1.0/theme_packages?x=1\nlocalhost\n"))), mac.Groups[2].Value);
            // The bysyskey header is added by the same interception, with this constant value.
            Assert.Equal("YOUR_BYSYS_KEY", request.GetRequestHeader("bysyskey"));
        }

        /// <summary>The storefront's categories, the recommended resources, addresses by platform; a missing one is an ErrorMsgInfo.</summary>
        [Fact]
        public void StorefrontListsRecommendationsAndAddresses()
        {
            // owl has both a generic download_url and a per-platform downloads map; crow has
            // neither and is the only resource marked recommended.
            File.WriteAllText(Path.Combine(_server.Data, "bs", "resources.json"), @"[
                {""id"":""owl"",""title"":""Owl"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""birds""],""download_url"":""http://x/owl.zip"",""downloads"":{""ANDROID"":""http://x/owl.apk""}},
                {""id"":""crow"",""title"":""Crow"",""tag_dimension_id"":""dim-opus"",""tag_ids"":[""birds""],""recommended"":true}]");
            var shop = FrontCategoryApiService.Instance;
            // The categories for a dimension are the tag ids of its resources, here only "birds".
            Assert.Equal(new[] { "birds" }, ObservableWait.Await(shop.GetFrontCategory("dim-opus", "animals")).Select(c => c.id));
            Assert.Equal(new[] { "crow" }, ObservableWait.Await(shop.GetSpecialRecommendationsList("dim-opus", "animals", "", 1, 10, "")).items.Select(r => r.id));
            // A platform found in downloads gets its own address, while WINDOWS, which is absent,
            // falls back to download_url.
            Assert.Equal("http://x/owl.apk", ObservableWait.Await(shop.GetResDownLoadUrl("owl", "", "ANDROID")).url);
            Assert.Equal("http://x/owl.zip", ObservableWait.Await(shop.GetResDownLoadUrl("owl", "", "WINDOWS")).url);
            // crow has no address at all, so the awaited observable throws ErrorMsgInfo and its
            // response is classified as resource-not-found.
            var error = Assert.Throws<ErrorMsgInfo>(() => ObservableWait.Await(shop.GetResDownLoadUrl("crow", "", "")));
            Assert.True(error.responseErrorMsgInfo.IsResourceNotFound());
        }

        /// <summary>A personal resource: its file goes to the upload host the session names, and its download address gives it back.</summary>
        [Fact]
        public void PersonalStoreUploadsThroughTheSessionsHost()
        {
            var business = RxBusinessServerAdapter.Instance;
            string file = Path.Combine(_server.Data, "lesson.pkg");
            File.WriteAllText(file, "lesson");
            var catalog = ObservableWait.Await(business.CreatePersonalRepNode(new PersonalRepBean.PersonalRepCreateRequest { name = "Mine" }));
            // The session info supplies the upload URL, distPath, sessionId and resId; the file is
            // uploaded with these before CreatePersonalRes references the same sessionId and
            // resId.
            var upload = ObservableWait.Await(business.GetPersonalResUploadInfo("PKG"));
            Assert.Equal(_server.Url + "bs/", upload.upLoadUrl);
            UpLoadFileApi.Instance.UploadFile(new FileInfo(file), upload.distPath, upload.sessionId, true, null, upload.upLoadUrl);
            var created = ObservableWait.Await(business.CreatePersonalRes(catalog.nodeId, new PersonalRepBean.PersonalResCreateRequest
                { title = "lesson.pkg", sessionId = upload.sessionId, resId = upload.resId, formatType = "PKG" }));
            Assert.Equal(new[] { "lesson.pkg" }, ObservableWait.Await(business.GetPersonalResList(catalog.nodeId, 1, 10)).items.Select(r => r.name));

            string copy = Path.Combine(_server.Data, "copy.pkg");
            // DownloadFile returns true on success, and the copy must match the uploaded text byte
            // for byte.
            Assert.True(UpLoadFileApi.Instance.DownloadFile(ObservableWait.Await(business.GetPersonalResUrl(created.resId, "writer")).url, copy));
            Assert.Equal("lesson", File.ReadAllText(copy));
        }

        /// <summary>A saved map: created in a catalog from its upload, renamed, moved to another catalog, downloadable.</summary>
        [Fact]
        public void CopymapsAreCreatedRenamedAndMoved()
        {
            var maps = _root.AddComponent<RxCopyMapServer>();
            string file = Path.Combine(_server.Data, "harbour.map");
            File.WriteAllText(file, "map");
            var first = ObservableWait.Await(maps.CreateCopyMapCatalog(new CopyMapCatalogBody("First")));
            var second = ObservableWait.Await(maps.CreateCopyMapCatalog(new CopyMapCatalogBody("Second")));
            // The upload info is requested with a null argument; its sessionId, distPath and
            // upLoadUrl feed UploadResource.
            var info = ObservableWait.Await(maps.GetCopyMapUpLoadInfo(null));
            // UploadResource returns the dentryId that the create body needs, so the upload must
            // finish before the map is created.
            var sent = maps.UploadResource(new FileInfo(file), info.sessionId, info.distPath, info.upLoadUrl);
            var map = ObservableWait.Await(maps.CreateCopyMapByCatalogId(first.categoryId, new CreateCopyMapBody()
                .SetSessionId(info.sessionId).SetResourceId(info.resourceId).SetResourceDentryId(sent.dentryId).SetTitle("harbour")));
            ObservableWait.Await(maps.ModifyCopyMapName(map.id, new CopyMapTitleBody("Old harbour")));
            ObservableWait.Await(maps.MoveCopyMapTNewCatalog(map.id, new TargetCatalogBody { targetCatalogId = second.categoryId }));

            // After the move, the first catalog is empty and the second holds the map under its
            // new title.
            Assert.Empty(ObservableWait.Await(maps.GetCopyMapListByCatalog(first.categoryId, "", "1", "10", "")).items);
            Assert.Equal(new[] { "Old harbour" }, ObservableWait.Await(maps.GetCopyMapListByCatalog(second.categoryId, "", "1", "10", "")).items.Select(m => m.name));
            // The download address ends with the upload's distPath, so it points at the file sent
            // above.
            Assert.EndsWith(info.distPath, ObservableWait.Await(maps.GetCopyMapDownLoadUrl(map.id, "writer")).url);
        }

        /// <summary>Logout on the user-centre host revokes the token once; the version log is the one asked.</summary>
        [Fact]
        public void LogoutRevokesATokenOnceAndVersionLogsAnswer()
        {
            File.WriteAllText(Path.Combine(_server.Data, "bs", "version_logs.json"),
                @"[{""version"":""2.0"",""file_type"":""PC"",""name"":""Notes 2.0"",""file_download_url"":""u2"",""create_time"":""2024-01-01""}]");
            var login = _root.AddComponent<RxLoginServer>();
            var logs = _root.AddComponent<UpdateLogLawService>();
            // The first logout with a token succeeds and a second with the same token must throw,
            // so revocation is checked by repetition.
            ObservableWait.Await(login.Logout("t-150"));
            Assert.ThrowsAny<Exception>(() => ObservableWait.Await(login.Logout("t-150")));
            // The record's file_download_url comes back as downloadId for the matching version and
            // file type.
            Assert.Equal("u2", ObservableWait.Await(logs.GetUpdateLogLaw("2.0", "PC")).downloadId);
        }
    }
}
