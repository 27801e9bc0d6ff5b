using System;
using System.Diagnostics;
using System.Linq;
using ABFactory;
using UnityEngine;

namespace Examples
{
    // 044's asset-bundle factory. By id it downloads through 151's factory (initialised on the cache folder CACHE, hosts from
    // StreamingAssets/GarreLor/ResManagerConfig.json, so the stand-in runs there: mono out/LocalServer.exe 8084 DATA &).
    //   mono out/Examples.exe 044 id CACHE ID     loads resource ID's bundle twice (the second time from the cache)
    //   mono out/Examples.exe 044 path FILE       loads a local .assetbundle twice
    // Prints the progress reported (when it changes), the model instantiated (or the scene loaded) and any error.
    public static class Example044
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2 || (args[0] == "id" && args.Length < 3))
            {
                Console.Error.WriteLine("usage: mono out/Examples.exe 044 id CACHE ID | path FILE");
                return 2;
            }
            if (args[0] == "id") GarreLor.ResFactory.Instance.Init(args[1]);
            int failures = 0;
            for (int i = 0; i < 2; i++)
            {
                ABLoaderData result = null;
                DelegateLoadFinished finished = d => result = d;
                string last = null;
                Action<float> progress = p =>
                {
                    if (p.ToString("0.00") != last) Console.WriteLine("progress " + (last = p.ToString("0.00")));
                };
                if (args[0] == "id") AssetBundleFactory.Instance.LoadAssetBundleById(args[2], finished, progress);
                else AssetBundleFactory.Instance.LoadAssetBundleByPath(args[1], finished, progress);
                var watch = Stopwatch.StartNew();
                while (result == null && watch.Elapsed.TotalSeconds < 20)
                {
                    PlayerLoopRunner.RunFrame();
                    System.Threading.Thread.Sleep(5);
                }
                if (result == null)
                {
                    Console.WriteLine("no answer: is the stand-in running where StreamingAssets/GarreLor/ResManagerConfig.json points?");
                    return 1;
                }
                var scene = result.GetScene();
                if (!string.IsNullOrEmpty(result.errorMsg)) { Console.WriteLine("error: " + result.errorMsg); failures++; }
                else if (scene.IsValid()) Console.WriteLine("scene " + scene.name + " active: " + (UnityEngine.SceneManagement.SceneManager.GetActiveScene() == scene) + ", root " + (result.Get() as GameObject));
                else Console.WriteLine("model " + PlayerLoopRunner.PathOf(result.objModel) + " with " + string.Join(", ", result.objModel.GetComponentsInChildren<Component>().Select(c => c.gameObject.name + ":" + c.GetType().Name)));
            }
            return failures == 0 ? 0 : 1;
        }
    }
}
