/*
 * Runs resource transfer operations from the command line. Run initialises the component with the
 * res, cs and uc hosts derived from SERVER and the cache folder ResTransferCache under the working
 * directory, and it sets a fixed MAC token. It then dispatches to the component, to the upload or
 * download managers, or to QUANONEXRequestInterface. Unmatched commands fall through to Query,
 * which uses a ResourceServer component and Example107.Wait for its observables. Wait turns
 * callback APIs into return values by running frames for up to 30 s, and Json also deserialises
 * string answers. Exit codes are 0 ok, 1 failure, 2 usage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ResTransfer;
using ResTransfer.Common.RequestInterface;
using ResTransfer.Download;
using ResTransfer.HttpClient.RestClient.Service;
using ResTransfer.Upload;
using ResTransfer.UserCenter;
using UnityEngine;

namespace Examples
{
    // 110's resource transfer against the resource platform's stand-in (mono out/LocalServer.exe 8084 DATA &): the host's part,
    // as 157 and 101 do it, is to set the hosts (SERVER/res for the resource service, SERVER/cs for the content server), open
    // the cache (CACHE below the working folder: ./ResTransferCache) and give the user's token (user "example").
    //   mono out/Examples.exe 110 SERVER create FILE [COVER|-] [title=T] [category=C] [tag=T] [relation=ID]   a resource with its file and cover
    //   mono out/Examples.exe 110 SERVER update ID FILE[:TYPE[:PLATFORM]]...   its files replaced or added (TYPE a ResFileType: SOURCE, CONFIG...)
    //   mono out/Examples.exe 110 SERVER logo ID IMAGE [Thumb|Preview|GIF|PartResPreview]   a logo uploaded into its preview
    //   mono out/Examples.exe 110 SERVER dellogo ID Thumb|Preview|GIF|PartResPreview         that logo taken out of its preview
    //   mono out/Examples.exe 110 SERVER delete ID
    //   mono out/Examples.exe 110 SERVER upload FILE[:TYPE[:PLATFORM]]... [cover=IMAGE]   UploadMgr's job (JSON in and out)
    //   mono out/Examples.exe 110 SERVER download ID DIR | preview ID DIR | url URL DIR | resources DIR ID... | host
    //   mono out/Examples.exe 110 SERVER detail ID | categories NDCODE [WORDS] | list CATEGORY [WORDS] | search WORDS
    //                                    | relations ID | coverage ID | lifecycle ID [STATUS MESSAGE]
    public static class Example110
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2) return Usage();
            // Trailing slashes are stripped and exactly one is added, so "host:8084" and
            // "host:8084//" both give "host:8084/" before "res", "cs" or "uc" is appended.
            string server = args[0].TrimEnd('/') + "/";
            string command = args[1];
            string[] a = args.Skip(2).ToArray();
            var facade = ResTransferCompontent.Instance;
            string initError = null;
            // initError is set only through the callback, so only a failure reported by the time
            // Init returns stops the run. The two empty strings are passed as given.
            facade.Init(server + "res", server + "cs", server + "uc", "", "", Path.GetFullPath("ResTransferCache"), (user, error) => initError = error);
            if (!string.IsNullOrEmpty(initError)) return Fail(initError);
            // The token's user is "example", the same UserID that Upload puts into its job.
            facade.SetMacToken(new UcMacToken("example-token", DateTime.Now, "example-key", "example"));
            switch (command)
            {
                case "create": return Create(a);
                case "update":
                    // update needs the current detail, which goes to UpdateResource together with
                    // the coverage read from it. A failed detail stops the command before any file
                    // is sent.
                    var detail = Detail(a[0]);
                    if (!detail.IsSuccess) return Fail(detail.ErrorMsg);
                    // Each argument after ID is parsed by File as FILE[:TYPE[:PLATFORM]].
                    return Show(Wait<ResourceInfoData>(f => facade.UpdateResource(a[0], a.Skip(1).Select(File).ToList(), detail, r => f(r), Coverage(detail))));
                case "logo":
                    // The logo type defaults to Thumb, and the camera position and size are NONE.
                    var logo = new LogoInfoItem(Path.GetFullPath(a[1]), Logo(a.Length > 2 ? a[2] : "Thumb"), CamPosition.NONE, LogoSize.NONE);
                    // The callback is folded into one string: empty on success, the error text on
                    // failure. An empty answer leads to a fresh detail being shown.
                    var done = Wait<string>(f => facade.UpdateResLogoItem(a[0], logo, (ok, error) => f(ok ? "" : error)));
                    return done == "" ? Show(Detail(a[0])) : Fail(done);
                case "dellogo":
                    var before = Detail(a[0]);
                    if (!before.IsSuccess) return Fail(before.ErrorMsg);
                    // The logo item has an empty path, so only its type picks the logo to remove
                    // from the current detail.
                    var logos = new List<LogoInfoItem> { new LogoInfoItem("", Logo(a[1]), CamPosition.NONE, LogoSize.NONE) };
                    return Show(Wait<ResourceInfoData>(f => ResUploadMgr.Instance.DeleteResLogos(before, logos, r => f(r))));
                case "delete":
                    // Success and failure both become a single printed line.
                    return Print(Wait<string>(f => QUANONEXRequestInterface.DeleteResource(a[0], (ok, error) => f(ok ? "deleted " + a[0] : "error: " + error))));
                case "upload": return Upload(a);
                case "download":
                    // The same download runs twice with a new DownloadInfoData each time. The
                    // second run shows whether the file now comes from the cache, which Downloaded
                    // marks via IsExistFile. The loop stops at the first failure.
                    for (int i = 0; i < 2; i++)
                    {
                        var info = new DownloadInfoData(a[0], Folder(a[1]), ResFileType.SOURCE, ResPlatform.PC);
                        var result = Wait<DownloadResult>(f => facade.GetResourceFile(info, r => f(r)));
                        if (Downloaded(result) != 0) return 1;
                    }
                    return 0;
                case "preview":
                    // The preview request is passed as JSON from Info, together with the extension
                    // "png".
                    return Downloaded(Json<DownloadResult>(f => DownloadMgr.Instance.AddDownloadWork(Info(a[0], a[1]), "png", r => f(r))));
                case "url":
                    // Each URL download gets a fresh GUID as its id.
                    return Downloaded(Json<DownloadResult>(f => DownloadMgr.Instance.DownloadByUrl(Guid.NewGuid().ToString(), a[0], Folder(a[1]), r => f(r))));
                case "resources":
                    // Each id fills both Id and ResourceId with the same target folder, and the
                    // list is sent as JSON. Failures of single items are printed but leave the
                    // exit code at 0.
                    var items = a.Skip(1).Select(id => new { Id = id, ResourceId = id, LocalFloder = Folder(a[0]) }).ToList();
                    var list = Json<List<DownloadResult>>(f => DownloadMgr.Instance.DownloadResources(JsonConvert.SerializeObject(items), r => f(r)));
                    if (list == null) return 1;
                    foreach (var r in list) Downloaded(r);
                    return 0;
                case "host":
                    // The cs host the component was initialised with is passed in, and the host
                    // the call answers with is printed.
                    return Print(Wait<string>(f => DownloadMgr.Instance.GetCndCsHost(facade.GetCSHost(), h => f(h))));
                case "coverage":
                    var coverages = Wait<List<CoverageInfoBody>>(f => QUANONEXRequestInterface.GetResCoverage("assets", a[0], r => f(r)));
                    foreach (var c in coverages) Console.WriteLine(c.target_type + "/" + c.target + "/" + c.strategy + "  " + c.target_title);
                    return 0;
                case "lifecycle":
                    if (a.Length > 1)
                    {
                        // STATUS is parsed by its exact enum name. MESSAGE is optional, defaulting
                        // to "", and the phase is added before the record is read back.
                        var step = new ResLifeCycleUpdateData("example", "example", a.Length > 2 ? a[2] : "", (ResLifeCycleStatus)Enum.Parse(typeof(ResLifeCycleStatus), a[1]), 100);
                        var added = Wait<ResLifeCycleUpdateInfoData>(f => QUANONEXRequestInterface.AddResLifeCyclePhases(a[0], step, r => f(r)));
                        if (!added.isSuccess) return Fail(added.ErrorMsg);
                    }
                    // The record is read with offset "0" and size "20", both passed as strings.
                    var record = Wait<ResLifeCycleRecordData>(f => QUANONEXRequestInterface.GetResLifeCycleUpdateRecord(a[0], "0", "20", r => f(r)));
                    if (!record.isSuccess) return Fail(record.ErrorMsg);
                    foreach (var s in record.recordData) Console.WriteLine(s.contributeTime + "  " + s.lifeCycleStatus + "  " + s.message);
                    // The detail is fetched again to show the status after any change.
                    Console.WriteLine("status now: " + Detail(a[0]).lifeCycle.status);
                    return 0;
            }
            return Query(command, a);
        }

        /// <summary>The queries of job 4 through the REST service ResourceServer (IResourceApi).</summary>
        private static int Query(string command, string[] a)
        {
            // A new GameObject carrying a ResourceServer is created on every call. words is the
            // optional second argument, or "" when absent.
            var api = new GameObject("ResourceServer").AddComponent<ResourceServer>();
            string words = a.Length > 1 ? a[1] : "";
            switch (command)
            {
                case "detail":
                    var body = Example107.Wait(api.GetResDetail(a[0]));
                    // The body is converted into a ResourceInfoData so that Show prints it like
                    // the component's results.
                    return body == null ? 1 : Show(ResTransfer.HttpClient.NDRHttpClient.ResourceApi.Instance.ChangeToResourceInfoData(body));
                case "categories":
                    // The request passes offset "0", limit "20" and "ROOT".
                    var categories = Example107.Wait(api.GetResCategory(a[0], words, "0", "20", "ROOT"));
                    if (categories == null) return 1;
                    Console.WriteLine("total " + categories.total);
                    foreach (var c in categories.listCategory) Console.WriteLine(c.nd_code + "  " + c.identifier + "  " + c.title);
                    return 0;
                case "list":
                    return List(Example107.Wait(api.GetResListByCategory(words, "0", "20", a[0], "", "")));
                case "search":
                    return List(Example107.Wait(api.SearchFiles(a[0], "0", "20", "", "", "", "")));
                case "relations":
                    return List(Example107.Wait(api.GetResRelations(a[0], "0", "20", "", "")));
            }
            return Usage();
        }

        private static int Create(string[] a)
        {
            // Arguments containing "=" become options split at the first '=', so "title=a=b" gives
            // the title "a=b". A repeated key makes ToDictionary throw. The remaining arguments
            // are FILE and an optional COVER.
            var options = a.Where(s => s.Contains("=")).ToDictionary(s => s.Substring(0, s.IndexOf('=')), s => s.Substring(s.IndexOf('=') + 1));
            var plain = a.Where(s => !s.Contains("=")).ToArray();
            var data = new ResourceInfoData();
            data.title = options.ContainsKey("title") ? options["title"] : Path.GetFileName(plain[0]);
            data.discription = "made by Example110";
            data.lifeCycle = new LifeCycleItem("v0.1", "example");
            // The category is stored under the key "RE" and defaults to "EXAMPLE". The coverage is
            // always "nd".
            data.categoryInfo["RE"] = new List<CategoryItem> { new CategoryItem(options.ContainsKey("category") ? options["category"] : "EXAMPLE") };
            data.coverages.Add(new CoverageItem("nd"));
            // tag takes a comma-separated list, e.g. "tag=x,y" adds x and y.
            if (options.ContainsKey("tag")) data.tags.AddRange(options["tag"].Split(','));
            if (options.ContainsKey("relation")) data.relations.Add(new RelationItem(options["relation"]));
            var file = new FileInfoData(Path.GetFullPath(plain[0]), ResPlatform.PC, ResFileType.SOURCE);
            // A line is printed with the current value of p() every time the upload reports
            // progress.
            file.ProgressAction = p => Console.WriteLine("progress " + Path.GetFileName(plain[0]) + " " + p());
            // A cover of "-", or no cover at all, yields null.
            string cover = plain.Length > 1 && plain[1] != "-" ? Path.GetFullPath(plain[1]) : null;
            return Show(Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.CreateResource(file, cover, data, r => f(r))));
        }

        private static int Upload(string[] a)
        {
            var job = new UploadFilesData { UserID = "example", Coverage = CoverageType.ORG_ND_OWNER };
            foreach (var arg in a)
            {
                // Substring(6) drops the prefix "cover=", leaving the image path.
                if (arg.StartsWith("cover=")) job.CoverData = new UploadFileResult { LocalPath = Path.GetFullPath(arg.Substring(6)) };
                else
                {
                    var f = File(arg);
                    // The path, type and platform strings of the parsed file are copied into the
                    // job item.
                    job.Files.Add(new UploadFileItem { LocalPath = f.strFilePath, FileType = f.strFileType, PlatForm = f.strPlatForm });
                }
            }
            // The job travels as JSON and comes back as JSON of the same shape. Only the
            // UploadStatus "Success" gives exit code 0.
            string answer = Wait<string>(f => UploadMgr.Instance.AddUploadWork(JsonConvert.SerializeObject(job), r => f(r)));
            if (answer == null) return 1;
            var done = JsonConvert.DeserializeObject<UploadFilesData>(answer);
            Console.WriteLine(JsonConvert.SerializeObject(done, Formatting.Indented));
            return done.UploadStatus == "Success" ? 0 : 1;
        }

        /// <summary>"FILE[:TYPE[:PLATFORM]]": a file of that ResFileType (SOURCE) and platform (pc).</summary>
        private static FileInfoData File(string arg)
        {
            // "a.zip:CONFIG:android" yields CONFIG for android. The type is matched
            // case-sensitively and the platform ignoring case, and unknown names throw. The
            // defaults are SOURCE and PC.
            var parts = arg.Split(':');
            var type = parts.Length > 1 ? (ResFileType)Enum.Parse(typeof(ResFileType), parts[1]) : ResFileType.SOURCE;
            var platform = parts.Length > 2 ? (ResPlatform)Enum.Parse(typeof(ResPlatform), parts[2], true) : ResPlatform.PC;
            return new FileInfoData(Path.GetFullPath(parts[0]), platform, type);
        }

        private static LogoType Logo(string name) { return (LogoType)Enum.Parse(typeof(LogoType), name); }

        private static string Coverage(ResourceInfoData data)
        {
            // The first coverage of the resource is used, or ORG_ND_OWNER when it has none.
            return data.coverages.Count > 0 ? data.coverages[0].GetCoverage() : CoverageType.ORG_ND_OWNER;
        }

        /// <summary>
        /// Makes the path absolute with exactly one trailing slash, e.g. "dl" or "dl/" both become
        /// "&lt;cwd&gt;/dl/".
        /// </summary>
        private static string Folder(string dir) { return Path.GetFullPath(dir).TrimEnd('/') + "/"; }

        private static string Info(string id, string dir)
        {
            return JsonConvert.SerializeObject(new DownloadInfoData(id, Folder(dir)));
        }

        private static ResourceInfoData Detail(string id)
        {
            return Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.GetResDetail(id, r => f(r)));
        }

        private static int Show(ResourceInfoData data)
        {
            if (data == null) return 1;
            // A result that is not successful but has no message is still printed.
            if (!data.IsSuccess && !string.IsNullOrEmpty(data.ErrorMsg)) return Fail(data.ErrorMsg);
            Console.WriteLine("resource " + data.ResourceID + "  " + data.title + "  (" + data.lifeCycle.status + ", " + data.lifeCycle.lastUpdate + ")");
            foreach (var t in data.techInfoData) Console.WriteLine("  file " + t.Key + ": " + t.Value.location + "  " + t.Value.size + " bytes  md5 " + t.Value.md5);
            foreach (var p in data.preview) Console.WriteLine("  preview " + p.Key + ": " + p.Value);
            if (data.tags.Count > 0) Console.WriteLine("  tags " + string.Join(",", data.tags));
            return 0;
        }

        private static int List(ResListBody list)
        {
            if (list == null) return 1;
            Console.WriteLine("total " + list.total);
            foreach (var r in list.items) Console.WriteLine(r.identifier + "  " + r.title);
            return 0;
        }

        private static int Downloaded(DownloadResult r)
        {
            if (r == null) return 1;
            if (!string.IsNullOrEmpty(r.Error)) return Fail("download " + r.ResourceId + ": " + r.Error);
            Console.WriteLine("downloaded " + r.ResourceId + " -> " + r.LocalPath + (r.IsExistFile ? " (from the cache)" : "") + (string.IsNullOrEmpty(r.FileMD5) ? "" : ", md5 " + r.FileMD5));
            return 0;
        }

        private static int Print(string text)
        {
            if (text == null) return 1;
            Console.WriteLine(text);
            return 0;
        }

        /// <summary>Runs frames until the callback has answered (30 s at most).</summary>
        private static T Wait<T>(Action<Action<T>> start) where T : class
        {
            T value = null;
            bool done = false;
            // If the callback fires inside start, done is already true and no frame runs. Unlike
            // Example107.Wait, there is no error channel, so failures must arrive as values.
            start(v => { value = v; done = true; });
            var watch = Stopwatch.StartNew();
            while (!done && watch.Elapsed.TotalSeconds < 30)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            // On a timeout, value stays null.
            if (!done) Console.WriteLine("no answer: is the stand-in running where the hosts point?");
            return value;
        }

        private static T Json<T>(Action<Action<string>> start) where T : class
        {
            string json = Wait<string>(start);
            // The method gives null on a timeout, and otherwise deserialises the string answer as
            // T.
            return json == null ? null : JsonConvert.DeserializeObject<T>(json);
        }

        private static int Fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }

        private static int Usage()
        {
            Console.WriteLine("usage: mono out/Examples.exe 110 SERVER create|update|logo|dellogo|delete|upload|download|preview|url|resources|host|detail|categories|list|search|relations|coverage|lifecycle ...");
            return 2;
        }
    }
}
