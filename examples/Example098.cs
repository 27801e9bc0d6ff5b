using System;
using System.Diagnostics;
using System.IO;
using GarreLor;
using GUISceneManager;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 098 FILE.pdf [OUTDIR]          a scene node of the PDF from a local path
    // mono out/Examples.exe 098 SERVER ID [OUTDIR]         ... of the PDF resource ID (published with 151's example)
    // Does the editor's part: a GUI scene node whose factory (FactoryConfig.xml, see the README) is 098's PDFFactory,
    // built from the path or resource id; prints the node, its build parameter, the page count and each page's
    // texture (size, share of non-white pixels), and with OUTDIR saves the pages there as page1.png, ...
    public static class Example098
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1) return Usage();
            string buildParam = args[0], outDir = args.Length > 1 ? args[1] : null;
            if (args[0].StartsWith("http:"))
            {
                if (args.Length < 2) return Usage();
                string server = args[0].TrimEnd('/') + "/";
                ResFactory.Instance.Init(new Uri(server).Authority + "/cs", server + "res", Path.GetFullPath("PdfCache"), false, "example098");
                buildParam = args[1];
                outDir = args.Length > 2 ? args[2] : null;
            }
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            bool? ok = null;
            var node = scene.CreateSceneNode(buildParam, SceneNodeType.GUI, (n, success) => ok = success);
            var watch = Stopwatch.StartNew();
            while (ok == null && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            // 073 loads the plug-in from its bytes, so its PdfObject is reached by name, as a host that does not
            // reference the plug-in would.
            var pdf = Array.Find(node.RealObject.GetComponents<MonoBehaviour>(), c => c.GetType().Name == "PdfObject");
            if (ok != true || pdf == null)
            {
                Console.WriteLine("error: not loaded" + (pdf == null ? " (no PdfObject: is 098 the GUI factory in FactoryConfig.xml?)" : ""));
                return 1;
            }
            Console.WriteLine("node " + node.RealObject.name + " build " + node.BuildParam);
            int pages = (int)Call(pdf, "GetPageAmount");
            Console.WriteLine("pages " + pages);
            for (int i = 0; i < pages; i++)
            {
                var texture = (Texture2D)Call(pdf, "GetPage", i);
                var pixels = texture.GetPixels32();
                int ink = 0;
                foreach (var p in pixels) if (p.r < 250 || p.g < 250 || p.b < 250) ink++;
                Console.WriteLine("page " + (i + 1) + ": " + texture.width + "x" + texture.height + ", " + (100.0 * ink / pixels.Length).ToString("0.00") + "% not white");
                if (outDir != null)
                {
                    Directory.CreateDirectory(outDir);
                    File.WriteAllBytes(Path.Combine(outDir, "page" + (i + 1) + ".png"), texture.EncodeToPNG());
                }
            }
            return 0;
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method).Invoke(target, args);
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: mono out/Examples.exe 098 FILE.pdf [OUTDIR] | SERVER ID [OUTDIR]");
            return 2;
        }
    }
}
