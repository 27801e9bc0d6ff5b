/*
 * Checks the image control built through the dependency container. It is created from the
 * "ImageInfo" catalogue entry and passes its fill settings on to its UnityEngine.UI.Image. It
 * downloads a gif from a pack served by a LocalServerProcess and plays the frames, plays a frame
 * sequence only once the runtime mode turns to Play, and shows its default skin's sprite.
 * ShellRuntime is registered as IRuntime, so a test can set Mode and raise
 * RuntimeContextChangedEvent. Each test starts from a cleared scene, a freshly built container and
 * a reset asset database. The second class runs the designer shell and reads its screen to check
 * which inspector row typing reaches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Autofac;
using Common;
using Com.SydeVia.NDR.Client.DL.Domain;
using Common._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Image = UnityEngine.UI.Image;

namespace Tests.ImageControlTests
{
    /// <summary>The designer shell's run/edit switch, which image controls listen to.</summary>
    public class ShellRuntime : IRuntime
    {
        /// <summary>
        /// Setting Mode always raises the event, even when the value does not change.
        /// </summary>
        private RuntimeMode _mode;
        public event Action<RuntimeMode> RuntimeContextChangedEvent;

        public RuntimeMode Mode
        {
            get { return _mode; }
            set { _mode = value; RuntimeContextChangedEvent?.Invoke(value); }
        }
    }

    [Collection("Designer")]
    public class ImageControlTests
    {
        /// <summary>
        /// This instance is what the container hands out as IRuntime, so setting its Mode reaches
        /// every control that listens.
        /// </summary>
        private readonly ShellRuntime _runtime = new ShellRuntime();

        public ImageControlTests()
        {
            // The scene is cleared before the container is rebuilt, so no control from an earlier
            // test stays attached to an old runtime.
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::ImageControl.ImageControl);
            DependencyInjection.Build(b => b.RegisterInstance(_runtime).As<IRuntime>());
            // Assets cached from another test point into its removed server folder.
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
        }

        private static global::ImageControl.ImageControl Create()
        {
            // The control's type comes from the keyed catalogue entry. One frame is run so the
            // control finishes setting up before it is returned.
            var info = DependencyInjection.Container.ResolveKeyed<IControlInfo>("ImageInfo");
            var control = (global::ImageControl.ImageControl)Control.Create(info.Type);
            PlayerLoopRunner.RunFrame();
            return control;
        }

        [Fact]
        public void CatalogueEntryMakesAnImageControlWhoseLeftClicksRaiseOnClick()
        {
            var control = Create();
            var info = DependencyInjection.Container.ResolveKeyed<IControlInfo>("ImageInfo");
            Assert.Equal("图片", info.ControlName);
            Assert.NotNull(info.ThumbnailTexture);
            Assert.NotNull(control.GetComponent<ImageExtend>());
            int clicks = 0;
            control.OnClick.AddListener(() => clicks++);
            // The left click from SimulateClick counts. The right click sent straight to
            // ImageClickHandler does not, leaving one click.
            EventSystem.SimulateClick(control.gameObject);
            control.GetComponent<global::ImageControl.ImageClickHandler>().OnPointerClick(
                new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void FillSettingsReachTheImageAndAnOriginNeedsItsFillMethod()
        {
            var control = Create();
            var image = control.GetImage();
            // Both origins are set, but fillOrigin ends up as the horizontal one, because the fill
            // method is horizontal.
            control.FillType = FilledType.Filled;
            control.FillAmount = 0.25f;
            control.FillMethod = Image.FillMethod.Horizontal;
            control.OriginHorizontal = Image.OriginHorizontal.Right;
            control.OriginVertical = Image.OriginVertical.Bottom;
            Assert.Equal(new object[] { Image.Type.Filled, 0.25f, (int)Image.OriginHorizontal.Right },
                new object[] { image.type, image.fillAmount, image.fillOrigin });
        }

        // Three 4x2 frames, red, green and blue, each shown 0.1 s, looping.
        private static readonly byte[] WaveGif =
        {
            0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 0x04, 0x00, 0x02, 0x00, 0xF1, 0x00, 0x00, 0xFF, 0x00, 0x00, 0x00, 0xFF, 0x00, 0x00, 0x00, 0xFF, 0xFF, 0xFF,
            0xFF, 0x21, 0xFF, 0x0B, 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30, 0x03, 0x01, 0x00, 0x00, 0x00, 0x21, 0xF9, 0x04, 0x00,
            0x0A, 0x00, 0x00, 0x00, 0x2C, 0x00, 0x00, 0x00, 0x00, 0x04, 0x00, 0x02, 0x00, 0x00, 0x02, 0x05, 0x04, 0x08, 0x10, 0x20, 0x50, 0x00, 0x21, 0xF9,
            0x04, 0x00, 0x0A, 0x00, 0x00, 0x00, 0x2C, 0x00, 0x00, 0x00, 0x00, 0x04, 0x00, 0x02, 0x00, 0x00, 0x02, 0x05, 0x4C, 0x98, 0x30, 0x61, 0x52, 0x00,
            0x21, 0xF9, 0x04, 0x00, 0x0A, 0x00, 0x00, 0x00, 0x2C, 0x00, 0x00, 0x00, 0x00, 0x04, 0x00, 0x02, 0x00, 0x00, 0x02, 0x05, 0x94, 0x28, 0x51, 0xA2,
            0x54, 0x00, 0x3B
        };

        [Fact]
        public void AGifSourceLoadsItsFileFromThePackAndPlaysItsFrames()
        {
            using (var server = new LocalServerProcess())
            {
                // The pack folder is named after the pack identifier under the server's ndr
                // folder. Host points at that path, and the cache sits beside it.
                var pack = Path.Combine(server.Data, "ndr", "gif-pack");
                Directory.CreateDirectory(pack);
                File.WriteAllBytes(Path.Combine(pack, "wave.gif"), WaveGif);
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var control = Create();
                control.GifSource = new AssetGif { PackIdentifier = "gif-pack" };
                var clock = Stopwatch.StartNew();
                while (string.IsNullOrEmpty(control.GifPath) && clock.Elapsed.TotalSeconds < 30) PlayerLoopRunner.RunFrame();
                Assert.Equal("wave.gif", Path.GetFileName(control.GifPath));
                var shown = new List<string>();
                // Samples the shown sprite once per loop frame for 40 frames. Sprites are named
                // wave_ and the frame index, and frame 1's first pixel must be green.
                for (int i = 0; i < 40; i++, PlayerLoopRunner.RunFrame())
                {
                    Sprite sprite = control.GetImage().sprite;
                    shown.Add(sprite.name);
                    if (sprite.name == "wave_1") Assert.Equal(Color.green, sprite.texture.GetPixel(0, 0));
                }
                // At 60 frames a second each gif frame holds about six.
                Assert.Contains("wave_1 wave_1 wave_1 wave_1 wave_1 wave_1 wave_2", string.Join(" ", shown));
                // wave_2 followed by wave_0 shows the animation wrapping around rather than
                // stopping on its last frame.
                Assert.Contains("wave_2 wave_0", string.Join(" ", shown));
            }
        }

        [Fact]
        public void AFileThatIsNoGifLeavesTheImageAsItWas()
        {
            var control = Create();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gif");
            File.WriteAllText(path, "not a picture");
            try
            {
                // A file that is not a gif leaves the sprite null and adds no
                // ImageExtendAnimPlayer.
                control.GifPath = path;
                Assert.Null(control.GetImage().sprite);
                Assert.Null(control.GetComponent<ImageExtendAnimPlayer>());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AnAutoPlaySequenceWaitsForPlayModeThenPlaysOnce()
        {
            var control = Create();
            var frames = new List<Sprite>();
            for (int i = 0; i < 3; i++)
            {
                frames.Add(Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero));
                frames[i].name = "f" + i;
            }
            // AutoPlay waits for play mode: 30 frames in edit mode stay on f0. Once Mode is Play,
            // 30 frames, far more than the three images need, end on f2 and do not wrap.
            control.PlayMode = FrameAnimPlayType.AutoPlay;
            control.ImageType = ImageType.SequenceFrame;
            control.Fps = FrameAnimFpsType.Sixty;
            control.SquenceList = frames;
            PlayerLoopRunner.RunFrames(30);
            Assert.Equal("f0", control.GetImage().sprite.name);

            _runtime.Mode = RuntimeMode.Play;
            PlayerLoopRunner.RunFrames(30);
            Assert.Equal("f2", control.GetImage().sprite.name);
        }

        [Fact]
        public void DefaultSkinShowsTheSpriteOfItsPack()
        {
            using (var server = new LocalServerProcess())
            {
                // The pack folder holds skin.bundle, a zip with one png entry. The sprite's
                // identifier is the pack name, a slash and the entry name without its extension.
                var pack = Path.Combine(server.Data, "ndr", "6b87b9f1-16ff-4080-8ca6-fd2246563e5c");
                Directory.CreateDirectory(pack);
                using (var zip = ZipFile.Open(Path.Combine(pack, "skin.bundle"), ZipArchiveMode.Create))
                using (var entry = zip.CreateEntry("图片_单选框_示例.png").Open())
                {
                    byte[] png = new Texture2D(8, 8).EncodeToPNG();
                    entry.Write(png, 0, png.Length);
                }
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                // As the designer mounts a control: made, then dressed before its first frame.
                var control = (global::ImageControl.ImageControl)Control.Create("ImageControl");
                var suite = DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(global::ImageControl.ImageControl));
                suite.ApplyNewSkin(control.gameObject);
                var clock = Stopwatch.StartNew();
                while (control.GetImage().sprite == null && clock.Elapsed.TotalSeconds < 30) PlayerLoopRunner.RunFrame();
                Assert.Equal("6b87b9f1-16ff-4080-8ca6-fd2246563e5c/图片_单选框_示例", control.ImageSource.Identifier);
                Assert.NotNull(control.GetImage().sprite);
                // The image shows the very sprite object held by ImageSource, not a copy.
                Assert.Same(control.ImageSource.Sprite, control.GetImage().sprite);
            }
        }
    }

    public class ImageControlInTheDesignerTests
    {
        // The inspector's ImageSource, GifSource and SquenceSprites rows share one path; screen names the later ones [N].
        [Fact]
        public void TheGifSourcesPackRowIsTypedByItsSiblingNumber()
        {
            // {0} is the sibling number of the Horizontal row. ImageSource's pack row is number 17
            // and GifSource's is number 19.
            const string rows = "Canvas/Inspector/Scroll View/Viewport/Content/Vertical/Vertical[1]/Horizontal[{0}]/Vertical/Horizontal[1]/Horizontal/PackIdentifier/InputField";
            // Adds the control, runs five frames, selects it, types the pack id into row 19 and
            // prints the screen.
            var output = Tests.PopoverControlTests.DesignerShell.Run("ImageControl", "frames 5", "click Canvas/ImageControl",
                "type " + string.Format(rows, 19) + " gif-pack", "screen");

            // Row 17 still shows the default skin's pack while row 19 shows the typed one, so the
            // typing reached only the gif row.
            Assert.Contains(string.Format(rows, 17) + "  [Image \"InputFieldBackground\"]  [InputField \"6b87b9f1-16ff-4080-8ca6-fd2246563e5c\"]", output);
            Assert.Contains(string.Format(rows, 19) + "  [Image \"InputFieldBackground\"]  [InputField \"gif-pack\"]", output);
        }
    }
}
