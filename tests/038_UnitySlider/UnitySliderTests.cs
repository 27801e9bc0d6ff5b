/*
 * Tests the UnitySlider control: its settings must reach the Unity Slider and its value event, and
 * its default skin must load the background, fill, handle and three extra handle states from a
 * pack served by a local server. The constructor clears the scene and builds the container before
 * each test. Control.Create makes the control by its key name. The skin test resolves the
 * control's skin suite from the container and runs frames until every sprite has arrived.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using Common._3dpControl;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UnitySliderTests
{
    [Collection("Designer")]
    public class UnitySliderTests
    {
        /// <summary>
        /// Folder name of the default skin pack, and also the prefix of every sprite identifier the
        /// skin test expects.
        /// </summary>
        private const string DefaultPack = "2ebe90e2-436f-4a2e-954e-d616d9aace71";

        public UnitySliderTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::UnitySlider.UnitySlider), typeof(global::UnityImage.UnityImage) };
            DependencyInjection.Build(null);
            // Assets cached from another test point into its removed server folder.
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
        }

        [Fact]
        public void SliderSettingsDriveTheSliderAndItsEvent()
        {
            var control = (global::UnitySlider.UnitySlider)Control.Create("UnitySlider");
            PlayerLoopRunner.RunFrame();
            float heard = -1;
            control.OnValueChanged.AddListener(v => heard = v);

            // MaxValue is set before Value so that 7.6 lies inside the range; with WholeNumbers
            // on, 7.6 rounds to 8, which both the slider and the listener must see.
            control.MaxValue = 10;
            control.WholeNumbers = true;
            control.Value = 7.6f;
            control.Direction = Slider.Direction.TopToBottom;

            var slider = control.GetComponent<Slider>();
            Assert.Equal(new object[] { 8f, 8f, Slider.Direction.TopToBottom }, new object[] { slider.value, heard, slider.direction });
            Assert.Equal(new[] { "Background", "Fill", "Handle" }, new[] { control.Background, control.Fill, control.Handle }.Select(i => i.name));
            Assert.All(new[] { control.Background, control.Fill, control.Handle }, i => Assert.NotNull(i.ImageSource));
            // The control factory's Mount rejects a null argument with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnitySlider").Mount(null));
        }

        [Fact]
        public void DefaultSkinLoadsThePartsAndTheHandleStatesFromItsPack()
        {
            using (var server = new LocalServerProcess())
            {
                // The server serves files from its Data folder, so the pack sits at
                // ndr/<pack>/skin.bundle under the Host URL set below.
                var pack = Path.Combine(server.Data, "ndr", DefaultPack);
                Directory.CreateDirectory(pack);
                var define = new global::MeldeLor.UI.SliderSkinDefine();
                // The bundle is a zip holding one PNG per asset named in SliderSkinDefine, all
                // made from the same 8 by 8 texture, so only the identifiers tell the parts apart.
                using (var zip = ZipFile.Open(Path.Combine(pack, "skin.bundle"), ZipArchiveMode.Create))
                {
                    byte[] png = new Texture2D(8, 8).EncodeToPNG();
                    foreach (var asset in new[] { define.BackgroundNormal, define.FillNormal, define.HandleNormal, define.HandleHighlight, define.HandlePressed, define.HandleDisabled })
                        using (var entry = zip.CreateEntry(asset + ".png").Open())
                            entry.Write(png, 0, png.Length);
                }
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var control = (global::UnitySlider.UnitySlider)Control.Create("UnitySlider");
                object suite;
                // Skin suites are registered in the container, keyed by control type; ApplyNewSkin
                // then begins loading the skin onto the control's GameObject, and the loop below
                // waits for it.
                Assert.True(DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out suite));
                ((SkinSuiteBase)suite).ApplyNewSkin(control.gameObject);

                var slider = control.GetComponent<Slider>();
                var parts = new[] { control.Background, control.Fill, control.Handle };
                // Loaded means all three parts have sprites and the highlighted, pressed and
                // disabled handle sprites are set; the loop gives up after 30 seconds, and the
                // assert below then fails.
                Func<bool> loaded = () => parts.All(p => p.GetComponent<Image>().sprite != null)
                    && slider.spriteState.highlightedSprite != null && slider.spriteState.pressedSprite != null && slider.spriteState.disabledSprite != null;
                var clock = Stopwatch.StartNew();
                // A frame every few milliseconds while the pack downloads: Time.time (a float) stays small for the tests after.
                while (!loaded() && clock.Elapsed.TotalSeconds < 30) { PlayerLoopRunner.RunFrame(); System.Threading.Thread.Sleep(5); }

                Assert.True(loaded());
                // Each identifier is the pack name, a slash and the asset name from the define.
                Assert.Equal(new[] { define.BackgroundNormal, define.FillNormal, define.HandleNormal }.Select(a => DefaultPack + "/" + a), parts.Select(p => p.ImageSource.Identifier));
                Assert.Equal(DefaultPack + "/" + define.HandleHighlight, control.ControlSelectable.AssetSpriteBlock.AssetHighlightSprite.Identifier);
            }
        }
    }
}
