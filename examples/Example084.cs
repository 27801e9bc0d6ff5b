/*
 * Wires a host asset browser into the asset database's dependency container, then runs one of five
 * commands and exits with 2 for anything else. Publishing caches a file and writes its meta.
 * Loading applies the same sprite to two images and shows the shared cache entry. Binding drives
 * the resource panel by simulated clicks, and the other commands list built-in sprites or the
 * import cache. Replies arrive on the frame loop, so Frames pumps frames until a condition holds,
 * a load reports failure through the shared _failed flag, or ten seconds pass.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Autofac;
using NAssetsDatabase;
using NAssetsDatabase.Common;
using NAssetsDatabase.Control;
using NAssetsDatabase.Editor;
using NAssetsDatabase.NAssets;
using NAssetsDatabase.NEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // With the NDR stand-in running where StreamingAssets/NDR/NdrClient.json points (mono out/LocalServer.exe 8084 DATA &):
    //   mono out/Examples.exe 084 publish FILE        imports FILE into the editor cache and publishes it with its .metax
    //   mono out/Examples.exe 084 load PACK [ASSET]   loads the sprite of a pack (a file, a meta, or ASSET in a bundle)
    //   mono out/Examples.exe 084 bind PACK [ASSET]   picks the pack (and asset) in the editor's resource panel
    //   mono out/Examples.exe 084 builtin             the built-in UI sprites
    //   mono out/Examples.exe 084 cache FILE...       imports files into the editor cache and lists it
    public static class Example084
    {
        public static int Run(string[] args)
        {
            var browser = new Browser();
            // The browser must be registered before anything is resolved, because the panels reach
            // the host only through INAssetBrowser.
            DependencyInjection.Build(b => b.RegisterInstance(browser).As<INAssetBrowser>());
            string pack = args.Length > 1 ? args[1] : null, asset = args.Length > 2 ? args[2] : null;
            switch (args.FirstOrDefault())
            {
                case "publish":
                    bool isNew = false;
                    // Add reports through isNew whether the file was new to the cache.
                    IAssetMeta meta = DependencyInjection.Container.Resolve<INAssetsCache>().Add(args[1], ref isNew);
                    Console.WriteLine("cached: " + meta.Asset.AbsolutePath + (isNew ? " (new)" : " (known)"));
                    string metaId = null;
                    // Write answers through its callback, and Frames waits for the meta id to be
                    // set.
                    DependencyInjection.Container.Resolve<IAssetMetaFactory>().Write(meta, id => metaId = id);
                    if (!Frames(() => metaId != null)) return 1;
                    Console.WriteLine("asset id: " + meta.Asset.Identification + "\nmeta id: " + metaId + "\nmeta: " + meta.AbsolutePath);
                    return 0;
                case "load":
                    // Both images ask for the same pack and asset, so the comparison shows whether
                    // the database hands out one shared sprite.
                    var first = Load(new GameObject("Image1"), pack, asset);
                    var second = Load(new GameObject("Image2"), pack, asset);
                    if (!Frames(() => first.IsFlushed && second.IsFlushed)) return 1;
                    Print(first);
                    Console.WriteLine("same sprite for both images: " + (first.Sprite == second.Sprite));
                    // One frame after Image2 is destroyed, the cache listing shows the reference
                    // counts that remain.
                    GameObject.Destroy(GameObject.Find("Image2"));
                    PlayerLoopRunner.RunFrame();
                    PrintCache("after Image2 is destroyed");
                    return 0;
                case "bind":
                    // Every Find path below must match the hierarchy the creators build, or the
                    // lookup returns null.
                    var panel = new NResourceRegisterCreator().Create();
                    var register = panel.AddComponent<NResourceRegister>();
                    var image = new GameObject("Image");
                    register.OnAssetFlushEvent = a => Load(image, a);
                    register.SetAssetObject(image, new AssetSprite());
                    // OpenAssets hands Pick back through OnAssetBindEvent.
                    browser.Pick = pack;
                    // The dropdown is set to 1 without an asset and to 2 with one.
                    panel.transform.Find("Category/Dropdown").GetComponent<Dropdown>().value = asset == null ? 1 : 2;
                    EventSystem.SimulateClick(panel.transform.Find("AssetPack/Bind").gameObject);
                    if (asset != null)
                    {
                        EventSystem.SimulateClick(panel.transform.Find("AssetBinder/Bind").gameObject);
                        browser.OnAssetFileSelectedEvent(asset);
                    }
                    var picker = new NResourceCreator().Create().AddComponent<NAssetResBinder>();
                    EventSystem.SimulateClick(picker.transform.Find("Bind").gameObject);
                    Console.WriteLine("panel: pack \"" + panel.transform.Find("AssetPack/InputField").GetComponent<InputField>().text
                        + "\", asset \"" + panel.transform.Find("AssetBinder/InputField").GetComponent<InputField>().text
                        + "\", asset row shown: " + panel.transform.Find("AssetBinder").gameObject.activeSelf + "\npicker row: " + picker.BindIdentifier);
                    // The holder is fetched again on every check because it may only be added
                    // after binding.
                    Func<NAssetsDatabase.AssetRegistHolder> bound = () => image.GetComponent<NAssetsDatabase.AssetRegistHolder>();
                    if (!Frames(() => bound() != null && bound().AssetHolder.Assets.Any(x => x.Source != null))) return 1;
                    Console.WriteLine("image's asset: " + bound().AssetHolder.Assets[0].Identifier + " -> " + bound().AssetHolder.Assets[0].AbsolutePath);
                    return 0;
                case "builtin":
                    var database = NAssetDependencyInjection.Resove<IAssetDatabase>();
                    // Each public static field of NStandardBuiltinResources holds a resource path
                    // string.
                    foreach (var field in typeof(NStandardBuiltinResources).GetFields())
                    {
                        string path = (string)field.GetValue(null);
                        var sprite = database.GetBuiltinResource<Sprite>(path);
                        Console.WriteLine("{0,-28} builtin={1,-5} {2}", path, database.IsBuiltinResource(path), sprite != null ? sprite.name + " " + sprite.rect.size : "(none)");
                    }
                    return 0;
                case "cache":
                    var cache = DependencyInjection.Container.Resolve<INAssetsCache>();
                    // The cache is initialised before importing so the new-file count is measured
                    // against the existing contents.
                    cache.InitCache();
                    var added = DependencyInjection.Container.Resolve<INAssetImporter>().OnAssetImportHandler(args.Skip(1).ToArray());
                    Console.WriteLine("cache " + cache.Root + ": " + added.Count + " new");
                    foreach (var m in cache.ListAssetMetas.OrderBy(m => m.RelactivePath))
                        Console.WriteLine("  " + m.RelactivePath + " -> " + m.Asset.RelactivePath);
                    return 0;
            }
            Console.Error.WriteLine("usage: mono out/Examples.exe 084 publish FILE | load PACK [ASSET] | bind PACK [ASSET] | builtin | cache FILE...");
            return 2;
        }

        private static AssetSprite Load(GameObject control, string pack, string asset)
        {
            // With no asset name, the pack is loaded as a Source with an empty asset. With a name,
            // it is loaded from the bundle.
            var sprite = new AssetSprite { PackIdentifier = pack, Asset = asset ?? "", Category = asset == null ? Category.Source : Category.AssetBundle };
            Load(control, sprite);
            return sprite;
        }

        /// <summary>
        /// Set by any load failure, which ends Frames early. It is never cleared.
        /// </summary>
        private static bool _failed;

        private static void Load(GameObject control, AssetObject asset)
        {
            // The success callback does nothing, because the callers wait on IsFlushed or the
            // holder instead.
            asset.SetApplyCallback(control, () => { }, () =>
            {
                _failed = true;
                Console.WriteLine(control.name + ": " + asset.Identifier + " could not be loaded");
            });
            asset.Apply();
        }

        private static void Print(AssetSprite sprite)
        {
            Console.WriteLine("identifier: " + sprite.Identifier + "\nlocal path: " + sprite.LocalPath);
            Console.WriteLine("sprite: " + sprite.Sprite.name + " " + sprite.Sprite.rect.size + " pivot " + sprite.Sprite.pivot + " border " + sprite.Sprite.border);
            PrintCache("cache");
        }

        private static void PrintCache(string title)
        {
            Console.WriteLine(title + ":");
            foreach (var item in NAssetDependencyInjection.Resove<IAssetDatabase>().Datas.Values)
                Console.WriteLine("  " + item.Identifier + " refs=" + item.RefCount + " loaded=" + (item.Source != null) + " " + item.AbsolutePath);
        }

        /// <summary>Runs frames until done (the requests answer on the frame loop), for ten seconds at most.</summary>
        private static bool Frames(Func<bool> done)
        {
            // Frames runs one frame, then sleeps 5 ms, and stops at done, at a failure or at ten
            // seconds. It returns done(), so a failure at two seconds returns false without the
            // connection hint.
            var watch = Stopwatch.StartNew();
            while (!done() && !_failed && watch.Elapsed.TotalSeconds < 10)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            if (!done() && !_failed) Console.WriteLine("no answer: is the NDR stand-in running where StreamingAssets/NDR/NdrClient.json points?");
            return done();
        }

        /// <summary>The host's asset browser: the user picks Pick in it.</summary>
        private class Browser : INAssetBrowser
        {
            public string Pick;

            public Action<string, int, int> OnAssetBindEvent { get; set; }

            public Action<string> OnAssetFileSelectedEvent { get; set; }

            public void OpenAssets()
            {
                // Any subscribed handler receives Pick with both numbers 0.
                OnAssetBindEvent?.Invoke(Pick, 0, 0);
            }

            /// <summary>
            /// The file picker does nothing here, and the bind command delivers its file choice by
            /// calling OnAssetFileSelectedEvent directly.
            /// </summary>
            public void OpenAssetFilePicker(IAssetDescription description)
            {
            }
        }
    }
}
