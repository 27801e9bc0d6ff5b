using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using ElementObjectManager;
using EpubFactory;
using EPubParserMgr;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // mono out/Examples.exe 036 BOOK.epub [CHAPTER]
    // Loads an EPUB through 036's EpubFactory (a path loads at once) and prints the spine (reading
    // order), the table of contents (NCX, nested), and the chosen chapter's (default 0) page count
    // and first page's elements.
    public static class Example036
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: 036 BOOK.epub [CHAPTER]");
                return 1;
            }
            // As the player and the reader do: every assembly of the folder loaded, the container built from them (a page's
            // audio and video elements make their players, skinned controls, through it) and the resource factory readied
            // (their media files are cached through it).
            foreach (var dll in System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(typeof(Example036).Assembly.Location), "*.dll"))
            {
                try { System.Reflection.Assembly.LoadFrom(dll); } catch (Exception) { }
            }
            DependencyInjection.Init();
            GarreLor.ResFactory.Instance.Init(Application.persistentDataPath + "/Example036/");
            GameObject book = null;
            new EpubFactory.EpubFactory().Load(System.IO.Path.GetFullPath(args[0]), (ok, go) => book = go, null);
            EPubBookObj bookObj = book == null ? null : book.GetComponent<EPubBookObj>();
            if (bookObj == null)
            {
                Console.WriteLine("not loaded");
                return 1;
            }
            Console.WriteLine("spine:");
            List<string> spine = bookObj.GetSpineList();
            for (int i = 0; i < spine.Count; i++)
                Console.WriteLine("  " + i + " " + spine[i]);
            Console.WriteLine("toc:");
            PrintToc(bookObj.GetEPubNcx().listNav, "  ");

            int chapter = args.Length > 1 ? int.Parse(args[1]) : 0;
            EPubChapterObj chapterObj = bookObj.ReadChapterByIndex(chapter);
            Console.WriteLine("chapter " + chapter + ": " + chapterObj.href + ", " + chapterObj.GetAmountPage() + " page(s)");
            GameObject page = chapterObj.GetGameObjectByPage(0);
            Console.WriteLine("page 0 (" + page.name + "):");
            // Each element of the page is made its first child, so the last child is the page's top.
            foreach (ElementBase element in page.GetComponentsInChildren<ElementBase>().Where(e => e.transform.parent == page.transform).Reverse())
            {
                Text text = element.GetComponentInChildren<Text>();
                Console.WriteLine("  " + element.GetType().Name + " y=" + element.GetComponent<RectTransform>().anchoredPosition.y
                    + " h=" + element.GetHeight() + (text != null ? " \"" + text.text + "\"" : ""));
            }
            return 0;
        }

        private static void PrintToc(List<EPubNavPoint> list, string indent)
        {
            foreach (EPubNavPoint nav in list)
            {
                Console.WriteLine(indent + nav.title + " -> " + nav.href + (string.IsNullOrEmpty(nav.anchor) ? "" : "#" + nav.anchor));
                PrintToc(nav.subNavPoints, indent + "  ");
            }
        }
    }
}
