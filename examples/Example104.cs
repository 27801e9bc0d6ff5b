using System;
using System.Linq;
using Context;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.View;
using Mobile = PublicResourcesPlugin.Scripts.View.Mobile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;

namespace Examples
{
    // 104's desktop store, doing the reader's part (031's EBookMain.OpenWorkHall): the signed-in user in the
    // application context (user=ID, who signs the requests; nick=NAME), the reader's tagged BookCanvas, PublicResourcesPlugin.Initialize, then
    // DlgPublicResourcesPanel opened; its callbacks print what the reader would do (open a book, open the shelf, log
    // out, go to login). The spawned category levels, categories and book tiles share their prefabs' names; as a
    // designer shows them, the example names them after what they show (Level N, the category's name, the book's
    // name) so that click reaches each, e.g. click UIRoot/DlgNetBookstackWindow/FilterChoicePanel/Level 1/CategoryNode/Birds.
    //   cp -r examples/Data107 DATA; mono out/LocalServer.exe 8107 DATA &
    //   mono out/UnityPlayer.exe --start Examples.Example104 user=u1 nick=Ann [progress=0.425]
    // progress=P also opens the progress dialog (DlgProgressBar) at P, as the reader shows a download's progress.
    //   cp -r examples/Data104 DATA; mono out/LocalServer.exe 8107 DATA &     (a shop of classes and "for you" groups)
    //   mono out/UnityPlayer.exe --start Examples.Example104 user=u1 mobile
    // opens the mobile store (DlgBookStorePanel, UI folder Mobile) once the plug-in is ready: the classes of
    // ClassifyValueConfig.json's normal category (MainContent/ClassificationContent/NAME, a click opens the
    // classification with a book group a subcategory), the "for you" groups (MainContent/BodyGroup/NAME/Content/BOOK;
    // BookMoreBtn lists them all), SearchBookBtn the search (type UIRoot/DlgDetailSearch/DetailSearchInputField WORDS),
    // a book the detail; the host's OnBookItemClick (try-read) and OnOpenBookBag print.
    public class Example104 : MonoBehaviour
    {
        DlgPublicResourcesPanel dlg;

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            int at = Array.IndexOf(args, GetType().FullName);
            for (int i = at + 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("user=")) ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", args[i].Substring(5));
                if (args[i].StartsWith("user=")) ResClassify.Authentication.InitAuthorization(args[i].Substring(5), "key", DateTime.Now, DateTime.Now, false);
                if (args[i].StartsWith("nick=")) ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", args[i].Substring(5));
                if (args[i].StartsWith("progress=")) progress = float.Parse(args[i].Substring(9), System.Globalization.CultureInfo.InvariantCulture);
            }
            EventSystem.EnsureCurrent();
            EBookUtils.isMobile = Array.IndexOf(args, "mobile") > at;
            if (EBookUtils.isMobile)
            {
                FrameworkUIManager.GetInstance().SetUIFolder("Mobile");
                global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance().Initialize();
                return;
            }
            var canvas = new GameObject("BookCanvas", typeof(RectTransform), typeof(Canvas));
            canvas.tag = "BookCanvas";
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
            global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance().Initialize();
            dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgPublicResourcesPanel>() as DlgPublicResourcesPanel;
            dlg.OnResOpenAction = bmi => Console.WriteLine("open book " + bmi.bookId + " \"" + bmi.name + "\" by " + bmi.author + (bmi.isCollect ? " (collected)" : ""));
            dlg.OpenMyWorkHallAction += () => Console.WriteLine("open the shelf");
            dlg.OnExitLogin += () => Console.WriteLine("log out");
            dlg.OnGoToLoginIn += () => Console.WriteLine("go to login");
            Console.WriteLine("store open");
            if (progress >= 0)
            {
                var bar = FrameworkUIManager.GetInstance().OpenWnd<DlgProgressBar>(false) as DlgProgressBar;
                bar.UpdateProgressValue(progress);
            }
        }

        float progress = -1;

        void Update()
        {
            bool ready = global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance().isInitFinish;
            if (ready && !reported)
            {
                reported = true;
                Console.WriteLine("plug-in initialised");
            }
            if (EBookUtils.isMobile)
            {
                if (ready && store == null)
                {
                    store = FrameworkUIManager.GetInstance().OpenWnd<Mobile.DlgBookStorePanel>() as Mobile.DlgBookStorePanel;
                    store.OnBookItemClick = bmi => Console.WriteLine("open book " + bmi.bookId + " \"" + bmi.name + "\" by " + bmi.author);
                    store.OnOpenBookBag += () => Console.WriteLine("open the book bag");
                    Console.WriteLine("mobile store open");
                }
                NameSpawned();
                return;
            }
            if (dlg == null) return;
            Transform levels = dlg.GetTfCategroyNodePanel();
            for (int i = 0; levels != null && i < levels.childCount; i++)
            {
                Transform level = levels.GetChild(i);
                level.name = "Level " + (i + 1);
                Transform nodes = level.Find("CategoryNode");
                for (int j = 0; nodes != null && j < nodes.childCount; j++)
                    NameAfter(nodes.GetChild(j), "Label");
            }
            foreach (var root in new[] { "ResContentRoot", "ResContentRoot2" })
            {
                Transform items = dlg.transform.Find("BookDisplayPanel/" + root);
                for (int j = 0; items != null && j < items.childCount; j++)
                    NameAfter(items.GetChild(j), "Describe");
            }
        }

        bool reported;
        Mobile.DlgBookStorePanel store;

        /// <summary>The mobile store's classes, groups and books named after what they show.</summary>
        static void NameSpawned()
        {
            GameObject root = GameObject.Find("UIRoot");
            if (root == null) return;
            foreach (var item in root.GetComponentsInChildren<Mobile.ClassifyItem>()) NameAfter(item.transform, "Text");
            foreach (var group in root.GetComponentsInChildren<Mobile.BookGroup.BaseBookGroup>()) NameAfter(group.transform, "BookText");
            foreach (var book in root.GetComponentsInChildren<Mobile.BookItem.SimpleBookItem>()) book.name = "Book" + book.transform.GetSiblingIndex();
            foreach (var book in root.GetComponentsInChildren<Mobile.BookItem.DetailBookItem>()) NameAfter(book.transform, "LikeBookName");
            foreach (var t in root.GetComponentsInChildren<Transform>().Where(t => t.name == "GridBookItem(Clone)" || t.name == "GridBookItem")) NameAfter(t, "Text");
        }

        static void NameAfter(Transform t, string label)
        {
            var text = t.Find(label) != null ? t.Find(label).GetComponent<Text>() : null;
            if (text != null && !string.IsNullOrEmpty(text.text)) t.name = text.text;
        }
    }
}
