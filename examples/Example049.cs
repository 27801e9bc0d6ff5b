/*
 * Demonstrates text selection on one EPUB page by loading the book, laying its first page onto a
 * hand-built book canvas, and wiring the selection manager to the left-button mouse events. Start
 * reads everything from the command line: a book path, a chapter index and any number of strokes.
 * The Drag button replays the next stroke, and the pointer-up handler copies the selected range
 * into the selection field. Underline and Cancel then act on that stored range. Every action
 * finishes by printing, two frames later, the quads that the TextMark components have drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookConvertPlugin.Scripts.ChapterElement;
using EpubFactory;
using ObjectSelectPlugin.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // 049's text selection on an EPUB page, doing the reader's part (031's ThirdPluginsMgr and 010's annotations):
    //   mono out/UnityPlayer.exe --start Examples.Example049 BOOK.epub CHAPTER STROKE...
    // loads the book through 036 and 029's EPUBFormat, shows the chapter's first page on the book canvas and sets 049 up
    // (SetDataFormat, SetBookFormat, SetBookRoot, SetCurRoots, SetCurData); prints each page object's type, anchor, text
    // and screen rect. STROKE: x,y;x,y;... screen points a left-button drag follows, one frame a point. Buttons:
    // Example049/Drag drags along the next STROKE (every drag step highlights the range, as 010 does; the release prints
    // the selected text, as 031 gets it), Example049/Underline underlines the last selection, Example049/Cancel cancels
    // its highlight and underline. After each, the marks drawn over the texts (TextMark quads) are printed.
    public class Example049 : MonoBehaviour
    {
        /// <summary>
        /// One array of screen points per command-line argument after the chapter index; Drag takes
        /// them in order.
        /// </summary>
        readonly List<Vector2[]> strokes = new List<Vector2[]>();
        /// <summary>
        /// Holds the last released selection; it stays empty until the first release, so Underline
        /// and Cancel do nothing before a drag.
        /// </summary>
        readonly List<ObjectData> selection = new List<ObjectData>();
        /// <summary>
        /// Index of the next stroke; it only grows, so once every stroke has been used Drag prints
        /// "no more strokes".
        /// </summary>
        int next;
        Camera bookCamera;
        GameObject page;

        /// <summary>
        /// The alpha of 128 out of 255 makes the highlight about half opaque, while the underline
        /// colour is fully opaque.
        /// </summary>
        static readonly Color32 HighlightColor = new Color32(255, 230, 91, 128);
        static readonly Color32 UnderlineColor = new Color32(255, 0, 0, 255);

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            // If the type name is missing from the arguments, at is -1, so the path lookup below
            // starts at args[0].
            int at = Array.IndexOf(args, GetType().FullName);
            string path = args.Length > at + 1 ? args[at + 1] : "book.epub";
            int chapterIndex = args.Length > at + 2 ? int.Parse(args[at + 2]) : 0;
            for (int i = at + 3; i < args.Length; i++)
                strokes.Add(Example096.ParseStroke(args[i]));

            EventSystem.EnsureCurrent();
            GameObject bookRoot = BuildBookScene();

            GameObject book = null;
            new EpubFactory.EpubFactory().Load(System.IO.Path.GetFullPath(path), (ok, go) => book = go, null);
            // book is read right after Load returns, so only a callback that has already run
            // counts; otherwise Start prints "not loaded" and returns before any set-up or buttons
            // exist.
            EPubBookObj bookObj = book == null ? null : book.GetComponent<EPubBookObj>();
            if (bookObj == null) { Console.WriteLine("not loaded: " + path); return; }
            var format = new EPUBFormat(bookObj);
            IChapter chapter = format.GetChapterByIndex(chapterIndex);
            page = format.GetPageData<GameObject>(0, chapterIndex);
            // PageRoot has the viewport's 960x1080 size; the page is parented with
            // worldPositionStays false so it keeps its own local layout inside it.
            var pageRoot = UiObject("PageRoot", GameObject.Find("BookCanvas/Viewport").transform, Vector2.zero, new Vector2(960, 1080));
            page.transform.SetParent(pageRoot.transform, false);
            // Maps each anchor of page 0 to its chapter element and drops anchors with no element;
            // this list is what SetCurData receives.
            var elements = chapter.GetElementByPage(0).Select(chapter.GetElementByAnchor).Where(e => e != null).ToList();

            // The reader's set-up (ThirdPluginsMgr.InitBookPlugins and SetPageTarget; EAnnoMain.SetCurBookGuid).
            ObjectDataMgr.GetInstance().SetDataFormat(EBookFormat.EPUB);
            ObjectDataMgr.GetInstance().SetBookFormat(format);
            ObjectDataMgr.GetInstance().SetBookRoot(bookRoot);
            // The selection manager's pointer handlers listen to UIParserEvent's left-button
            // events, so the simulated drag reaches it, and its drag and select callbacks land in
            // OnDragText and OnSelectText.
            UIParserEvent.MouseLDown += ObjectSelectMgr.Instance.OnPointerDown;
            UIParserEvent.MouseLDrag += ObjectSelectMgr.Instance.OnDrag;
            UIParserEvent.MouseLUp += ObjectSelectMgr.Instance.OnPointerUp;
            ObjectSelectMgr.Instance.dragTextHandler += OnDragText;
            ObjectSelectMgr.Instance.selectTextHandler += OnSelectText;
            ObjectDataMgr.GetInstance().SetCurRoots(new List<GameObject> { pageRoot });
            ObjectDataMgr.GetInstance().SetCurData(elements);

            Console.WriteLine("page 0 of chapter " + chapterIndex + ", anchors " + string.Join(" ", ObjectDataMgr.GetInstance().GetCurAnchors().ToArray()));
            // The begin index printed for each object is the same offset the handlers below add to
            // selection indices.
            foreach (Transform child in page.transform.Cast<Transform>().Reverse())
            {
                var mgr = ObjectDataMgr.GetInstance();
                GameObject content = mgr.GetGameObject(child.gameObject);
                Console.WriteLine("  " + mgr.GetObjectType(child.gameObject) + " " + mgr.GetAnchorByGameObject(child.gameObject)
                    + " from " + mgr.GetTextBeginIndex(content) + " " + ScreenRect(content) + " \"" + mgr.GetTextContent(content) + "\"");
            }

            // A sorting order of 10 draws this panel above canvases left at the default order of
            // 0.
            var panel = new GameObject("Example049", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            panel.GetComponent<Canvas>().sortingOrder = 10;
            // The three 80-wide areas sit 100 apart at x -900, -800 and -700, leaving gaps of 20.
            AddButton(panel.transform, "Drag", -900, -500, () => StartCoroutine(Drag()));
            AddButton(panel.transform, "Underline", -800, -500, Underline);
            AddButton(panel.transform, "Cancel", -700, -500, Cancel);
        }

        // The reader's book scene: its camera and canvas are found by tag; the page's viewport holds the page root.
        GameObject BuildBookScene()
        {
            var cameraGo = new GameObject("BookCamera");
            cameraGo.tag = "BookCamera";
            bookCamera = cameraGo.AddComponent<Camera>();
            bookCamera.orthographic = true;
            // With the size set to half the screen height and the camera centred on the screen, a
            // world point (x, y) lands on pixel (x, y); for a 1080-high screen the size is 540 and
            // the camera's y is 540, so world y 0 is the bottom edge.
            bookCamera.orthographicSize = Screen.height / 2f;
            cameraGo.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100f);

            var canvas = new GameObject("BookCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            canvas.tag = "BookCanvas";
            canvas.GetComponent<Canvas>().worldCamera = bookCamera;
            var viewport = UiObject("Viewport", canvas.transform, Vector2.zero, new Vector2(960, 1080));
            // The image is invisible (alpha 0) but by default still a raycast target, so presses
            // on empty page area hit the viewport.
            viewport.AddComponent<Image>().color = new Color(1, 1, 1, 0);
            return canvas;
        }

        static GameObject UiObject(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = position;
            rt.sizeDelta = size;
            return go;
        }

        // 010's EAnnoMain.OnDragUiText: the earlier highlight cleared, the dragged range of each object highlighted.
        void OnDragText(List<ObjectData> list)
        {
            var mgr = ObjectDataMgr.GetInstance();
            // Every text is cleared first, so when the drag shrinks, no highlight is left outside
            // the new range.
            foreach (GameObject text in mgr.GetSpecifiedObject(ObjType.Text))
                mgr.CancelTextBackgroundColor(text);
            foreach (ObjectData data in list)
            {
                // Selection indices are added to the object's begin index; with a begin index of
                // 12, a range of 3-7 is coloured over 15-19.
                int offset = mgr.GetTextBeginIndex(data.mObj);
                mgr.SetTextBackgroundColor(data.mObj, HighlightColor, data.mBeginIndex + offset, data.mEndIndex + offset);
            }
            Console.WriteLine("drag: " + string.Join(", ", list.Select(d => mgr.GetAnchorByGameObject(d.mObj) + "[" + d.mBeginIndex + "-" + d.mEndIndex + "]").ToArray()));
        }

        // 031's OnSelectUIText: the list is copied (049 clears it after the handlers); the selected text of each object.
        void OnSelectText(List<ObjectData> list)
        {
            // Clearing before adding means each release replaces the previous selection rather
            // than extending it.
            selection.Clear();
            selection.AddRange(list);
            var mgr = ObjectDataMgr.GetInstance();
            foreach (ObjectData data in list)
            {
                int offset = mgr.GetTextBeginIndex(data.mObj);
                Console.WriteLine("selected " + mgr.GetAnchorByGameObject(data.mObj) + " [" + data.mBeginIndex + "-" + data.mEndIndex + "]: \""
                    + mgr.GetTextContent(data.mObj, data.mBeginIndex + offset, data.mEndIndex + offset) + "\"");
            }
        }

        IEnumerator Drag()
        {
            if (next >= strokes.Count) { Console.WriteLine("no more strokes"); yield break; }
            Vector2[] points = strokes[next++];
            // After the stroke, releasing Mouse0 and waiting one frame lets the pointer-up run and
            // fill selection before it is searched below.
            yield return Example096.Press(points);
            Input.SimulateKey(KeyCode.Mouse0, false);
            yield return null;
            Vector2 end = points[points.Length - 1];
            // Takes the first selected object whose rect, seen through bookCamera, contains the
            // stroke's last point; if none does, no caret line is printed.
            GameObject under = selection.Select(d => d.mObj).FirstOrDefault(o => RectTransformUtility.RectangleContainsScreenPoint((RectTransform)o.transform, end, bookCamera));
            if (under != null)
                Console.WriteLine("caret at the release point: " + ObjectDataMgr.GetInstance().GetAnchorByGameObject(under) + " "
                    + ObjectDataMgr.GetInstance().GetIndexByScreenPoint(bookCamera, under, end));
            yield return PrintMarksLater();
        }

        void Underline()
        {
            var mgr = ObjectDataMgr.GetInstance();
            foreach (ObjectData data in selection)
            {
                int offset = mgr.GetTextBeginIndex(data.mObj);
                mgr.SetUnderLine(data.mObj, data.mBeginIndex + offset, data.mEndIndex + offset, false, UnderlineColor);
            }
            StartCoroutine(PrintMarksLater());
        }

        void Cancel()
        {
            // Cancel leaves selection as it is, so pressing Underline afterwards underlines the
            // same range again.
            foreach (ObjectData data in selection)
            {
                ObjectDataMgr.GetInstance().CancelTextBackgroundColor(data.mObj);
                ObjectDataMgr.GetInstance().CancelUnderLine(data.mObj);
            }
            StartCoroutine(PrintMarksLater());
        }

        // Marked graphics rebuild their meshes at the end of the frame.
        IEnumerator PrintMarksLater()
        {
            yield return null;
            yield return null;
            PrintMarks();
        }

        // What the TextMark beside each marked text draws: one quad per marked line, by colour.
        void PrintMarks()
        {
            var marks = page.GetComponentsInChildren<TextMark>();
            foreach (TextMark mark in marks)
            {
                Mesh mesh = mark.GetComponent<CanvasRenderer>().GetMesh();
                var quads = new List<string>();
                if (mesh != null)
                {
                    Vector3[] v = mesh.vertices;
                    Color32[] c = mesh.colors32;
                    // Vertices are read four per quad, and an incomplete trailing group is
                    // skipped: eight vertices give quads at i = 0 and i = 4. The first vertex's
                    // colour and corners i and i+2 are printed.
                    for (int i = 0; i + 3 < v.Length; i += 4)
                        quads.Add("rgba(" + c[i].r + "," + c[i].g + "," + c[i].b + "," + c[i].a + ") (" + v[i].x.ToString("0.#") + "," + v[i].y.ToString("0.#") + ")-("
                            + v[i + 2].x.ToString("0.#") + "," + v[i + 2].y.ToString("0.#") + ")");
                }
                // The mark's parent is the marked text object, and its anchor names the line.
                string anchor = ObjectDataMgr.GetInstance().GetAnchorByGameObject(mark.transform.parent.gameObject);
                Console.WriteLine("marks of " + anchor + ": " + (quads.Count == 0 ? "none" : string.Join(", ", quads.ToArray())));
            }
        }

        static string ScreenRect(GameObject go)
        {
            var corners = new Vector3[4];
            ((RectTransform)go.transform).GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so corners 0 and 2 give the rect's opposite corners.
            return "(" + corners[0].x.ToString("0") + "," + corners[0].y.ToString("0") + ")-(" + corners[2].x.ToString("0") + "," + corners[2].y.ToString("0") + ")";
        }

        // Plain click areas, not buttons: a selected button would make UIParserEvent take the next press as a click.
        static void AddButton(Transform parent, string name, float x, float y, Action action)
        {
            // The Image makes the area a raycast target, which lets ClickArea's
            // IPointerClickHandler receive the click.
            var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(ClickArea));
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(80, 40);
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
