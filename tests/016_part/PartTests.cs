using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Part016
{
    /// <summary>
    /// Tests sharing this collection run one at a time, since they all advance the same frame loop
    /// and touch shared input state.
    /// </summary>
    [Collection("EngineFrames")]
    public class PartTests
    {
        private static string TempDir()
        {
            // Backslashes are turned into forward slashes so the paths built below with "/" stay
            // uniform.
            string dir = Path.Combine(Path.GetTempPath(), "part016_" + System.Guid.NewGuid().ToString("N")).Replace('\\', '/');
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void FileChoresCopyWriteReadHashAndDelete()
        {
            string dir = TempDir();
            // Only the parent folders of the given file path are created; the assertion checks the
            // sub folder, not the file.
            FileUtils.CheckTargetPath(dir + "/src/sub/file.txt");
            Assert.True(Directory.Exists(dir + "/src/sub"));
            Assert.True(FileUtils.WriteStringToFile(dir + "/src/a.txt", "abc"));
            File.WriteAllText(dir + "/src/a.txt.meta", "m");
            File.WriteAllText(dir + "/src/sub/b.txt", "b");
            FileUtils.CopyPathFile(dir + "/src", dir + "/flat");
            Directory.CreateDirectory(dir + "/tree");
            FileUtils.CopyDirFiles(dir + "/src", dir + "/tree");
            Assert.False(File.Exists(dir + "/flat/b.txt"));          // not recursive
            Assert.True(File.Exists(dir + "/tree/sub/b.txt"));
            Directory.CreateDirectory(dir + "/tree2");
            FileUtils.CopyDirFiles(dir + "/src/", dir + "/tree2");   // source with a trailing slash
            Assert.True(File.Exists(dir + "/tree2/sub/b.txt"));
            Assert.False(File.Exists(dir + "/tree/a.txt.meta"));     // .meta filtered
            // Reading back yields the line followed by a line break. Carriage returns are removed
            // so the check does not depend on which break the reader adds.
            Assert.Equal("abc\n", FileUtils.ReadFileToString(dir + "/flat/a.txt", Encoding.UTF8).Replace("\r", ""));
            File.WriteAllText(dir + "/x.bin", "hello");
            // The hash comes back as 32 lowercase hex characters of the file's five bytes.
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", FileUtils.GetFileMD5(dir + "/x.bin"));
            Assert.Equal(Encoding.ASCII.GetBytes("hello"), (byte[])FileUtils.ReadFileToObject(dir + "/x.bin"));
            FileUtils.DeleteFolder(dir);
            Assert.False(Directory.Exists(dir));
        }

        [Fact]
        public void WWWReadsAndStreamingAssetsPaths()
        {
            string dir = TempDir();
            File.WriteAllText(dir + "/t.txt", "through www");
            Assert.Equal("through www", FileUtils.ReadWWWFileToString("file://" + dir + "/t.txt"));
            // Unlike the string reader above, this one is given a plain path without a scheme; the
            // 11 bytes are the 11 characters written.
            Assert.Equal(11, ((byte[])FileUtils.ReadWWWFileToObject(dir + "/t.txt")).Length);
            Assert.Null(FileUtils.ReadWWWFileToString("file://" + dir + "/missing.txt"));
            // A path containing StreamingAssets keeps only what follows that folder, and a path
            // without it is taken as relative. Both come back as a file URL under
            // Application.streamingAssetsPath.
            Assert.Equal("file://" + Application.streamingAssetsPath + "/x/y.txt", FileUtils.ChangeResPath("D:/build/StreamingAssets/x/y.txt"));
            Assert.Equal("file://" + Application.streamingAssetsPath + "/x/y.txt", FileUtils.ChangeResPath("x/y.txt"));
            FileUtils.DeleteFolder(dir);
        }

        [Fact]
        public void GoFuncInstantiatesPrefabsFromResources()
        {
            string prefab = Path.Combine(Application.dataPath, "Resources/Test016/Item.prefab");
            Directory.CreateDirectory(Path.GetDirectoryName(prefab));
            // The prefab is written into Resources under the data path, so it can be loaded by its
            // Resources-relative path without the extension.
            File.WriteAllText(prefab, "GameObject: Item\n  Component: UnityEngine.RectTransform\n  Component: UnityEngine.UI.Image\n  Component: ImageHelper\n    m_minAlphaHitTest: 0.5\n");
            var parent = new GameObject("Parent016");
            Image image = GoFunc.LoadGameObject<Image>("Test016/Item", parent.transform);
            Assert.Same(parent.transform, image.transform.parent);
            Assert.Equal(0.5f, image.alphaHitTestMinimumThreshold);    // ImageHelper.OnEnable
            image.GetComponent<ImageHelper>().enabled = false;
            Assert.Equal(0f, image.alphaHitTestMinimumThreshold);
            // Asking for a component the prefab lacks returns null. The instance made for that
            // call only disappears once a frame has run.
            Assert.Null(GoFunc.LoadGameObject<Button>("Test016/Item", parent.transform));
            Assert.Null(GoFunc.Instantiate("Test016/Missing", parent.transform));
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal(1, parent.transform.childCount);              // the one without a Button was destroyed
            Object.DestroyImmediate(parent);
        }

        [Fact]
        public void PinchReportsBeginRelativeZoomAndEnd()
        {
            var log = new StringBuilder();
            var touch = MultiTouchParse.Instance;
            touch.cbBeginZoom = () => log.Append("begin ");
            touch.cbZoomInOut = d => log.Append(d + " ");
            touch.cbEndZoom = () => log.Append("end");
            touch.SetEnable(true);
            // Three frames hold two touches 100, 150 and then 120 apart. The first frame only
            // begins the zoom, and each later frame reports the change in gap since the one
            // before, +50 and then −30.
            foreach (float gap in new[] { 100f, 150f, 120f })
            {
                Input.SimulateTouches(new Touch { position = Vector2.zero }, new Touch { position = new Vector2(gap, 0) });
                PlayerLoopRunner.RunFrames(1);
            }
            // Releasing every touch ends the pinch, which is reported as end once the following
            // frames have run.
            Input.SimulateTouches();
            PlayerLoopRunner.RunFrames(2);
            touch.SetEnable(false);
            Assert.Equal("begin 50 -30 end", log.ToString());
        }

        [Fact]
        public void TextDotShortensOverflowingTextToFit()
        {
            var go = new GameObject("Label", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(100, 20);
            var text = go.AddComponent<Text>();
            // The box is 100 × 20, so this sentence cannot fit. The helper cuts it and puts the
            // dots inside the closing colour tag, keeping the opening tag intact.
            text.text = "<color=#ff0000>The quick brown fox jumps over the lazy dog</color>";
            go.AddComponent<UITextDot>();
            PlayerLoopRunner.RunFrames(1);
            Assert.StartsWith("<color=#ff0000>The quick", text.text);
            Assert.EndsWith("...</color>", text.text);
            Assert.True(text.preferredHeight <= 20);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void ChangePivotKeepsTheRectInPlace()
        {
            var rt = new GameObject("Pivot", typeof(RectTransform)).GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(100, 50);
            rt.anchoredPosition = new Vector2(10, 10);
            // The default pivot is the centre, so moving it to the bottom-left corner shifts the
            // position by half the size, (−50, −25). That takes (10, 10) to (−40, −15), with the
            // rect staying where it was.
            UIFunc.ChangePivot(rt, Vector2.zero);
            Assert.Equal(new Vector2(-40, -15), rt.anchoredPosition);
            // Measured for the normalised point (1, 1), the position is (−40, −15) plus the size
            // (100, 50), which gives (60, 35). Setting that position back for the same point
            // restores (−40, −15).
            Assert.Equal(new Vector2(60, 35), UIFunc.GetRectTransformPos(rt, Vector2.one));
            UIFunc.SetRectTransformPos(rt, Vector2.one, new Vector2(60, 35));
            Assert.Equal(new Vector2(-40, -15), rt.anchoredPosition);
            rt.localScale = new Vector3(2, 2, 1);   // a scaled rect stays in place too
            UIFunc.ChangePivot(rt, Vector2.one);
            // With scale 2 the rect spans 200 × 100, so moving the pivot from (0, 0) to (1, 1)
            // adds that span and takes (−40, −15) to (160, 85).
            Assert.Equal(new Vector2(160, 85), rt.anchoredPosition);
            Object.DestroyImmediate(rt.gameObject);
        }
    }
}
