using System;
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookEntityPlugin;
using EBookViewPlugin;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example030 BOOK [1|2], then `click Canvas/Next`, `click Canvas/Previous`,
    // `type Canvas/GoTo 3`, `click Canvas/View`, `click Canvas/Close`.
    // BOOK is a folder of .png/.jpg pages, a local .epub/.pdf (with their factories named in FactoryConfig.xml, see
    // the README) or the resource id of one; 1 or 2 the one- or two-page view (default 2).
    // Does the reader's part (031: EBookMain.OpenBook, DlgWindowMgr's page buttons and go-to, ThirdPluginsMgr.OnFilpFinish,
    // leaving the book): a book canvas (tag BookCanvas, its Content), the book opened through BookMgr.CreateBookByGuid,
    // each flip followed by GotoPage to the new page; prints the pages each step shows.
    public class Example030 : MonoBehaviour
    {
        string guid;
        int curPage;

        void Start()
        {
            var args = new List<string>(Environment.GetCommandLineArgs());
            args = args.GetRange(args.IndexOf(GetType().FullName) + 1, args.Count - args.IndexOf(GetType().FullName) - 1);
            if (args.Count < 1)
            {
                Debug.Log("usage: --start Examples.Example030 BOOK [1|2]");
                return;
            }
            guid = args[0];
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler)) { tag = "BookCanvas" };
            new GameObject("Content", typeof(RectTransform)).transform.SetParent(canvas.transform, false);
            Button("Previous", () => { if (Opened()) Debug.Log("previous: " + Book().GetBookView().PrePaper()); });
            Button("Next", () => { if (Opened()) Debug.Log("next: " + Book().GetBookView().NextPaper()); });
            Button("View", () => { if (Opened()) SwitchView(); });
            Button("Close", () =>
            {
                BookMgr.GetInstance().DelBook(guid);
                Debug.Log("closed, books open: " + BookMgr.GetInstance().GetBookCount());
            });
            var goTo = new GameObject("GoTo", typeof(RectTransform)).AddComponent<InputField>();
            goTo.transform.SetParent(canvas.transform, false);
            goTo.onEndEdit.AddListener(text => { if (Opened()) GoTo(text); });

            // The reader's shelf and store (100, 104) ready the resource factory (hosts from its ResManagerConfig.json)
            // before a book is opened by its resource id.
            GarreLor.ResFactory.Instance.Init(Application.persistentDataPath + "/Example030/");
            var viewType = args.Count > 1 && args[1] == "1" ? EBookViewType.View_1Page : EBookViewType.View_2Pages;
            bool started = BookMgr.GetInstance().CreateBookByGuid(guid, progress => Debug.Log("progress " + progress), ok =>
            {
                Debug.Log("opened: " + ok);
                if (!ok) return;
                Book().GetBookView().RegisterAfterFilpActon(OnFlipFinish);
                Print();
            }, viewType);
            Debug.Log("opening " + guid + ": " + started);
        }

        Book Book()
        {
            return BookMgr.GetInstance().GetBook(guid);
        }

        // A book opened by its resource id is there once it is downloaded.
        bool Opened()
        {
            if (Book() != null && Book().GetBookView() != null) return true;
            Debug.Log("no book open yet");
            return false;
        }

        void Button(string name, Action onClick)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(GameObject.Find("Canvas").transform, false);
            go.AddComponent<Button>().onClick.AddListener(() => onClick());
        }

        // The reader's OnFilpFinish: one page a flip in the one-page view, two in the two-page view.
        void OnFlipFinish(int changeNum)
        {
            curPage += changeNum * PagesPerView();
            Book().GotoPage(curPage);
            Print();
        }

        // The reader's OnClickGoTo: a page number from 1; a two-page view keeps its spread on an even index.
        void GoTo(string text)
        {
            int page;
            if (!int.TryParse(text, out page) || page < 1 || page > Book().GetBookFormat().GetPageAmount(0))
            {
                Debug.Log("go to " + text + ": no such page");
                return;
            }
            curPage = page - 1 - (page - 1) % PagesPerView();
            Book().GotoPage(curPage);
            Print();
        }

        void SwitchView()
        {
            var book = Book();
            var type = book.GetBookView().GetBookViewType() == EBookViewType.View_1Page ? EBookViewType.View_2Pages : EBookViewType.View_1Page;
            book.GetBookView().Destroy();
            book.GetBookStrategy().Destroy();
            book.SwitchBookView(type).RegisterAfterFilpActon(OnFlipFinish);
            book.SwitchStrategy(book.GetBookType(), book.GetBookFormat());
            curPage -= curPage % PagesPerView();
            book.GotoPage(curPage);
            Print();
        }

        int PagesPerView()
        {
            return Book().GetBookView().GetBookViewType() == EBookViewType.View_2Pages ? 2 : 1;
        }

        // The pages the view shows, numbered from 1 (a blank side as -), and the paper count of the view's BookCtrl.
        void Print()
        {
            var book = Book();
            IBookFormat format = book.GetBookFormat();
            var shown = new List<string>();
            foreach (var face in book.GetBookView().GetCurViewRoot())
            {
                // A face holds the page object itself (an EPUB or GUI page, named by the book) or a "Content" object
                // showing a texture page (an image or PDF page; a blank one shows none).
                Transform content = face != null && face.transform.childCount > 0 ? face.transform.GetChild(0) : null;
                RawImage image = content == null ? null : content.GetComponent<RawImage>();
                string page = content != null && content.name != "Content" ? content.name : "-";
                for (int i = 0; image != null && i < format.GetPageAmount(0); i++)
                {
                    if (format.GetPageData<Texture2D>(i) == image.texture) page = (i + 1).ToString();
                }
                shown.Add(page);
            }
            var ctrl = book.GetBookView().GetBookViwRoot().GetComponent<BookCtrl>();
            Debug.Log(book.GetBookType() + (PagesPerView() == 2 ? " two-page view, " : " one-page view, ") + format.GetPageAmount(0) + " pages: showing "
                + string.Join(" | ", shown.ToArray()) + (ctrl != null ? ", papers " + ctrl.GetPapperCount() : ""));
        }
    }
}
