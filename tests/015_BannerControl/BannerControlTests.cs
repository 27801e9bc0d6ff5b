/*
 * Checks which sprites the banner carousel shows after stepping, jumping, clicking thumbnails or
 * clicking pagination. It also checks how window type, window size and axis change its layout, and
 * that it survives a save and load through the serialize centre. Each test builds a fresh control
 * by its registered name and lets it run one frame. It then gives the control generated sprites
 * named by index, so what is shown can be read back by name. The pack tests serve a zip of images
 * from a local server process and run frames until the sprites arrive.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using Common._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Banner = BannerControl.BannerControl;

namespace Tests.BannerControlTests
{
    [Collection("Designer")]
    public class BannerControlTests
    {
        public BannerControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(Banner), typeof(PaginationControl.PaginationControl), typeof(ButtonControl.ButtonControl), typeof(UnityButton.UnityButton), typeof(ImageControl.ImageControl), typeof(UnityText.UnityText), typeof(UIEditor.SerializeCenter), typeof(JsonMap.BannerControlMap) };
            // Null adds no registrations of its own, so only the container's defaults are present
            // when the serialize centre is resolved later.
            DependencyInjection.Build(null);
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
        }

        private static Banner Create(int sprites)
        {
            var control = (Banner)Control.Create("BannerControl");
            // The control gets one frame to start before any sprites are set; the tests then read
            // the view straight after setting them, with no further frame.
            PlayerLoopRunner.RunFrame();
            control.SpritesData = Enumerable.Range(0, sprites).Select(i =>
            {
                // Tiny blank textures are enough because only the sprite names s0, s1 and so on
                // are compared.
                var s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
                s.name = "s" + i;
                return s;
            }).ToList();
            return control;
        }

        /// <summary>
        /// Lists what the carousel currently shows: the active children of Viewport/Content in
        /// sibling order, each named by its image's sprite.
        /// </summary>
        private static string[] Shown(Component control) =>
            control.transform.Find("Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Image>().sprite.name).ToArray();

        private static int PaginationCur(Banner control) => control.PaginationControl.Cur;

        [Fact]
        public void StepsAndThumbnailsMoveTheCarousel()
        {
            var control = Create(4);
            Assert.Equal(new[] { "s0" }, Shown(control));
            control.NextPage();
            Assert.Equal(new[] { "s1" }, Shown(control));
            // The fourth thumbnail, at child index 3, jumps straight to s3. JumpToPage counts from
            // zero in the same way, so 2 shows s2.
            EventSystem.SimulateClick(control.transform.Find("ThumbView/Viewport/Content").GetChild(3).gameObject);
            Assert.Equal(new[] { "s3" }, Shown(control));
            control.JumpToPage(2);
            Assert.Equal(new[] { "s2" }, Shown(control));
        }

        [Fact]
        public void EndsStopUnlessLoopingWhichWrapsAndStepsByItself()
        {
            var control = Create(3);
            // Without looping, both ends hold. Stepping back from s0 stays there, and an index of
            // 9 among three sprites followed by a step forward still shows s2.
            control.PrePage();
            Assert.Equal(new[] { "s0" }, Shown(control));
            control.JumpToPage(9);
            control.NextPage();
            Assert.Equal(new[] { "s2" }, Shown(control));

            // With looping on, a step past either end wraps: forward from s2 gives s0, and back
            // from s0 gives s2.
            control.LoopBanner = true;
            control.NextPage();
            Assert.Equal(new[] { "s0" }, Shown(control));
            control.PrePage();
            Assert.Equal(new[] { "s2" }, Shown(control));
            // After 181 frames with no call, the carousel has advanced by itself and wrapped from
            // s2 back to s0.
            PlayerLoopRunner.RunFrames(181);
            Assert.Equal(new[] { "s0" }, Shown(control));
        }

        [Fact]
        public void WindowTypeSetsTheWindowAndWhichStripIsInternal()
        {
            var control = Create(7);
            control.WindowType = global::MeldeLor.UI.Banner.BannerWindowType.PagedMultil;
            Assert.False(control.ThumbviewControl.IsInternalControl);
            Assert.True(control.PaginationControl.IsInternalControl);
            Assert.False(control.ThumbviewControl.gameObject.activeSelf);
            // Seven sprites at three to a window make the pages s0–s2, s3–s5 and s6 alone. That
            // gives Amount 3 and s6 as the only sprite on Page 3.
            Assert.Equal(new[] { "s0", "s1", "s2" }, Shown(control));
            Assert.Equal(3, control.PaginationControl.Amount);
            EventSystem.SimulateClick(control.PaginationControl.transform.Find("Pages/Page 3").gameObject);
            Assert.Equal(new[] { "s6" }, Shown(control));
            // PrePage moves back a whole page from the last one, and the pagination strip follows
            // to Cur 1.
            control.PrePage();
            Assert.Equal(1, PaginationCur(control));

            control.WindowType = global::MeldeLor.UI.Banner.BannerWindowType.Multil;
            control.BannerMultilPageType = global::MeldeLor.UI.Banner.BannerMultilPageType.Five;
            Assert.True(control.ThumbviewControl.IsInternalControl);
            Assert.False(control.PaginationControl.gameObject.activeSelf);
            // The target sits in the middle of the five slots when it can, so 3 gives s1–s5. For
            // 6, a centred window s4–s8 would run past s6, so it is held at the last five, s2–s6.
            control.JumpToPage(6);
            Assert.Equal(new[] { "s2", "s3", "s4", "s5", "s6" }, Shown(control));
            control.JumpToPage(3);
            Assert.Equal(new[] { "s1", "s2", "s3", "s4", "s5" }, Shown(control));

            control.AxisType = AxisType.Vertical;
            var pages = control.transform.Find("Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => ((RectTransform)t).anchoredPosition).ToArray();
            // The vertical axis stacks pages downwards: both keep the same x, and the later page
            // has the lower y.
            Assert.True(pages[0].x == pages[1].x && pages[1].y < pages[0].y);
        }

        [Fact]
        public void ASavedBannerLoadsBackWithItsSettings()
        {
            var control = Create(4);
            control.WindowType = global::MeldeLor.UI.Banner.BannerWindowType.Multil;
            control.BannerMultilPageType = global::MeldeLor.UI.Banner.BannerMultilPageType.Five;
            control.AxisType = AxisType.Vertical;
            control.LoopBanner = true;
            var center = DependencyInjection.Container.Resolve<UIEditor.ISerializeCenter>();

            // Its hidden pagination is filled too (its font among the rest).
            var loaded = (Banner)center.DeserializeControl(center.SerializeControl(control), null);
            Assert.Equal(global::MeldeLor.UI.Banner.BannerWindowType.Multil, loaded.WindowType);
            Assert.Equal(global::MeldeLor.UI.Banner.BannerMultilPageType.Five, loaded.BannerMultilPageType);
            Assert.Equal(AxisType.Vertical, loaded.AxisType);
            Assert.True(loaded.LoopBanner);
            // The pagination hidden by the Multil window type stays hidden on the loaded copy.
            Assert.False(loaded.PaginationControl.gameObject.activeSelf);
        }

        /// <summary>The NDR stand-in serves the pack "photo-pack" of three pictures a, b and c, and the asset client uses it.</summary>
        internal static void ServePhotoPack(LocalServerProcess server)
        {
            var pack = Path.Combine(server.Data, "ndr", "photo-pack");
            Directory.CreateDirectory(pack);
            // One archive with the assetbundle extension holds a.png, b.png and c.png, each given
            // the same 24 bytes.
            using (var zip = new ZipArchive(File.Create(Path.Combine(pack, "photos.assetbundle")), ZipArchiveMode.Create))
                foreach (var name in new[] { "a.png", "b.png", "c.png" })
                    using (var s = zip.CreateEntry(name).Open()) s.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 2 }, 0, 24);
            // These statics send every later asset load in the process to this server and cache
            // folder.
            NdrResourceClient.Host = server.Url + "ndr/";
            NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");
        }

        [Fact]
        public void APackOfImagesBecomesThePages()
        {
            using (var server = new LocalServerProcess())
            {
                ServePhotoPack(server);

                var control = Create(0);
                // Setting the pack starts a download, and SpritesData stays empty until the
                // sprites arrive. The loop below waits for that with a ten-second cap.
                control.ListSprites = new AssetGroupSprite { PackIdentifier = "photo-pack" };
                var clock = Stopwatch.StartNew();
                while (control.SpritesData.Count == 0 && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
                // The sprites take their entry names without the extension. The single window
                // shows only the first, while the thumbnail strip gets one child per image.
                Assert.Equal(new[] { "a" }, Shown(control));
                Assert.Equal(3, control.ThumbviewControl.transform.Find("Viewport/Content").childCount);

                // Saved and loaded back as the designer does: the loaded banner binds the same pack.
                var center = DependencyInjection.Container.Resolve<UIEditor.ISerializeCenter>();
                // The loaded copy is waited on separately, for up to ten seconds, until its
                // sprites from the same pack appear.
                var loaded = (Banner)center.DeserializeControl(center.SerializeControl(control), null);
                clock.Restart();
                while (loaded.SpritesData.Count == 0 && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
                Assert.Equal(3, loaded.SpritesData.Count);
            }
        }
    }
}
