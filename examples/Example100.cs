using System;
using Context;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.View;
using PersonResourcesPlugin.Scripts.View.MobileUI;
using UnityEngine;
using UnityEngine.EventSystems;
using utils;

namespace Examples
{
    // 100's desktop book shelf, doing the reader's part (031's EBookMain.OpenMyWorkHall): the signed-in user is put in
    // the application context and signs the requests (user=ID, nick=NAME), the plug-in initialised and
    // DlgPersonResuorcesPanel opened; its callbacks print what the reader would do (open a book, open the store, log
    // out, go to login).
    //   cp -r examples/Data107 DATA; mono out/LocalServer.exe 8107 DATA &
    //   mono out/Examples.exe 123 online user=u1 collect book-owl book-crow book-carp     (the user's favourites)
    //   mono out/UnityPlayer.exe --start Examples.Example100 user=u1 nick=Ann
    // The shelf (UIRoot/DlgMyBookstackWindow/NewBookShelf) shows the favourites as MyBookItem#N cells.
    //   mono out/UnityPlayer.exe --start Examples.Example100 user=u1 mobile
    // opens the mobile book bag instead (DlgMyBookBag, from the UI folder Mobile, as the reader on a phone): its shelf
    // under BookDisplayPanel/NewBookShelf, the list mode (ListModeView/Viewport/Content) whose small books share their
    // prefab's name; as a designer shows them, the example names each after its book so that click reaches it.
    public class Example100 : MonoBehaviour
    {
        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            int at = Array.IndexOf(args, GetType().FullName);
            for (int i = at + 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("user=")) ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", args[i].Substring(5));
                if (args[i].StartsWith("user=")) ResClassify.Authentication.InitAuthorization(args[i].Substring(5), "key", DateTime.Now, DateTime.Now, false);
                if (args[i].StartsWith("nick=")) ApplicationContext.Instance.GetBundle().PutValue("UserInfo.NickName", args[i].Substring(5));
            }
            EventSystem.EnsureCurrent();
            global::PersonResourcesPlugin.PersonResourcesPlugin.GetInstance().Initialize();
            EBookUtils.isMobile = Array.IndexOf(args, "mobile") > at;
            if (EBookUtils.isMobile)
            {
                // The bag has its data through the services the plug-in sets up: it opens once they are ready.
                FrameworkUIManager.GetInstance().SetUIFolder("Mobile");
                return;
            }
            var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgPersonResuorcesPanel>() as DlgPersonResuorcesPanel;
            dlg.OnResOpenAction = bmi => Console.WriteLine("open book " + bmi.bookId + " \"" + bmi.name + "\" by " + bmi.author);
            dlg.OpenWorkHallAction += () => Console.WriteLine("open the store");
            dlg.OnExitLogin += () =>
            {
                Console.WriteLine("log out");
                ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "");
            };
            dlg.OnGoToLoginIn += () => Console.WriteLine("go to login");
            Console.WriteLine("shelf open");
        }

        DlgMyBookBag bag;

        void Update()
        {
            if (EBookUtils.isMobile && bag == null && global::PersonResourcesPlugin.PersonResourcesPlugin.GetInstance().isInitFinish)
            {
                bag = FrameworkUIManager.GetInstance().OpenWnd<DlgMyBookBag>() as DlgMyBookBag;
                bag.OnResOpenAction += bmi => Console.WriteLine("open book " + bmi.bookId + " \"" + bmi.name + "\" by " + bmi.author);
                bag.OpenWorkHallAction += () => Console.WriteLine("open the store");
                Console.WriteLine("book bag open");
            }
            Transform content = bag != null ? bag.transform.Find("ListModeView/Viewport/Content") : null;
            for (int i = 0; content != null && i < content.childCount; i++)
            {
                var book = content.GetChild(i).GetComponent<SmallBookItem>();
                if (book != null && book.Info != null) book.name = book.Info.name;
            }
        }
    }
}
