/*
 * Runs the classification component from the command line and prints what its services answer. Run
 * first waits for the component's asynchronous Init to report success. It then dispatches one
 * subcommand, which calls a service or data method that returns an observable. Wait drives the
 * player loop through Frames until that observable yields a value or an error. Print turns the
 * value into console lines through a caller-supplied projection and maps the outcome to an exit
 * code: 0 printed, 1 no value, 2 unknown command. Only "sign" runs without Init.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ResClassify;
using ResClassify.Adapter;
using ResClassify.Scripts.Service;
using UniRx;
using UnityEngine;

namespace Examples
{
    // 107's classification client against the business and lobby stand-ins where StreamingAssets/ResClassify/ResClassifyConfig.json
    // points (cp -r examples/Data107 DATA; mono out/LocalServer.exe 8107 DATA &). Browsing uses the dimension key ONLINE_OPUS.
    //   mono out/Examples.exe 107 init                      the tag dimensions of the configured area (else project)
    //   mono out/Examples.exe 107 categories [TAG]          the first-level categories, or those under TAG
    //   mono out/Examples.exe 107 resources TAG [WORDS]     the resources of a category (named like WORDS)
    //   mono out/Examples.exe 107 search WORDS              the search page
    //   mono out/Examples.exe 107 detail ID | url ID [PLATFORM]
    //   mono out/Examples.exe 107 cache TAG                 the resources online, then offline from the cache, then cleared
    //   mono out/Examples.exe 107 favorite ID...            collects the resources, lists the favourites
    //   mono out/Examples.exe 107 theme NAME ID...          a theme pack with the resources
    //   mono out/Examples.exe 107 store CATALOG FILE        uploads FILE into a new catalog of the personal store
    //   mono out/Examples.exe 107 lobby [WORD] [SCORE]      searches the lobby, scores the first app, shows it
    //   mono out/Examples.exe 107 version VERSION TYPE      a client version log
    //   mono out/Examples.exe 107 account TOKEN FILE        avatar upload and download, then logs the token out twice
    //   mono out/Examples.exe 107 sign TOKEN KEY METHOD URL the headers of a signed request (visitor: TOKEN -)
    public static class Example107
    {
        public static int Run(string[] args)
        {
            // a1 and a2 are the first and second arguments after the command, or null when absent,
            // so Filter and the optional parameters receive null for a missing TAG, WORDS or
            // PLATFORM.
            string a1 = args.Length > 1 ? args[1] : null, a2 = args.Length > 2 ? args[2] : null;
            if (args.FirstOrDefault() == "sign")
            {
                // Visitor mode is chosen only when KEY is "-"; both time arguments are the current
                // time. The headers are then produced for METHOD and URL and printed as "name:
                // value".
                Authentication.InitAuthorization(args[1], args[2], DateTime.Now, DateTime.Now, args[2] == "-");
                foreach (var h in Authentication.getJsonHeader(args[3], new Uri(args[4]))) Console.WriteLine(h.Key + ": " + h.Value);
                return 0;
            }
            // ready stays null until the Init callback runs. After Frames, null means no answer
            // within 10 seconds and false means Init reported failure; either ends the run with 1.
            bool? ready = null;
            ResClassifyComponent.Instance.Init(ok => ready = ok);
            if (!Frames(() => ready != null) || ready == false) return Fail("initialisation failed");
            var tags = ResInfoConfig.Instance.curTagItems;
            var server = ResClassifyComponent.Instance.GetServerObj();
            switch (args.FirstOrDefault())
            {
                case "init":
                    foreach (var t in tags) Console.WriteLine(t.businessKey + " = " + t.tagId + " (" + t.dimensionTitle + ")");
                    return 0;
                case "categories":
                    // Without TAG, a1 is null and goes to SetTagId as null, which yields the
                    // first-level categories described in the usage above.
                    return Print(ResClassifyMgr.Instance.GetFrontCategory(new FrontCategoryFliter().SetDimensionId("ONLINE_OPUS").SetTagId(a1)),
                        list => list.Select(c => c.id + "  " + c.name));
                case "resources":
                    return Print(ResClassifyMgr.Instance.GetFrontCategoryList(Filter(a1, a2)), Items);
                case "search":
                    // search passes a null tag, so only WORDS and the paging of Filter narrow the
                    // query.
                    return Print(ISingleton<ResClassifyData>.Instance.GetResSearchDetail(Filter(null, a1)), Items);
                case "detail":
                    return Print(ResClassifyMgr.Instance.GetFrontCategoryResInfo(a1), r => new[] { JsonConvert.SerializeObject(r) });
                case "url":
                    // The second argument is always empty; a2 is the optional PLATFORM and is null
                    // when omitted.
                    return Print(ISingleton<ResClassifyData>.Instance.GetFrontCategoryResourcesUrl(a1, "", a2), u => new[] { u.url });
                case "cache":
                    // The same filter is fetched three times: online, then after
                    // SetOfflineMode(true), then after ResClassifyCacheClear. The second label
                    // prints the runtime type of ResClassifyMgr.Instance, so it shows which
                    // implementation answered offline. Only the third fetch decides the exit code.
                    Print(ResClassifyMgr.Instance.GetFrontCategoryList(Filter(a1, null)), e => new[] { "online:" }.Concat(Items(e)));
                    ResInfoConfig.Instance.SetOfflineMode(true);
                    Print(ResClassifyMgr.Instance.GetFrontCategoryList(Filter(a1, null)), e => new[] { "offline (" + ResClassifyMgr.Instance.GetType().Name + "):" }.Concat(Items(e)));
                    ResClassifyComponent.Instance.ResClassifyCacheClear();
                    return Print(ResClassifyMgr.Instance.GetFrontCategoryList(Filter(a1, null)), e => new[] { "offline after ResClassifyCacheClear:" }.Concat(Items(e)));
                case "favorite":
                    // Every argument after the command becomes a book id, and the category id is
                    // empty.
                    var body = new CollectBookBody().SetBookIds(args.Skip(1).Select(id => new CollectBookId().SetBookId(id)).ToList()).SetCategoryId("");
                    // Wait returns null on an error or a timeout and has already printed why.
                    if (Wait(CollectApiService.Instance.BatchCollectBook(body)) == null) return 1;
                    return Print(CollectApiService.Instance.GetCollectBookList("", "", 1, 20), e => e.items.Select(b => b.resId + "  " + b.name + "  " + b.author));
                case "theme":
                    server.AddComponent<ThemeApiService>();
                    // The created pack's node id feeds both later calls. The result of adding
                    // resources is not checked, so the list is printed even when the add failed.
                    var pack = Wait(ThemeApiService.Instance.CreateThemePackNode(new ThemePackBean.ThemePackCreateRequest { name = a1 }));
                    if (pack == null) return 1;
                    Wait(ThemeApiService.Instance.AddThemePackResources(new ThemePackBean.ThemePackAddResRequest { themePackNodeId = pack.themePackNodeId, resIds = args.Skip(2).ToList() }));
                    return Print(ThemeApiService.Instance.GetThemePackResList(pack.themePackNodeId, "", 1, 20, "title"), e => new[] { "pack " + pack.name + ":" }.Concat(e.items.Select(r => r.resId + "  " + r.name)));
                case "store":
                    server.AddComponent<PersonalApiService>();
                    var catalog = Wait(PersonalApiService.Instance.CreatePersonalRepNode(new PersonalRepBean.PersonalRepCreateRequest { name = a1 }));
                    // Both the catalog and the upload info are requested before either is checked,
                    // and both must be present to continue.
                    var upload = Wait(PersonalApiService.Instance.GetPersonalResUploadInfo("EBOOK", null));
                    if (catalog == null || upload == null) return 1;
                    // The local file goes to distPath under the upload's sessionId. The same
                    // sessionId and resId then register the file as a resource in the new
                    // catalog's nodeId.
                    Console.WriteLine("uploaded: " + ResClassify.Api.UpLoadFileApi.Instance.UploadFile(new FileInfo(a2), upload.distPath, upload.sessionId, true));
                    var created = Wait(PersonalApiService.Instance.CreatePersonalRes(catalog.nodeId, new PersonalRepBean.PersonalResCreateRequest
                        { title = Path.GetFileName(a2), sessionId = upload.sessionId, resId = upload.resId, formatType = "EBOOK" }));
                    if (created == null) return 1;
                    // The listing's exit code is ignored; the download URL lookup decides the
                    // result.
                    Print(PersonalApiService.Instance.GetPersonalResList(catalog.nodeId, 1, 20, null), e => e.items.Select(r => catalog.name + "/" + r.name + "  " + r.resId));
                    return Print(PersonalApiService.Instance.GetPersonalResUrl(created.resId, "me"), u => new[] { "download: " + u.url });
                case "lobby":
                    var apps = Wait(ISingleton<ResClassifyData>.Instance.GetLobbyList(new FrontCategoryResFliter().SetWords(a1).SetPage(1).SetSize(20)));
                    if (apps == null) return 1;
                    // Items formats the lobby apps the same way as category resources: a total
                    // line, then one line per app.
                    foreach (var line in Items(apps)) Console.WriteLine(line);
                    // An empty result leaves nothing to score, so this counts as success.
                    if (apps.items.Count == 0) return 0;
                    string app = apps.items[0].appId;
                    // SCORE defaults to 5, and int.Parse throws on a non-numeric value. The
                    // scoring result is not checked, so the details print either way.
                    var scored = Wait(GameLobbyApiService.Instance.SetAppScore(new SetScoreBody { appId = app, score = int.Parse(a2 ?? "5") }));
                    return Print(GameLobbyApiService.Instance.GetResDetails(app), d => new[] { d.appName + " v" + d.version + ": score " + d.score + " of " + d.scoreCount + ", yours " + d.userScore });
                case "version":
                    server.AddComponent<UpdateLogApiService>();
                    return Print(UpdateLogApiService.Instance.GetUpdateLogLaw(a1, a2), v => new[] { v.name + "  " + v.downloadId + "  " + v.time });
                case "account":
                    server.AddComponent<AccountApiService>();
                    var session = Wait(AccountApiService.Instance.GetCommonSession());
                    if (session == null) return 1;
                    // The stored path joins the session's path and the file name, e.g. path
                    // "/avatars" and FILE "me.png" give "/avatars/me.png".
                    var stored = Wait(AccountApiService.Instance.UploadAvatar(new FileInfo(a2), session.session, session.path + "/" + Path.GetFileName(a2)));
                    if (stored == null) return 1;
                    // Leading slashes are stripped before the download, e.g. "/avatars/me.png"
                    // becomes "avatars/me.png". Only the length of the returned text is printed.
                    Print(AccountApiService.Instance.GetAvatar(stored.path.TrimStart('/')), text => new[] { "avatar " + stored.path + ": " + text.Length + " characters" });
                    // The same token is logged out twice. The first result is printed only; the
                    // second one decides the exit code, so it shows how a repeated logout is
                    // answered.
                    Print(AccountApiService.Instance.Logout(a1), _ => new[] { "logged out " + a1 });
                    return Print(AccountApiService.Instance.Logout(a1), _ => new[] { "logged out again" });
            }
            // Reached for any unmatched command, including no arguments, since FirstOrDefault then
            // yields null.
            Console.Error.WriteLine("usage: see examples/Example107.cs");
            return 2;
        }

        private static FrontCategoryResFliter Filter(string tag, string words)
        {
            // The tag and the words may be null. The method takes page 1 with 20 entries, always
            // within the dimension ONLINE_OPUS.
            return new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SettagId(tag).SetWords(words).SetPage(1).SetSize(20);
        }

        private static IEnumerable<string> Items(BaseEntry<FrontCategoryResItem> entry)
        {
            // A header with the overall total comes first. total can exceed the printed items,
            // since only one page of 20 is requested.
            return new[] { entry.total + " in all" }.Concat(entry.items.Select(r => r.id + "  " + r.name + "  " + r.author));
        }

        /// <summary>The observable's first value (frames run until it comes), or null after printing its error.</summary>
        internal static T Wait<T>(UniRx.IObservable<T> source) where T : class
        {
            T value = null;
            Exception error = null;
            bool done = false;
            // Either callback sets done. A source that completes without a value sets neither, so
            // the wait runs its full 10 seconds and reports no answer.
            source.BindLifecycle().Subscribe(v => { value = v; done = true; }, e => { error = e; done = true; });
            if (!Frames(() => done)) Console.WriteLine("no answer: is the stand-in running where the hosts point?");
            // On an error, value stays null, so callers see the same null as on a timeout.
            if (error != null) Console.WriteLine("error: " + Describe(error));
            return value;
        }

        internal static int Print<T>(UniRx.IObservable<T> source, Func<T, IEnumerable<string>> lines) where T : class
        {
            var value = Wait(source);
            // Null means the error or the timeout was already reported by Wait.
            if (value == null) return 1;
            foreach (var line in lines(value)) Console.WriteLine(line);
            return 0;
        }

        private static string Describe(Exception e)
        {
            // Two ErrorMsgInfo types are recognised. When either carries a response part, the
            // server's code and message are shown; otherwise the exception's own message is used.
            var info = e as ErrorMsgInfo;
            var info150 = e as PririNia.QUANONEXHttpClient.Bean.ErrorMsgInfo;
            if (info != null && info.responseErrorMsgInfo != null) return info.responseErrorMsgInfo.code + " " + info.responseErrorMsgInfo.message;
            if (info150 != null && info150.responseErrorMsgInfo != null) return info150.responseErrorMsgInfo.code + " " + info150.responseErrorMsgInfo.message;
            return e.Message;
        }

        private static int Fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }

        internal static bool Frames(Func<bool> done)
        {
            // Each pass runs one frame of PlayerLoopRunner and then sleeps 5 ms, for at most about
            // 10 seconds. The final done() call counts a condition met during the last frame.
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }
    }
}
