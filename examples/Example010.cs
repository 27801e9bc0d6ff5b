/*
 * Drives the annotation plugins on one book page from the command line. Start reads the book and
 * stroke arguments and builds a camera whose world units match screen pixels. It also builds a
 * canvas for the book and a panel of click areas, then starts opening the book. Once the book is
 * open, InitBookPlugins connects annotation, object data and selection, then prints the
 * annotations and each text box with its screen rectangle. Drag replays the next stroke, whose
 * selection ends in OnSelectUIText, and PrintStored reads the book's rows from the annotation
 * database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using annotation;
using AnnotationService.AnnotationService;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.ChapterElement;
using EBookEntityPlugin;
using EBookViewPlugin;
using ObjectSelectPlugin.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // 010's annotations on a book's first page, doing the reader's part (031's ThirdPluginsMgr.InitBookPlugins,
    // SetPageTarget and OnSelectUIText):
    //   mono out/UnityPlayer.exe --start Examples.Example010 BOOK STROKE...
    // BOOK: a folder of page images or a local .epub (opened as 030's example does); the annotation service is the one
    // StreamingAssets/AnnotationService/AnnoService.json names. The book is opened through BookMgr in the one-page view,
    // EAnnoMain.SetCurBookGuid loads its annotations (printed), 049 is set up on the shown page. STROKE: x,y;x,y;...
    // screen points a left-button drag follows. Buttons: Example010/Drag drags along the next STROKE (EAnnoMain
    // highlights, the release opens the selection menu UIRoot/DlgSelectMenu: BG/Mark, BG/SubMenu/ColorN, BG/Notes...),
    // Example010/Paint and Example010/Earse (EAnnoMain.OnClickPaint/OnClickEarse), Example010/Stored prints the book's
    // rows in the SQLite cache.
    public class Example010 : MonoBehaviour
    {
        readonly List<Vector2[]> strokes = new List<Vector2[]>();
        int next;
        string guid;
        Camera bookCamera;

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            int at = Array.IndexOf(args, GetType().FullName);
            // The argument after this class's full name is the book; every later argument is a
            // stroke parsed by Example096.ParseStroke.
            guid = args.Length > at + 1 ? args[at + 1] : "book";
            for (int i = at + 2; i < args.Length; i++)
                strokes.Add(Example096.ParseStroke(args[i]));

            EventSystem.EnsureCurrent();
            var cameraGo = new GameObject("BookCamera") { tag = "BookCamera" };
            bookCamera = cameraGo.AddComponent<Camera>();
            bookCamera.orthographic = true;
            // An orthographic size of half the screen height, centred on the screen, makes one
            // world unit equal one pixel: on 1920 by 1080 the size is 540 and the camera sits at
            // (960, 540), so world (0, 0) is the bottom-left screen corner.
            bookCamera.orthographicSize = Screen.height / 2f;
            cameraGo.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100f);
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)) { tag = "BookCanvas" };
            canvas.GetComponent<Canvas>().worldCamera = bookCamera;
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(canvas.transform, false);
            var contentRect = (RectTransform)content.transform;
            contentRect.anchorMin = Vector2.zero;
            contentRect.anchorMax = Vector2.one;
            // Anchors from 0 to 1 with a zero size delta stretch Content over the whole canvas.
            contentRect.sizeDelta = Vector2.zero;

            var panel = new GameObject("Example010", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            // A separate canvas with sorting order 10 puts the click areas above canvases with
            // lower orders.
            panel.GetComponent<Canvas>().sortingOrder = 10;
            AddButton(panel.transform, "Drag", -900, () => StartCoroutine(Drag()));
            AddButton(panel.transform, "Paint", -800, () => EAnnoMain.Instance.OnClickPaint());
            AddButton(panel.transform, "Earse", -700, () => EAnnoMain.Instance.OnClickEarse());
            AddButton(panel.transform, "Stored", -600, PrintStored);

            // Initialised before the book is opened, with a folder for this example under
            // persistentDataPath.
            GarreLor.ResFactory.Instance.Init(Application.persistentDataPath + "/Example010/");
            // CreateBookByGuid reports whether opening started; the plugins are set up only from
            // the completion callback, and only when it reports success. The progress callback is
            // ignored.
            bool started = BookMgr.GetInstance().CreateBookByGuid(guid, p => { }, ok =>
            {
                Debug.Log("opened: " + ok);
                if (ok) InitBookPlugins();
            }, EBookViewType.View_1Page);
            Debug.Log("opening " + guid + ": " + started);
        }

        // ThirdPluginsMgr.InitBookPlugins and SetPageTarget.
        void InitBookPlugins()
        {
            Book book = BookMgr.GetInstance().GetBook(guid);
            EAnnoMain.Instance.SetCurBookGuid(guid);
            EAnnoMain.Instance.mBookCamera = bookCamera;
            EAnnoMain.Instance.clickSearch += text => Debug.Log("search: " + text);
            EAnnoMain.Instance.clickCopy += text => Debug.Log("copy: " + text);
            EAnnoMain.Instance.clickSave += () => Debug.Log("note saved");
            EAnnoMain.Instance.clickUnderline += () => Debug.Log("marked");
            ObjectDataMgr.GetInstance().SetBookRoot(book.GetBookView().GetBookViwRoot());
            // Mouse presses, drags and releases from UIParserEvent go to ObjectSelectMgr, which
            // hands dragged text to EAnnoMain and a finished selection to OnSelectUIText.
            UIParserEvent.MouseLDown += ObjectSelectMgr.Instance.OnPointerDown;
            UIParserEvent.MouseLDrag += ObjectSelectMgr.Instance.OnDrag;
            UIParserEvent.MouseLUp += ObjectSelectMgr.Instance.OnPointerUp;
            ObjectSelectMgr.Instance.dragTextHandler += EAnnoMain.Instance.OnDragUiText;
            ObjectSelectMgr.Instance.selectTextHandler += OnSelectUIText;

            // The current roots are the view's non-null roots. The current data is page 0 of
            // chapter 0: the page's anchors are looked up as elements and missing ones are
            // dropped. SetBookElements runs after both are set.
            ObjectDataMgr.GetInstance().SetCurRoots(book.GetBookView().GetCurViewRoot().Where(r => r != null).ToList());
            IChapter chapter = book.GetBookFormat().GetChapterByIndex(0);
            ObjectDataMgr.GetInstance().SetCurData(chapter.GetElementByPage(0).Select(chapter.GetElementByAnchor).Where(e => e != null).ToList());
            EAnnoMain.Instance.SetBookElements();

            Debug.Log("annotations: " + EAnnotationMgr.Instance.AllAnnotation().Count());
            foreach (EAnnotation anno in EAnnotationMgr.Instance.AllAnnotation())
                Debug.Log("  " + Describe(anno));
            foreach (GameObject text in ObjectDataMgr.GetInstance().GetSpecifiedObject(ObjType.Text))
            {
                var corners = new Vector3[4];
                ((RectTransform)text.transform).GetWorldCorners(corners);
                // World corners 0 and 2 are the bottom-left and top-right corners; as screen
                // points they give the rectangle in the same coordinates STROKE uses, so the
                // printout shows where to drag.
                Vector3 a = bookCamera.WorldToScreenPoint(corners[0]), b = bookCamera.WorldToScreenPoint(corners[2]);
                Debug.Log("text " + ObjectDataMgr.GetInstance().GetAnchorByGameObject(text) + " (" + a.x.ToString("0") + "," + a.y.ToString("0") + ")-("
                    + b.x.ToString("0") + "," + b.y.ToString("0") + "): \"" + ObjectDataMgr.GetInstance().GetTextContent(text) + "\"");
            }
        }

        // 031's OnSelectUIText: the selection becomes a highlight annotation and the menu opens at its end.
        void OnSelectUIText(List<ObjectData> objectDatas)
        {
            if (objectDatas == null || objectDatas.Count <= 0) return;
            // The selection is copied, so later changes to the caller's list do not alter
            // EAnnoMain's list.
            EAnnoMain.Instance.mCurtSelectObject = new List<ObjectData>(objectDatas);
            EAnnotation anno = EAnnoMain.Instance.CreateCurSelectAnno();
            bool over = EAnnoMain.Instance.IsOverlapTextAnnotation();
            ObjectData last = objectDatas[objectDatas.Count - 1];
            Debug.Log("selected: \"" + EAnnoMain.Instance.GetAnnoContent(anno) + "\"");
            // The menu is placed at the end index of the last selected object, and the negated
            // overlap check goes in as the third argument.
            MenuMgr.Instance.OpenMenu(anno, EAnnoMain.Instance.CalcMenuPosition(last.mObj, last.mEndIndex), !over, true);
        }

        IEnumerator Drag()
        {
            // Strokes are used in order, one per click, and never repeated.
            if (next >= strokes.Count) { Debug.Log("no more strokes"); yield break; }
            Vector2[] points = strokes[next++];
            yield return Example096.Press(points);
            // After the press along the points, the left button is released and one more frame
            // passes before the coroutine ends.
            Input.SimulateKey(KeyCode.Mouse0, false);
            yield return null;
        }

        void PrintStored()
        {
            // Rows are matched by RelationId equal to the book guid, including rows flagged as
            // deleted, which are marked in the output.
            var rows = AnnoService<EAnnotationData>.Db.Table<Anno<EAnnotationData>>().Where(x => x.RelationId.Equals(guid)).ToList();
            Debug.Log("stored for the book: " + rows.Count);
            foreach (var row in rows)
                Debug.Log("  " + (row.IsServerData ? "synced" : "local") + (row.Delete == 1 ? " deleted" : "") + " by " + row.CreateUserName + ": "
                    + Describe(EAnnotationSerializer.EAnnotationData2Object(row.ExtendInfo)));
        }

        /// <summary>
        /// Each target is described by its runtime type: an underline with its type, range and RGBA
        /// colour, a note with its range, or a paint with its resource id when one is set; other
        /// target types add nothing. Note contents follow in quotes, and a null annotation gives -.
        /// </summary>
        static string Describe(EAnnotation anno)
        {
            if (anno == null) return "-";
            var parts = new List<string>();
            foreach (EAnnotationTarget t in anno.listTarget)
            {
                var u = t as EAnnotationTarget_Underline;
                var n = t as EAnnotationTarget_Text;
                var p = t as EAnnotationTarget_Paint;
                if (u != null) parts.Add(u.type + " " + u.targetGUID + "[" + u.begin + "-" + u.end + "] rgba(" + u.color.r + "," + u.color.g + "," + u.color.b + "," + u.color.a + ")");
                else if (n != null) parts.Add("note " + n.targetGUID + "[" + n.begin + "-" + n.end + "]");
                else if (p != null) parts.Add("paint " + p.targetGUID + (string.IsNullOrEmpty(p.resID) ? "" : " res " + p.resID));
            }
            if (anno.listContent != null)
                foreach (EAnnotationContent c in anno.listContent)
                    if (c is ENoteContent) parts.Add("\"" + ((ENoteContent)c).content + "\"");
            return string.Join(" ", parts.ToArray());
        }

        // Plain click areas, not buttons: a selected button would make UIParserEvent take the next press as a click.
        static void AddButton(Transform parent, string name, float x, Action action)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(ClickArea));
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            // Positions are relative to the panel's centre: x from -900 to -600 with y at -500
            // lines the areas up toward the lower left.
            rt.anchoredPosition = new Vector2(x, -500);
            rt.sizeDelta = new Vector2(80, 40);
            // Each area gets its action here, and OnPointerClick calls it directly.
            go.GetComponent<ClickArea>().Clicked = action;
        }

        class ClickArea : MonoBehaviour, IPointerClickHandler
        {
            public Action Clicked;

            public void OnPointerClick(PointerEventData eventData)
            {
                Clicked();
            }
        }
    }
}
