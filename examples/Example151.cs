/*
 * Exercises ResFactory from the command line against a resource platform whose address
 * StreamingAssets/GarreLor/ResManagerConfig.json gives. Publish and plugin run without a cache;
 * every other command first initialises the factory on the cache folder, then fetches, loads or
 * manages cached files. All asynchronous work is awaited the same way: a callback fills a local,
 * and Frames runs PlayerLoopRunner frames until it is set or 20 seconds pass. Fetch and Loaded
 * wrap this wait for downloads and loads. Publish talks HTTP directly: it asks for an upload
 * session, uploads each file through NDCSModule and posts a record built from the upload results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using GarreLor;
using HTTPClient.Module;
using HTTPModule;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Examples
{
    // 151's resource factory against the resource platform's stand-in (mono out/LocalServer.exe 8084 DATA &), where
    // StreamingAssets/GarreLor/ResManagerConfig.json points. The factory is initialised on the cache folder CACHE.
    //   mono out/Examples.exe 151 publish FILE [ID] [LOGO]   puts FILE (and a logo image) on the platform as resource ID
    //   mono out/Examples.exe 151 get CACHE ID               fetches the resource's file into the cache (twice: then from the cache)
    //   mono out/Examples.exe 151 logo CACHE ID              fetches its logo
    //   mono out/Examples.exe 151 url CACHE URL              fetches a file by URL
    //   mono out/Examples.exe 151 load CACHE ID TYPE         fetches it and loads it as TYPE (a LoaderResType: GameObject, Texture2D, Text...)
    //   mono out/Examples.exe 151 file CACHE PATH TYPE       loads a local file as TYPE
    //   mono out/Examples.exe 151 scene CACHE ID...          fetches scene bundles and loads their scenes side by side
    //   mono out/Examples.exe 151 cache CACHE add PATH... | path ID | md5 ID | del ID | export DEST ID... | import SRC | clear
    //   mono out/Examples.exe 151 plugin MODULE/ASSET        a third-party plug-in prefab (StreamingAssets bundle or Resources)
    public static class Example151
    {
        /// <summary>
        /// Commands that use a cache need at least three arguments. load and file also read
        /// args[3], which throws when TYPE is missing.
        /// </summary>
        public static int Run(string[] args)
        {
            string command = args.FirstOrDefault();
            // Without ID, a new GUID becomes the resource ID; without LOGO, no preview is
            // uploaded.
            if (command == "publish") return Publish(args[1], args.Length > 2 ? args[2] : Guid.NewGuid().ToString(), args.Length > 3 ? args[3] : null);
            if (command == "plugin")
            {
                var go = ResFactory.LoadThirdPluginsRes(args[1]);
                Console.WriteLine(go == null ? "not found" : "instantiated " + PlayerLoopRunner.PathOf(go));
                return go == null ? 1 : 0;
            }
            if (args.Length < 3) return Usage();
            var factory = ResFactory.Instance;
            // Init runs before every cache-based command below, on the folder given as args[1].
            factory.Init(args[1]);
            string id = args[2];
            switch (command)
            {
                case "get":
                    // A fetch that times out stops the loop with 1. An Error on the returned data
                    // is printed but does not stop it.
                    for (int i = 0; i < 2; i++)
                    {
                        var data = Fetch(f => factory.GetAssetFile(id, f, Progress));
                        if (data == null) return 1;
                        Console.WriteLine("file: " + data.LocalPath + (string.IsNullOrEmpty(data.Error) ? "" : " error: " + data.Error) + ", version " + data.Version);
                    }
                    return 0;
                case "logo":
                    return Print(Fetch(f => factory.GetLogoFile(id, f, Progress)));
                case "url":
                    return Print(Fetch(f => factory.GetFileByUrl(id, f, Progress)));
                case "load":
                case "scene":
                    // scene takes every argument after the command as an ID, while load takes only
                    // the one ID. The loop stops with 1 at the first fetch or load that fails.
                    foreach (var each in command == "scene" ? args.Skip(2) : new[] { id })
                    {
                        var got = Fetch(f => factory.GetAssetFile(each, f, Progress));
                        // A fetch error ends the command through Print, which returns 1 when Error
                        // is set.
                        if (got == null || !string.IsNullOrEmpty(got.Error)) return Print(got);
                        ResLoaderData loaded = null;
                        // The load callback fills loaded, which Loaded polls through the closure
                        // until it is no longer null.
                        if (command == "scene") factory.LoadScene(each, d => loaded = d);
                        else factory.LoadRes(Type(args[3]), each, d => loaded = d);
                        if (Loaded(() => loaded) != 0) return 1;
                    }
                    return 0;
                case "file":
                    ResLoaderData fromFile = null;
                    factory.LoadResByPath(Type(args[3]), Path.GetFullPath(id), d => fromFile = d);
                    return Loaded(() => fromFile);
                case "cache":
                    return Cache(factory, args.Skip(2).ToArray());
            }
            return Usage();
        }

        /// <summary>
        /// Subcommands that report through a callback record error there and fall through to the
        /// shared check at the end. The others return directly.
        /// </summary>
        private static int Cache(ResFactory factory, string[] args)
        {
            string[] rest = args.Skip(1).ToArray();
            List<string> ids = null;
            string error = null;
            switch (args[0])
            {
                case "add":
                    Dictionary<string, string> added = null;
                    // A null dictionary from the callback is replaced by an empty one, so a
                    // non-null added marks completion even when nothing was saved. Its keys are
                    // then used as resource IDs for GetFilePathByResourceId.
                    factory.SaveLocalResourcesToCache(rest.Select(Path.GetFullPath).ToList(), (files, msg) => { added = files ?? new Dictionary<string, string>(); error = msg; }, null);
                    if (!Frames(() => added != null)) return 1;
                    foreach (var pair in added) Console.WriteLine("added " + pair.Value + " as " + pair.Key + " -> " + factory.GetFilePathByResourceId(pair.Key));
                    break;
                case "path":
                    Console.WriteLine("path: " + factory.GetFilePathByResourceId(rest[0]));
                    return 0;
                case "md5":
                    Console.WriteLine("md5: " + factory.GetLocalResFileMd5(rest[0]));
                    return 0;
                case "del":
                    factory.DelFileCache(rest[0]);
                    Console.WriteLine("deleted; path now: \"" + factory.GetFilePathByResourceId(rest[0]) + "\"");
                    return 0;
                case "export":
                    // rest[0] is the destination and the remaining arguments are the IDs. A null
                    // list is replaced as in add, so completion is still detected.
                    factory.ExportResFromCache(rest.Skip(1).ToList(), rest[0], (list, msg) => { ids = list ?? new List<string>(); error = msg; }, p => Console.WriteLine("export progress " + p));
                    if (!Frames(() => ids != null)) return 1;
                    Console.WriteLine("exported: " + string.Join(", ", ids) + " to " + rest[0]);
                    break;
                case "import":
                    factory.ImportResToCache(rest[0], (list, msg) => { ids = list ?? new List<string>(); error = msg; }, p => Console.WriteLine("import progress " + p));
                    if (!Frames(() => ids != null)) return 1;
                    foreach (var i in ids) Console.WriteLine("imported " + i + " -> " + factory.GetFilePathByResourceId(i));
                    break;
                case "clear":
                    factory.ClearCaches();
                    Console.WriteLine("cleared");
                    return 0;
                default:
                    return Usage();
            }
            if (!string.IsNullOrEmpty(error)) Console.WriteLine("error: " + error);
            return string.IsNullOrEmpty(error) ? 0 : 1;
        }

        /// <summary>What 110 does to publish: an upload session from the resource service, the files to the CS, then the record.</summary>
        private static int Publish(string file, string id, string logo)
        {
            // NdrHost from the config is the base URL for both the upload-session request and the
            // record post.
            var config = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "GarreLor/ResManagerConfig.json")));
            string res = (string)config["NdrHost"];
            // The session answer supplies dist_path, access_url and session_id for Upload. Null
            // means a timeout or a failed request, which Request has already printed.
            var session = Request(HTTPMethods.Get, res + "/v0.6/assets/" + id + "/uploadurl?uid=0&renew=False&coverage=Org/nd/", null);
            if (session == null) return 1;
            // tech_info.source is the object Upload returns. A failed upload throws from Upload
            // and ends the command with that exception.
            var record = new JObject
            {
                ["title"] = Path.GetFileName(file),
                ["life_cycle"] = new JObject { ["version"] = "v0.1", ["status"] = "CREATED" },
                ["tech_info"] = new JObject { ["source"] = Upload(session, file) },
            };
            // For the logo, only the location from its upload is kept, stored under preview.png.
            if (logo != null) record["preview"] = new JObject { ["png"] = (string)Upload(session, logo)["location"] };
            var created = Request(HTTPMethods.Post, res + "/v0.6/assets/" + id, record.ToString());
            if (created == null) return 1;
            // The SelectToken paths read nested fields of the created record as the server
            // returned it.
            Console.WriteLine("published " + created["identifier"] + ", last update " + created.SelectToken("life_cycle.last_update") + ", file " + created.SelectToken("tech_info.source.location"));
            return 0;
        }

        /// <summary>Uploads in chunks of 64 KB with HTTPClient; the tech info of the file.</summary>
        private static JObject Upload(JObject session, string file)
        {
            // The file keeps its own name under the session's dist_path, so dist_path /a and file
            // x/b.png give /a/b.png.
            string dist = (string)session["dist_path"] + "/" + Path.GetFileName(file);
            NDHttpResponse answer = null;
            bool done = false;
            // Both the callback receiving a response and the one receiving only the request set
            // done, so the wait ends on either. Only the first stores a response, so answer stays
            // null when the other fires.
            NDCSModule.Instance.Upload(new Uri((string)session["access_url"] + "?session=" + session["session_id"]), file, dist, "1",
                (r, response) => { answer = response; done = true; }, null, null, r => done = true, 64 * 1024);
            // A timeout, a missing response and a failed status all throw.
            if (!Frames(() => done) || answer == null || !answer.IsSuccess) throw new Exception("upload of " + file + " failed");
            Console.WriteLine("uploaded " + dist);
            string md5;
            // The MD5 is taken over the whole file read into memory and written as lowercase hex
            // without dashes, so "AB-CD" becomes "abcd".
            using (var hash = MD5.Create()) md5 = BitConverter.ToString(hash.ComputeHash(File.ReadAllBytes(file))).Replace("-", "").ToLowerInvariant();
            // location is dist prefixed with ${ref-path}, and format is the extension without its
            // dot, so b.png gives png.
            return new JObject { ["location"] = "${ref-path}" + dist, ["size"] = new FileInfo(file).Length, ["format"] = Path.GetExtension(file).TrimStart('.'), ["md5"] = md5 };
        }

        /// <summary>
        /// Returns the parsed JSON body. It returns null on a timeout, a missing answer or a
        /// non-success status, and prints the reason for the last two.
        /// </summary>
        private static JObject Request(HTTPMethods method, string url, string json)
        {
            NDHttpResponse answer = null;
            bool done = false;
            var request = new NDHttpRequest(new Uri(url), method, true, true, (r, response) => { answer = response; done = true; });
            // A body is sent only when a JSON string is given, as UTF-8 bytes with a JSON content
            // type.
            if (json != null)
            {
                request.SetHeader("Content-Type", "application/json");
                request.RawData = System.Text.Encoding.UTF8.GetBytes(json);
            }
            request.Send();
            if (!Frames(() => done)) return null;
            if (answer == null || !answer.IsSuccess)
            {
                Console.WriteLine(method + " " + url + " failed: " + (answer == null ? "no answer" : answer.StatusCode + " " + answer.DataAsText));
                return null;
            }
            // DateParseHandling.None keeps date strings as text, so values such as last_update
            // print as sent instead of being turned into DateTime.
            using (var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(answer.DataAsText)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None })
                return JObject.Load(reader);
        }

        /// <summary>
        /// Returns null on a timeout, and a DownloadData with Error "no data" when the callback
        /// fired with null. Callers can therefore tell a timeout from a failed download.
        /// </summary>
        private static DownloadData Fetch(Action<GetFileFinished> start)
        {
            DownloadData result = null;
            bool done = false;
            start(d => { result = d; done = true; });
            return Frames(() => done) ? result ?? new DownloadData { Error = "no data" } : null;
        }

        private static void Progress(DownloadProgress progress)
        {
            // progress is a delegate read once per call, and zero values are not printed.
            double value = progress();
            if (value > 0) Console.WriteLine("progress " + value.ToString("0.00") + ", speed " + ResFactory.Instance.GetAllDownloadSpeed() + " B/s");
        }

        private static int Print(DownloadData data)
        {
            if (data == null) return 1;
            Console.WriteLine("file: " + data.LocalPath + (string.IsNullOrEmpty(data.Error) ? "" : " error: " + data.Error));
            return string.IsNullOrEmpty(data.Error) ? 0 : 1;
        }

        /// <summary>
        /// Waits for the load callback, then prints by kind in this order: a valid scene, a
        /// GameObject, a Texture2D, a byte array, anything else. The exit code depends only on
        /// errorMsg.
        /// </summary>
        private static int Loaded(Func<ResLoaderData> result)
        {
            if (!Frames(() => result() != null)) return 1;
            var data = result();
            object o = data.Get();
            var scene = data.GetScene();
            // SceneRoot's children are listed only for a valid scene for which GetSceneRootObj
            // returns an object.
            var sceneRoot = scene.IsValid() ? ResFactory.Instance.GetSceneRootObj(scene) : null;
            if (scene.IsValid())
                Console.WriteLine("scene " + scene.name + ": " + string.Join(", ", scene.GetRootGameObjects().Select(g => g.name)) +
                                  (sceneRoot == null ? "" : "; SceneRoot holds " + string.Join(", ", Enumerable.Range(0, sceneRoot.transform.childCount).Select(i => sceneRoot.transform.GetChild(i).name))));
            else if (o is GameObject)
            {
                // The loaded object is instantiated so that its components, including those on
                // inactive children, can be listed.
                var go = UnityEngine.Object.Instantiate((GameObject)o);
                Console.WriteLine("GameObject " + ((GameObject)o).name + ", instantiated with " + string.Join(", ", go.GetComponentsInChildren<Component>(true).Select(c => c.gameObject.name + ":" + c.GetType().Name)));
            }
            else if (o is Texture2D)
                Console.WriteLine("Texture2D " + ((Texture2D)o).width + "x" + ((Texture2D)o).height);
            else if (o is byte[])
                Console.WriteLine("bytes " + ((byte[])o).Length);
            else
                Console.WriteLine((o == null ? "nothing" : o.GetType().Name + " " + o));
            if (!string.IsNullOrEmpty(data.errorMsg)) Console.WriteLine("error: " + data.errorMsg);
            return string.IsNullOrEmpty(data.errorMsg) ? 0 : 1;
        }

        private static LoaderResType Type(string name)
        {
            // The parse ignores case, so gameobject parses as GameObject; an unknown name throws
            // ArgumentException.
            return (LoaderResType)Enum.Parse(typeof(LoaderResType), name, true);
        }

        /// <summary>
        /// Runs a frame every 5 ms for at most 20 seconds. done() is read again after the loop, so
        /// a result arriving in the last frame still counts, and a hint about the config is printed
        /// when it never does.
        /// </summary>
        private static bool Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            if (!done()) Console.WriteLine("no answer: is the stand-in running where StreamingAssets/GarreLor/ResManagerConfig.json points?");
            return done();
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: mono out/Examples.exe 151 publish FILE [ID] [LOGO] | get|logo|url|load|scene|file|cache CACHE ... | plugin MODULE/ASSET");
            return 2;
        }
    }
}
