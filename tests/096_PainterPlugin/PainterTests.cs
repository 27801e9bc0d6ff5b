/*
 * Drives the painter and eraser dialogs with simulated mouse positions, button state and clicks,
 * stepping frames after each. It then checks pixels on the shared surface texture of
 * VLSurfacePaintMgr and in the SurfacePaint.png saved to a per-test folder. Open brings a dialog
 * up through FrameworkUIManager and gives it that folder. Closing or exiting saves the surface,
 * and opening again on the folder loads the saved strokes back. Dispose releases the mouse and
 * steps frames before closing all windows and clearing the paint manager.
 */
using System.IO;
using NDPluginsKit.UISystem;
using PainterPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VL.VREditor.Paint;
using Xunit;

namespace Tests.PainterPlugin
{
    [Collection("FrameworkUI")]
    public class PainterTests : System.IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "paint" + System.Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Color32 holds bytes, so pixel comparisons are exact: red is 255, 0, 0, 255.
        /// </summary>
        private static readonly Color32 Red = Color.red;
        private static readonly Color32 Blue = Color.blue;

        public void Dispose()
        {
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrames(2);
            FrameworkUIManager.GetInstance().CloseAllWnd();
            VLSurfacePaintMgr.Instance.Clear();
            PlayerLoopRunner.RunFrame();
            // The folder exists only once something has written to it.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        // As 010's PaintMgr: open, then Init on the page's folder.
        private static T Open<T>(string dir) where T : FrameworkBaseDlg
        {
            EventSystem.EnsureCurrent();
            // OpenWnd is called with false and its result cast to T. Init then goes to whichever
            // of the two dialogs it is, and any other T fails the DlgEarserWindow cast.
            var dlg = (T)FrameworkUIManager.GetInstance().OpenWnd<T>(false);
            if (dlg is DlgPainterWindow) ((DlgPainterWindow)(object)dlg).Init(dir); else ((DlgEarserWindow)(object)dlg).Init(dir);
            return dlg;
        }

        // A mouse drag with the left button held, one frame a point.
        private static void Drag(params Vector2[] points)
        {
            // Each point gets its own frame with the button held. After the last point one more
            // frame runs while still pressed, then the button is released and two frames let the
            // release be seen.
            foreach (var p in points)
            {
                Input.SimulateMousePosition(p);
                Input.SimulateKey(KeyCode.Mouse0, true);
                PlayerLoopRunner.RunFrame();
            }
            PlayerLoopRunner.RunFrame();
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrames(2);
        }

        // A click presses the mouse for a frame and releases it the next.
        private static void Click(GameObject go)
        {
            // Two frames after the simulated click let it take effect before state is read.
            EventSystem.SimulateClick(go);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Reads the live surface texture, not the saved file.
        /// </summary>
        private static Color32 At(int x, int y) { return VLSurfacePaintMgr.Instance.GetSurfaceTexture().GetPixel(x, y); }

        private static Texture2D Saved(string dir)
        {
            // LoadImage replaces the 2×2 size with the PNG's own size when it succeeds.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(Path.Combine(dir, "SurfacePaint.png")));
            return tex;
        }

        [Fact]
        public void StrokeSetsPixelsAlongThePathAndClosingSavesAndClears()
        {
            var pw = Open<DlgPainterWindow>(dir);
            bool closed = false;
            pw.ClosePaintAction = () => closed = true;
            Drag(new Vector2(100, 100), new Vector2(300, 100), new Vector2(300, 200));

            // Every tenth pixel along both segments is red, while a pixel 4 off the line stays
            // transparent, so the default brush is narrower than that.
            for (int x = 100; x <= 300; x += 10) Assert.Equal(Red, At(x, 100));
            for (int y = 100; y <= 200; y += 10) Assert.Equal(Red, At(300, y));
            Assert.Equal(0, At(200, 104).a);
            Assert.Equal(0, At(200, 150).a);

            // Closing runs ClosePaintAction, removes the drawing board, hides the dialog and
            // saves. The saved PNG holds the stroke and nothing elsewhere.
            Click(pw.transform.Find("PainterWindow/ClosePainterButton").gameObject);
            Assert.True(closed);
            Assert.Null(VLSurfacePaintMgr.Instance.GetDrawingBoardGameObject());
            Assert.False(pw.gameObject.activeSelf);
            var saved = Saved(dir);
            Assert.Equal((Color32)Color.red, (Color32)saved.GetPixel(200, 100));
            Assert.Equal(0, ((Color32)saved.GetPixel(200, 150)).a);

            // Opened again on the same folder, the saved strokes are back on the surface.
            Open<DlgPainterWindow>(dir);
            Assert.Equal(Red, At(200, 100));
        }

        [Fact]
        public void ColourAndWidthTogglesChangeTheToolAndTheToolWindowDoesNotPaint()
        {
            var pw = Open<DlgPainterWindow>(dir);
            // The chosen colour toggle scales to 1.1 while the others stay at 1.
            Click(pw.transform.Find("PainterWindow/ColorGroup/Blue").gameObject);
            Click(pw.transform.Find("PainterWindow/SizeGroup/Big").gameObject);
            Assert.Equal(new Vector3(1.1f, 1.1f, 1f), pw.transform.Find("PainterWindow/ColorGroup/Blue").localScale);
            Assert.Equal(Vector3.one, pw.transform.Find("PainterWindow/ColorGroup/Red").localScale);
            // With the big blue brush, a pixel 3 off the line is blue and one 5 off is clear.
            Drag(new Vector2(100, 500), new Vector2(200, 500));
            Assert.Equal(Blue, At(150, 500));
            Assert.Equal(Blue, At(150, 503));
            Assert.Equal(0, At(150, 505).a);

            // Over the tool window (a child of the dialog) the brush is off.
            Vector2 window = EventSystem.ScreenPointOf(pw.transform.Find("PainterWindow").gameObject) + new Vector2(0, 60);
            // A point 60 units above the tool window's screen point still lies over it, so
            // dragging there leaves the surface clear.
            Drag(window, window + new Vector2(10, 0));
            Assert.Equal(0, At((int)window.x + 5, (int)window.y).a);
        }

        [Fact]
        public void CollapsingKeepsPaintingWithoutSavingAndTheIconRestoresOrCloses()
        {
            var pw = Open<DlgPainterWindow>(dir);
            // Collapsing hides the window, shows the small icon and keeps painting on, and nothing
            // is saved yet.
            Click(pw.transform.Find("PainterWindow/ToSmallButton").gameObject);
            Assert.False(pw.transform.Find("PainterWindow").gameObject.activeSelf);
            Assert.True(pw.transform.Find("SmallIcon").gameObject.activeSelf);
            Assert.True(pw.onPaint);
            Assert.False(File.Exists(Path.Combine(dir, "SurfacePaint.png")));

            Click(pw.transform.Find("SmallIcon/ToWindowButton").gameObject);
            Assert.True(pw.GetPainterWindowStatus());
            Click(pw.transform.Find("PainterWindow/ToSmallButton").gameObject);
            // Closing from the icon turns painting off and saves the surface.
            Click(pw.transform.Find("SmallIcon/SmallIconClose").gameObject);
            Assert.False(pw.onPaint);
            Assert.True(File.Exists(Path.Combine(dir, "SurfacePaint.png")));
        }

        [Fact]
        public void EraserRestoresThePixelsItPassesAndClearAllRemovesEverything()
        {
            var pw = Open<DlgPainterWindow>(dir);
            Drag(new Vector2(100, 300), new Vector2(400, 300));
            Drag(new Vector2(100, 600), new Vector2(400, 600));
            // Two red lines, saved by closing the painter, are loaded again when the eraser opens.
            Click(pw.transform.Find("PainterWindow/ClosePainterButton").gameObject);

            var er = Open<DlgEarserWindow>(dir);
            Assert.Equal(Red, At(250, 300));
            Click(er.transform.Find("EarsePanel/SizeGroup/Big").gameObject);
            // The big eraser clears the pixels it passes, 150 to 250 on y 300, and leaves the rest
            // of that line and the other line alone.
            Drag(new Vector2(150, 300), new Vector2(250, 300));
            for (int x = 150; x <= 250; x += 10) Assert.Equal(0, At(x, 300).a);
            Assert.Equal(Red, At(350, 300));
            Assert.Equal(Red, At(250, 600));

            bool closed = false;
            er.ClosePaintAction = () => closed = true;
            // Closing the eraser saves the erased surface.
            Click(er.transform.Find("EarsePanel/Close").gameObject);
            Assert.True(closed);
            Assert.Equal(0, ((Color32)Saved(dir).GetPixel(200, 300)).a);
            Assert.Equal(Red, (Color32)Saved(dir).GetPixel(350, 300));

            er = Open<DlgEarserWindow>(dir);
            // ClearAll followed by ExitEarser saves an empty surface.
            Click(er.transform.Find("EarsePanel/ClearAll").gameObject);
            er.ExitEarser();
            Assert.Equal(0, ((Color32)Saved(dir).GetPixel(350, 300)).a);
            Assert.Equal(0, ((Color32)Saved(dir).GetPixel(250, 600)).a);
        }

        [Fact]
        public void TheIconIsDraggedByThePointer()
        {
            var pw = Open<DlgPainterWindow>(dir);
            Click(pw.transform.Find("PainterWindow/ToSmallButton").gameObject);
            var icon = pw.transform.Find("SmallIcon");
            Vector3 start = icon.localPosition;
            // The icon follows the pointer one to one: a drag of −100, −50 in five steps moves its
            // local position by exactly that amount.
            EventSystem.SimulateDrag(icon.gameObject, new Vector2(-100, -50), 5);
            Assert.Equal(start + new Vector3(-100, -50, 0), icon.localPosition);
        }
    }
}
