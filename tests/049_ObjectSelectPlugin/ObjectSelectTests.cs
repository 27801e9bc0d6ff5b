/*
 * Builds a small book scene for each test and checks how ObjectDataMgr collects a page's objects,
 * answers text queries and draws marks, and how ObjectSelectMgr turns simulated mouse frames into
 * drag and selection reports. The constructor creates an orthographic camera whose world units
 * match screen pixels, and a canvas with a viewport, page root and content. Tests add paragraphs
 * or controls under the content, then hand the roots to ObjectDataMgr. Drag and selection
 * callbacks are stored as strings built by Describe. Dispose unsubscribes what the drag test
 * added, releases the mouse and destroys the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EBookConvertPlugin.Scripts.BookFormat;
using ElementObjectManager;
using ObjectSelectPlugin.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.ObjectSelection
{
    // A book scene as the reader builds it: the tagged book camera and canvas, a 960x1080 viewport in the middle of the
    // 1920x1080 screen (x 480..1440), its page root and the page's content with the elements, text at 20 px
    // (11 px a Latin character, 23 px a line).
    public class ObjectSelectTests : IDisposable
    {
        private readonly GameObject mCamera;
        private readonly GameObject mCanvas;
        private readonly GameObject mPageRoot;
        private readonly GameObject mContent;
        /// <summary>
        /// One entry per drag report, each a list of Describe strings for the objects the drag
        /// covered at that step.
        /// </summary>
        private readonly List<List<string>> mDrags = new List<List<string>>();
        /// <summary>
        /// One entry per released selection, in the same form as mDrags.
        /// </summary>
        private readonly List<List<string>> mSelections = new List<List<string>>();

        public ObjectSelectTests()
        {
            // Clears any UI selection left in the shared event system by an earlier test.
            EventSystem.EnsureCurrent().SetSelectedGameObject(null);
            // No button held from a test before (057's key test ends with Mouse0 down), so a press here goes down in its frame.
            Input.ResetInputAxes();
            mCamera = new GameObject("BookCamera");
            mCamera.tag = "BookCamera";
            var camera = mCamera.AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of half the screen height, with the camera centred on the
            // screen, makes one world unit one screen pixel; on 1920x1080 the camera sits at (960,
            // 540).
            camera.orthographicSize = Screen.height / 2f;
            mCamera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100f);
            mCanvas = new GameObject("BookCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            mCanvas.tag = "BookCanvas";
            var viewport = Ui("Viewport", mCanvas.transform);
            ((RectTransform)viewport.transform).sizeDelta = new Vector2(960, 1080);
            // An Image gives the viewport a graphic that a GraphicRaycaster can hit.
            viewport.AddComponent<Image>();
            // Page root and content are stretched to fill the viewport, so the content's top left
            // is the viewport's, at screen x 480 and y 1080.
            mPageRoot = Stretched("PageRoot", viewport.transform);
            mContent = Stretched("Content", mPageRoot.transform);
        }

        public void Dispose()
        {
            // Releases the simulated button so no later test starts with Mouse0 held.
            Input.SimulateKey(KeyCode.Mouse0, false);
            // These subscriptions and the two callbacks below are added by the drag test on
            // singletons and static events, so they are removed here and do not outlive the test.
            UIParserEvent.MouseLDown -= ObjectSelectMgr.Instance.OnPointerDown;
            UIParserEvent.MouseLDrag -= ObjectSelectMgr.Instance.OnDrag;
            UIParserEvent.MouseLUp -= ObjectSelectMgr.Instance.OnPointerUp;
            ObjectSelectMgr.Instance.dragTextHandler -= OnDrag;
            ObjectSelectMgr.Instance.selectTextHandler -= OnSelect;
            // DestroyImmediate removes the scene at once rather than at the end of the frame.
            UnityEngine.Object.DestroyImmediate(mCanvas);
            UnityEngine.Object.DestroyImmediate(mCamera);
            // A frame runs after the release and removal so they are processed before the next
            // test.
            PlayerLoopRunner.RunFrame();
        }

        /// <summary>
        /// With worldPositionStays false, the new RectTransform keeps its local layout values
        /// instead of being moved to keep its world position.
        /// </summary>
        private static GameObject Ui(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Anchors at both corners with a zero sizeDelta make the rect fill its parent exactly.
        /// </summary>
        private static GameObject Stretched(string name, Transform parent)
        {
            var rt = (RectTransform)Ui(name, parent).transform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
            return rt.gameObject;
        }

        /// <summary>
        /// Anchor and pivot at the top left make anchoredPosition.y the negative distance below the
        /// parent's top; y -20 with height 23 covers screen y 1060 down to 1037 under a top at
        /// 1080.
        /// </summary>
        private static RectTransform TopLeft(GameObject go, float y, float height)
        {
            var rt = (RectTransform)go.transform;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0, 1);
            rt.anchoredPosition = new Vector2(0, y);
            rt.sizeDelta = new Vector2(960, height);
            return rt;
        }

        // An EPUB paragraph as 036 lays it out: the element (its anchor and its first character's place in the chapter)
        // with its text child at the element's top left.
        private GameObject Paragraph(string anchor, int beginIndex, float y, string text)
        {
            // The element is named after its anchor, which is the parent name Describe prints.
            var element = Ui(anchor, mContent.transform);
            TopLeft(element, y, 23);
            var e = element.AddComponent<Element_Text>();
            e.strAnchor = anchor;
            // Chapter-indexed calls map through this: with 100, chapter indexes 106..108 are
            // characters 6..8 of the text.
            e.textBeginIndex = beginIndex;
            var label = Ui("Text", element.transform);
            // The text child sits at the element's top left with the same single 23 px line
            // height.
            TopLeft(label, 0, 23);
            var t = label.AddComponent<Text>();
            t.fontSize = 20;
            t.text = text;
            return element;
        }

        private static Text TextOf(GameObject element)
        {
            // The Text component lives on the "Text" child, not on the element.
            return element.GetComponentInChildren<Text>();
        }

        private void SetUpEpubBook()
        {
            ObjectDataMgr.GetInstance().SetDataFormat(EBookFormat.EPUB);
            ObjectDataMgr.GetInstance().SetBookRoot(mCanvas);
            // After SetCurRoots the tests find the page's objects collected and the page marked
            // for selection.
            ObjectDataMgr.GetInstance().SetCurRoots(new List<GameObject> { mPageRoot });
        }

        private void OnDrag(List<ObjectData> list)
        {
            mDrags.Add(list.Select(Describe).ToList());
        }

        private void OnSelect(List<ObjectData> list)
        {
            mSelections.Add(list.Select(Describe).ToList());
        }

        private static string Describe(ObjectData d)
        {
            var mgr = ObjectDataMgr.GetInstance();
            // ObjectData indexes are relative to the text, but GetTextContent takes chapter
            // indexes, so the begin index is added back; p2 beginning at 23 with [0-5] reads
            // chapter 23..28, "Ice fl", both ends included.
            int offset = mgr.GetTextBeginIndex(d.mObj);
            return d.mObj.transform.parent.name + "[" + d.mBeginIndex + "-" + d.mEndIndex + "] "
                + mgr.GetTextContent(d.mObj, d.mBeginIndex + offset, d.mEndIndex + offset);
        }

        private static void Mouse(float x, float y, bool down)
        {
            Input.SimulateMousePosition(new Vector2(x, y));
            Input.SimulateKey(KeyCode.Mouse0, down);
            // Each call is exactly one frame, so the press, each move and the release are seen in
            // separate frames.
            PlayerLoopRunner.RunFrame();
        }

        // The vertices the text's TextMark drew, four a quad: "left,bottom-right,top" per quad, by colour.
        private static List<string> Marks(GameObject element)
        {
            // A frame runs first so the mesh reflects the latest mark calls.
            PlayerLoopRunner.RunFrame();
            var mark = element.GetComponentInChildren<TextMark>();
            Mesh mesh = mark.GetComponent<CanvasRenderer>().GetMesh();
            var quads = new List<string>();
            // A null mesh gives an empty list, and a trailing partial quad is ignored.
            for (int i = 0; mesh != null && i + 3 < mesh.vertices.Length; i += 4)
            {
                Vector3 a = mesh.vertices[i], b = mesh.vertices[i + 2];
                // A quad's colour is taken from its first vertex.
                Color32 c = mesh.colors32[i];
                quads.Add(c.r + "," + c.g + "," + c.b + " " + a.x + "," + a.y + "-" + b.x + "," + b.y);
            }
            return quads;
        }

        [Fact]
        public void SettingUpAnEpubPageCollectsItsElementsAndMarksThePageForSelection()
        {
            var first = Paragraph("p1", 0, -20, "Water has three states.");
            var second = Paragraph("p2", 40, -60, "Ice floats.");

            SetUpEpubBook();

            Assert.NotNull(mCanvas.GetComponent<UIParserEvent>());
            // The collected text objects are the Text children in hierarchy order, not the
            // Element_Text objects.
            Assert.Equal(new[] { TextOf(first).gameObject, TextOf(second).gameObject }, ObjectDataMgr.GetInstance().GetSpecifiedObject(ObjType.Text));
            // ObjectSelect goes on the viewport, the page root's parent, and on each text.
            Assert.NotNull(mPageRoot.transform.parent.GetComponent<ObjectSelect>());
            Assert.NotNull(TextOf(first).GetComponent<ObjectSelect>());
            // Exactly one page is registered in ObjectSelectMgr's static mCurrentPage.
            Assert.Single(ObjectSelectMgr.mCurrentPage);
        }

        [Fact]
        public void SettingUpAGuiPageTakesTheFirstChildOfEachContentAsThePageAndSkipsEmptyContents()
        {
            var image = Ui("image", mContent.transform);
            image.AddComponent<ImageControl.ImageControl>();
            var rich = Ui("rich", mContent.transform);
            rich.AddComponent<RichTextControl.RichTextControl>();
            GameObject viewport = mPageRoot.transform.parent.gameObject;
            // A root with no children, expected to be skipped.
            var empty = Ui("EmptyContent", mCanvas.transform);
            var mgr = ObjectDataMgr.GetInstance();

            mgr.SetDataFormat(EBookFormat.GUI);
            mgr.SetBookRoot(mCanvas);
            // Passing the viewport makes its first child, PageRoot, the page; image and rich sit
            // under PageRoot's content.
            mgr.SetCurRoots(new List<GameObject> { viewport, empty });

            Assert.Equal(new[] { image }, mgr.GetSpecifiedObject(ObjType.image));
            // RichTextControl is collected under ObjType.Text, while GetObjectType in the last
            // test reports it as ObjType.text.
            Assert.Equal(new[] { rich }, mgr.GetSpecifiedObject(ObjType.Text));
            Assert.Single(ObjectSelectMgr.mCurrentPage);
            Assert.NotNull(viewport.GetComponent<ObjectSelect>());
        }

        [Fact]
        public void ADragAcrossTwoParagraphsReportsEachStepAndTheReleasedSelection()
        {
            Paragraph("p1", 0, -20, "Water has three states.");
            // p2 begins at 23, right after p1's 23 characters, so the chapter indexes continue
            // without a gap.
            Paragraph("p2", 23, -60, "Ice floats.");
            SetUpEpubBook();
            // These hook ObjectSelectMgr to the canvas's mouse events; Dispose removes them.
            UIParserEvent.MouseLDown += ObjectSelectMgr.Instance.OnPointerDown;
            UIParserEvent.MouseLDrag += ObjectSelectMgr.Instance.OnDrag;
            UIParserEvent.MouseLUp += ObjectSelectMgr.Instance.OnPointerUp;
            ObjectSelectMgr.Instance.dragTextHandler += OnDrag;
            ObjectSelectMgr.Instance.selectTextHandler += OnSelect;

            // Pressed on "has" (characters 6..8 of p1 at x 480 + 11 a character, y 1037..1060), dragged along the line,
            // then down into p2 (y 997..1020) and released over its "floats".
            Mouse(480 + 6 * 11 + 5, 1050, true);
            // 480 + 8*11 + 5 = 573 is the middle of character 8, the "s" of "has".
            Mouse(480 + 8 * 11 + 5, 1050, true);
            // x 540 is the middle of p2's character 5, and y 1010 lies in p2's line.
            Mouse(480 + 5 * 11 + 5, 1010, true);
            // Releasing at the same point means the last frame only lifts the button.
            Mouse(480 + 5 * 11 + 5, 1010, false);

            // The press frame reports no drag. The first move reports p1 6..8, the move into p2
            // reports p1 from 6 to its last character 22 plus p2 0..5, and the release adds no
            // drag report.
            Assert.Equal(new[] { new[] { "p1[6-8] has" }.ToList(), new[] { "p1[6-22] has three states.", "p2[0-5] Ice fl" }.ToList() }, mDrags);
            // The release reports one selection equal to the last drag step.
            Assert.Equal(new[] { new[] { "p1[6-22] has three states.", "p2[0-5] Ice fl" }.ToList() }, mSelections);
        }

        [Fact]
        public void MarksTakeChapterIndexesClampedToTheTextAndCancelRemovesThem()
        {
            // p1's first character is the chapter's character 100: 98..102 marks its characters 0..2.
            var p1 = Paragraph("p1", 100, -20, "Water has three states.");
            SetUpEpubBook();
            var mgr = ObjectDataMgr.GetInstance();
            GameObject text = mgr.GetGameObject(p1);

            // Chapter 98..102 is clamped to p1's 100..102, characters 0..2: one quad from x 0 to
            // 3*11 = 33 over the line, y -23..0.
            mgr.SetTextBackgroundColor(text, new Color32(255, 230, 91, 128), 98, 102);
            // Chapter 104..106 is characters 4..6, so the underline starts at x 4*11 = 44 as a
            // thin quad at the line's bottom.
            mgr.SetUnderLine(text, 104, 106, false, new Color32(255, 0, 0, 255));
            Assert.Equal(new[] { "255,230,91 0,-23-33,0", "255,0,0 44,-23-71.6,-21.62" }, Marks(p1));

            // A range wholly outside the text marks nothing.
            mgr.SetTextBackgroundColor(text, new Color32(0, 0, 255, 128), 200, 210);
            // CancelUnderLine removes only the underline; the background stays.
            mgr.CancelUnderLine(text);
            Assert.Equal(new[] { "255,230,91 0,-23-33,0" }, Marks(p1));

            mgr.CancelTextBackgroundColor(text);
            Assert.Empty(Marks(p1));
        }

        [Fact]
        public void QueriesGiveTheCaretAtAScreenPointAndTextByChapterIndexes()
        {
            var p1 = Paragraph("p1", 100, -20, "Water has three states.");
            SetUpEpubBook();
            var mgr = ObjectDataMgr.GetInstance();
            Camera camera = mCamera.GetComponent<Camera>();
            GameObject text = mgr.GetGameObject(p1);

            // x 480 + 7*11 + 5 = 562 falls inside character 7, which is returned relative to the
            // paragraph, not as chapter index 107.
            Assert.Equal(7, mgr.GetIndexByScreenPoint(camera, p1, new Vector2(480 + 7 * 11 + 5, 1050)));
            // The range 6..8 is relative too and contains character 7; character 10, at x 595, is
            // outside it.
            Assert.True(mgr.IsScreenPosInsideText(camera, p1, new Vector2(480 + 7 * 11 + 5, 1050), 6, 8));
            Assert.False(mgr.IsScreenPosInsideText(camera, p1, new Vector2(480 + 10 * 11 + 5, 1050), 6, 8));
            // 106..108 minus the begin index 100 gives characters 6..8, "has".
            Assert.Equal("has", mgr.GetTextContent(text, 106, 108));
            Assert.Equal("Water has three states.", mgr.GetTextContent(text));
            // Character 3 is at x 3*11 = 33 and y -23, one line below the text's top.
            Assert.Equal(new Vector2(33, -23), mgr.GetCharacterPos(text, 3));
            // Each Latin character measures 11 by 23 at font size 20.
            Assert.Equal(new Vector2(11, 23), mgr.GetCharacterSize(text, 3));
        }

        [Fact]
        public void HotSpotsAreRoutedByTheirEpubElementOrGuiControlType()
        {
            var mgr = ObjectDataMgr.GetInstance();
            var text = Paragraph("p1", 0, -20, "Water");
            var audio = Ui("audio", mContent.transform);
            audio.AddComponent<Element_Audio>();
            var model = Ui("model", mContent.transform);
            model.AddComponent<Element_3DModel>();
            var plain = Ui("plain", mContent.transform);
            mgr.SetDataFormat(EBookFormat.EPUB);
            // Under EPUB the type comes from the Element_ component, and an object with none of
            // them is ObjType.none.
            Assert.Equal(new[] { ObjType.text, ObjType.audio, ObjType.model, ObjType.none },
                new[] { text, audio, model, plain }.Select(mgr.GetObjectType).ToArray());

            // A GUI page: each control's type routes its object and the objects under it.
            var image = Ui("image", mContent.transform);
            image.AddComponent<ImageControl.ImageControl>();
            var rich = Ui("rich", mContent.transform);
            rich.AddComponent<RichTextControl.RichTextControl>();
            var button = Ui("button", mContent.transform);
            button.AddComponent<ButtonControl.ButtonControl>();
            var label = Ui("label", button.transform);
            var buttonText = label.AddComponent<Text>();
            // The format switches to GUI over the same content.
            mgr.SetDataFormat(EBookFormat.GUI);
            // label, a child of the button with no control of its own, is typed as button; plain
            // stays none.
            Assert.Equal(new[] { ObjType.image, ObjType.text, ObjType.button, ObjType.button, ObjType.none },
                new[] { image, rich, button, label, plain }.Select(mgr.GetObjectType).ToArray());
            // The button's label Text has raycastTarget off after the GUI lookup.
            Assert.False(buttonText.raycastTarget);
        }
    }
}
