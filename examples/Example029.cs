using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Autofac;
using EBookConvertPlugin;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookConvertPlugin.Scripts.ChapterElement;
using EBookConvertPlugin.Scripts.Data;
using EBookWindow;
using EpubFactory;
using EPubParserMgr;
using GUISceneManager;
using UIEditor.Sketchapd;
using UnityEngine;

namespace Examples
{
    // 029's book formats, doing the reader's part (030's Book.InitBookFormat and its strategies):
    //   mono out/Examples.exe 029 epub BOOK.epub [CHAPTER]  the EPUB loaded through 036 and wrapped as EPUBFormat: its
    //       chapters (one per spine entry, in spine order) with their page counts (rounded up to even), the table of
    //       contents with each entry's chapter, then the chapter's (default 0) pages (GameObject, EPubInfo), the anchor
    //       of an element on its first page, and the counts after DestroyPage, ChangeFontSize and DestroyAll.
    //   mono out/Examples.exe 029 images FOLDER             the folder's jpg/png files loaded by ImageAtlasLoader
    //       (WWW "file://") and wrapped as ImageAtlasFormat: the pages' textures.
    //   mono out/Examples.exe 029 pdf FILE.pdf              the PDF opened by 098's PdfObject, wrapped as PDFFormat.
    //   mono out/Examples.exe 029 gui N                     a GUI package of N scenes, each holding a sketchpad with a
    //       control, wrapped as GUIFormat: each page's root and its elements; then DestroyPage 0 and DestroyAll.
    //   mono out/Examples.exe 029 delay                     DelayInvoke running calls after 3 frames, 50 ms and once a
    //       condition holds, with the frame each ran in.
    public static class Example029
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1) return Usage();
            switch (args[0])
            {
                case "epub": return args.Length < 2 ? Usage() : Epub(args[1], args.Length > 2 ? int.Parse(args[2]) : 0);
                case "images": return args.Length < 2 ? Usage() : Images(args[1]);
                case "pdf": return args.Length < 2 ? Usage() : Pdf(args[1]);
                case "gui": return Gui(args.Length > 1 ? int.Parse(args[1]) : 2);
                case "delay": return Delay();
            }
            return Usage();
        }

        static int Epub(string path, int chapterIndex)
        {
            GameObject book = null;
            new EpubFactory.EpubFactory().Load(Path.GetFullPath(path), (ok, go) => book = go, null);
            EPubBookObj bookObj = book == null ? null : book.GetComponent<EPubBookObj>();
            if (bookObj == null) return Example073.Fail("not loaded");
            IBookFormat format = new EPUBFormat(bookObj);
            Console.WriteLine("chapters " + format.GetChapterCount());
            for (int i = 0; i < format.GetChapterCount(); i++)
                Console.WriteLine("  " + i + " " + format.GetChapterByIndex(i).GetChapterID() + ": " + format.GetPageAmount(i) + " page(s)");
            Console.WriteLine("toc:");
            PrintToc(format, ((EPUBFormat)format).GetEPubNcx().listNav, "  ");

            IChapter chapter = format.GetChapterByIndex(chapterIndex);
            if (chapter == null) return Example073.Fail("no chapter " + chapterIndex);
            int pages = format.GetPageAmount(chapterIndex);
            Console.WriteLine("chapter " + chapterIndex + " (" + chapter.GetChapterID() + ", spine index " + chapter.GetChapterIndex() + "): " + pages + " page(s), " + chapter.GetPageAmount() + " laid out");
            GameObject first = null;
            for (int p = 0; p < pages; p++)
            {
                GameObject page = format.GetPageData<GameObject>(p, chapterIndex);
                EPubInfo info = format.GetPageData<EPubInfo>(p, chapterIndex);
                List<string> elements = chapter.GetElementByPage(p);
                Console.WriteLine("  page " + p + ": " + (page == null ? "(none)" : page.name + ", " + page.transform.childCount + " element(s)")
                    + "; EPubInfo canvas " + (info.targetCanvas == null ? "-" : info.targetCanvas.name) + " chapter " + info.chapterIndex + " page " + info.pageIndex
                    + (elements == null || elements.Count == 0 ? "" : "; anchors " + string.Join(",", elements)));
                if (first == null && page != null && page.transform.childCount > 0) first = page;
            }
            if (first != null)
            {
                GameObject child = first.transform.GetChild(first.transform.childCount - 1).gameObject;
                string anchor = format.GetAnchorByGameObject(child);
                IElement element = string.IsNullOrEmpty(anchor) ? null : chapter.GetElementByAnchor(anchor);
                Console.WriteLine("anchor of " + child.name + ": \"" + anchor + "\"" + (element == null ? "" : ", which gives back " + element.GetElementObj().Count + " object(s)" + (element.GetElementObj().Contains(child) ? " holding it" : "")));
            }
            Console.WriteLine("DestroyPage 0: " + format.DestroyPage(0, chapterIndex));
            format.ChangeFontSize(8);
            Console.WriteLine("after ChangeFontSize(8): " + format.GetPageAmount(chapterIndex) + " page(s)");
            Console.WriteLine("DestroyChapter " + chapterIndex + ": " + format.DestroyChapter(chapterIndex) + ", again: " + format.DestroyChapter(chapterIndex));
            Console.WriteLine("DestroyAll: " + format.DestroyAll() + ", chapters " + format.GetChapterCount() + ", pages " + format.GetPageAmount(0));
            return 0;
        }

        static void PrintToc(IBookFormat format, List<EPubNavPoint> list, string indent)
        {
            foreach (EPubNavPoint nav in list)
            {
                IChapter chapter = format.GetChapterByName(nav.href);
                int index = -1;
                for (int i = 0; i < format.GetChapterCount(); i++)
                    if (format.GetChapterByIndex(i) == chapter) index = i;
                // As the catalogue opens an entry (030's BookStrategy_Epub): its chapter by path, then the anchor's page.
                string page = "";
                if (chapter != null && !string.IsNullOrEmpty(nav.anchor))
                {
                    chapter.Load();
                    page = ", page " + chapter.GetPageIndexByAnchor(nav.anchor);
                }
                Console.WriteLine(indent + nav.title + " -> " + nav.href + (string.IsNullOrEmpty(nav.anchor) ? "" : "#" + nav.anchor) + " (chapter " + index + page + ")");
                PrintToc(format, nav.subNavPoints, indent + "  ");
            }
        }

        static int Images(string folder)
        {
            var loader = new GameObject("atlas").AddComponent<ImageAtlasLoader>();
            bool done = false;
            loader.LoadImagesByPath(Path.GetFullPath(folder), () => done = true);
            if (!Example073.Frames(() => done)) return Example073.Fail("not loaded");
            IBookFormat format = new ImageAtlasFormat(loader);
            PrintTextures(format);
            return 0;
        }

        static int Pdf(string path)
        {
            var pdf = new GameObject("PDF").AddComponent<PdfObject>();
            bool? ok = null;
            pdf.LoadPdf(Path.GetFullPath(path), success => ok = success, null);
            if (!Example073.Frames(() => ok != null) || ok != true) return Example073.Fail("not loaded");
            IBookFormat format = new PDFFormat(pdf);
            PrintTextures(format);
            return 0;
        }

        static void PrintTextures(IBookFormat format)
        {
            int pages = format.GetPageAmount();
            Console.WriteLine("chapters " + format.GetChapterCount() + ", pages " + pages);
            for (int i = 0; i < pages; i++)
            {
                Texture2D texture = format.GetPageData<Texture2D>(i);
                Console.WriteLine("  page " + i + ": " + (texture == null ? "(none)" : texture.width + "x" + texture.height)
                    + ", anchors " + string.Join(",", format.GetChapterByIndex().GetElementByPage(i)));
            }
        }

        static int Gui(int count)
        {
            // The player loads every assembly of its folder before the container is built; here the ones whose
            // [Register] classes the GUI pages reach (140's stage camera, sketchpad manager and GUI node factory, 084's
            // asset layer).
            RuntimeHelpers.RunClassConstructor(typeof(Sketchpad).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(NAssetsDatabase.NAssetResources).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(ImageControl.ImageControl).TypeHandle);
            DependencyInjection.Build(null);
            var scenes = SceneManager.Instance;
            scenes.CreatePackage();
            // What a loaded GUI scene holds: a sketchpad on its canvas, and the sketchpad's controls, each a scene node.
            for (int i = 0; i < count; i++)
            {
                Scene scene = scenes.CreateScene(i == 0, LoadMode.Default, "Page" + (i + 1));
                scene.Root.RealObject.AddComponent<CanvasControl.CanvasControl>();
                GameObject pad = scene.CreateSceneNode("Sketchpad", SceneNodeType.GUI).RealObject;
                pad.name = "Sketchpad" + (i + 1);
                for (int c = 0; c <= i; c++)
                {
                    GameObject image = scene.CreateSceneNode("ImageControl", SceneNodeType.GUI).RealObject;
                    image.name = "Image" + (i + 1) + "_" + (c + 1);
                    // Under a GUI node 073 links the nodes only; the control joins its sketchpad as the editor's hook does.
                    scene.SetHierarchy(pad, image, true);
                    image.transform.SetParent(pad.transform, false);
                }
            }
            PlayerLoopRunner.RunFrame();
            IBookFormat format = new GUIFormat();
            Console.WriteLine("stage camera active: " + DependencyInjection.Container.Resolve<UICommon.Camera.IStageCamera>().Cameara.gameObject.activeSelf);
            int pages = format.GetPageAmount();
            Console.WriteLine("chapters " + format.GetChapterCount() + ", pages " + pages);
            for (int i = 0; i < pages; i++)
            {
                GameObject root = format.GetPageData<GameObject>(i);
                Sketchpad pad = root.GetComponentInChildren<Sketchpad>();
                List<string> elements = format.GetChapterByIndex().GetElementByPage(i);
                Console.WriteLine("  page " + i + ": " + PlayerLoopRunner.PathOf(root) + " holds " + (pad == null ? "(nothing)" : pad.name + (pad.gameObject.activeSelf ? " (shown)" : ""))
                    + ", " + (elements == null ? 0 : elements.Count) + " scene node(s)");
                if (elements != null)
                    foreach (string guid in elements)
                    {
                        IElement element = format.GetChapterByIndex().GetElementByAnchor(guid);
                        Console.WriteLine("    " + guid + ": " + string.Join(",", element.GetElementObj().ConvertAll(PlayerLoopRunner.PathOf)) + (format.GetAnchorByGameObject(element.GetElementObj()[0]) == guid ? " (anchor found back)" : ""));
                    }
            }
            PlayerLoopRunner.RunFrame();
            Console.WriteLine("DestroyPage 0: " + format.DestroyPage(0) + "; scene 0 loaded: " + (scenes.FindScene(scenes.SceneInfoList[0].SceneID) != null) + "; pages " + format.GetPageAmount());
            Console.WriteLine("DestroyPage " + pages + ": " + format.DestroyPage(pages));
            Console.WriteLine("DestroyAll: " + format.DestroyAll());
            PlayerLoopRunner.RunFrame();
            Console.WriteLine("page roots left " + UnityEngine.Object.FindObjectsOfType<GuiScaleAdapter>().Length + ", scenes loaded " + scenes.GetScenePackage().Scenes.Count);
            return 0;
        }

        static int Delay()
        {
            int frame = 0;
            var delay = MonoBehaviourSingleton<DelayInvoke>.inst;
            Console.WriteLine("singleton " + PlayerLoopRunner.PathOf(delay.gameObject));
            bool flag = false;
            var watch = Stopwatch.StartNew();
            delay.InvokeDelayFrames(3, () => Console.WriteLine("  3 frames: ran in frame " + frame));
            delay.InvokeDelayTime(50, () => Console.WriteLine("  50 ms: ran after " + (watch.ElapsedMilliseconds >= 50 ? ">= 50" : "< 50") + " ms"));
            delay.InvokeDelayUntil(() => flag, () => Console.WriteLine("  until flag: ran in frame " + frame));
            delay.InvokeDelayUntil(null, () => Console.WriteLine("  until (no condition): ran at once, frame " + frame));
            for (frame = 1; frame <= 10; frame++)
            {
                if (frame == 5) flag = true;
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(10);
            }
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: mono out/Examples.exe 029 epub BOOK.epub [CHAPTER] | images FOLDER | pdf FILE.pdf | gui [N] | delay");
            return 2;
        }
    }
}
