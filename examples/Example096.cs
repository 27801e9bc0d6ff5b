using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NDPluginsKit.UISystem;
using PainterPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VL.VREditor.Paint;

namespace Examples
{
    // 096's drawing and eraser dialogs, doing the reader's part (010's PaintMgr opens them, 031 sets the paint camera):
    //   mono out/UnityPlayer.exe --start Examples.Example096 DIR STROKE...
    // opens the drawing dialog on DIR (its SurfacePaint.png loaded if there). STROKE: x,y;x,y;... screen points that a
    // mouse drag follows with the left button held, one frame a point. Buttons: Example096/Stroke draws the next STROKE
    // (with the dialog's tool: click a colour or width toggle first), Example096/Eraser opens the eraser dialog on DIR
    // (its strokes then erase), Example096/Painter the drawing dialog again. Closing a dialog saves DIR/SurfacePaint.png:
    // the example prints the saved image's painted pixels by colour.
    public class Example096 : MonoBehaviour
    {
        string dir;
        readonly List<Vector2[]> strokes = new List<Vector2[]>();
        int next;

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            int at = Array.IndexOf(args, GetType().FullName);
            dir = Path.GetFullPath(args.Length > at + 1 ? args[at + 1] : "PaintDir");
            for (int i = at + 2; i < args.Length; i++)
                strokes.Add(ParseStroke(args[i]));

            EventSystem.EnsureCurrent();
            VLSurfacePaintMgr.Instance.SetCamera(new GameObject("PaintCamera").AddComponent<Camera>());
            var canvas = new GameObject("Example096", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            canvas.GetComponent<Canvas>().sortingOrder = 10;
            AddButton(canvas.transform, "Stroke", -900, -500, () => StartCoroutine(Stroke()));
            AddButton(canvas.transform, "Eraser", -800, -500, OpenEraser);
            AddButton(canvas.transform, "Painter", -700, -500, OpenPainter);
            OpenPainter();
        }

        void OpenPainter()
        {
            var pw = FrameworkUIManager.GetInstance().OpenWnd<DlgPainterWindow>(false) as DlgPainterWindow;
            pw.ClosePaintAction = Report;
            pw.Init(dir);
            Console.WriteLine("painter open on " + dir);
        }

        void OpenEraser()
        {
            var er = FrameworkUIManager.GetInstance().OpenWnd<DlgEarserWindow>(false) as DlgEarserWindow;
            er.ClosePaintAction = Report;
            er.Init(dir);
            Console.WriteLine("eraser open on " + dir);
        }

        /// <summary>A stroke given as "x,y;x,y;...", screen points.</summary>
        internal static Vector2[] ParseStroke(string arg)
        {
            return arg.Split(';').Select(p => p.Split(',')).Select(p => new Vector2(float.Parse(p[0]), float.Parse(p[1]))).ToArray();
        }

        /// <summary>Holds Mouse0 down along the points, one a frame, after the button click that started it
        /// (which presses and releases the mouse first).</summary>
        internal static IEnumerator Press(Vector2[] points)
        {
            yield return null;
            yield return null;
            foreach (Vector2 p in points)
            {
                Input.SimulateMousePosition(p);
                Input.SimulateKey(KeyCode.Mouse0, true);
                yield return null;
            }
        }

        IEnumerator Stroke()
        {
            if (next >= strokes.Count) { Console.WriteLine("no more strokes"); yield break; }
            Vector2[] points = strokes[next++];
            yield return Press(points);
            yield return null;
            Input.SimulateKey(KeyCode.Mouse0, false);
            yield return null;
            Texture2D surface = VLSurfacePaintMgr.Instance.GetSurfaceTexture();
            Console.WriteLine("stroke " + next + ": " + (surface == null ? "no surface" : Summary(surface)));
        }

        void Report()
        {
            string file = dir + "/" + VLSurfacePaintMgr.PaintFileName;
            var tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(file));
            Console.WriteLine("saved " + file + " " + tex.width + "x" + tex.height + ": " + Summary(tex));
        }

        static string Summary(Texture2D tex)
        {
            var counts = tex.GetPixels32().Where(c => c.a != 0).GroupBy(c => c.r + "," + c.g + "," + c.b + "," + c.a)
                .Select(g => g.Count() + " px of " + g.Key).ToArray();
            return counts.Length == 0 ? "no painted pixels" : string.Join(", ", counts);
        }

        static void AddButton(Transform parent, string name, float x, float y, UnityEngine.Events.UnityAction action)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(80, 40);
            go.GetComponent<Button>().onClick.AddListener(action);
        }
    }
}
