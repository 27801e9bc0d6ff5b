using System;
using System.Diagnostics;
using ResourceComponent;
using UnityEngine;

namespace Examples
{
    // 109's bundle manager on a bundle file DIR/NAME (an asset bundle of the engine stand-in: a zip of assets).
    //   mono out/Examples.exe 109 DIR NAME ASSET [TYPE] [sync]
    // Loads the bundle (async, or sync), asks for ASSET (TYPE: GameObject, Texture2D or Sprite) twice while it loads,
    // then unloads everything.
    public static class Example109
    {
        public static int Run(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: mono out/Examples.exe 109 DIR NAME ASSET [GameObject|Texture2D|Sprite] [sync]");
                return 2;
            }
            string dir = args[0], name = args[1], asset = args[2], type = args.Length > 3 ? args[3] : "GameObject";
            var manager = ABManager.Instance;
            int answers = 0;
            Action<ExtendAB, string> loaded = (ab, info) => Console.WriteLine("bundle " + name + " loaded: " + (ab.AB != null) + " " + info + ", loaded now: " + manager.IsABLoaded(name));
            if (args.Length > 4 && args[4] == "sync") manager.LoadAB(dir, name, loaded);
            else manager.AsyncLoadAB(dir, name, loaded);
            for (int i = 0; i < 2; i++)
            {
                int n = i + 1;
                Action<UnityEngine.Object, string> got = (o, info) =>
                {
                    answers++;
                    Console.WriteLine("request " + n + ": " + (o == null ? "null" : o.GetType().Name + " " + o.name) + (string.IsNullOrEmpty(info) ? "" : " (" + info + ")"));
                };
                if (type == "Texture2D") manager.GetAssetFromAB<Texture2D>(dir, name, asset, (o, info) => got(o, info));
                else if (type == "Sprite") manager.GetAssetFromAB<Sprite>(dir, name, asset, (o, info) => got(o, info));
                else manager.GetAssetFromAB<GameObject>(dir, name, asset, (o, info) => got(o, info));
            }
            var watch = Stopwatch.StartNew();
            while (answers < 2 && watch.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
            manager.UnloadAll(true);
            Console.WriteLine("after UnloadAll, loaded: " + manager.IsABLoaded(name));
            return answers == 2 ? 0 : 1;
        }
    }
}
