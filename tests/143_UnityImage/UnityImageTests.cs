/*
 * Tests the UnityImage control as the designer's factory creates it. The constructor clears the
 * scene, rebuilds the dependency container and resets the asset database before each test. One
 * test checks that the control's properties are forwarded to its Image component and that mounting
 * null throws. The other serves a zipped skin bundle from a local server, applies the control's
 * default skin suite, and pumps frames until the sprite arrives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using Common._3dpControl;
using NAssetsDatabase;
using NAssetsDatabase.Common;
using UICommon._3dpControl;
using UnityEngine;
using Xunit;
using Image = UnityEngine.UI.Image;

namespace Tests.UnityImageTests
{
    [Collection("Designer")]
    public class UnityImageTests
    {
        private const string DefaultPack = "6b87b9f1-16ff-4080-8ca6-fd2246563e5c";

        public UnityImageTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::UnityImage.UnityImage);
            // The container is rebuilt for every test instance, so each test resolves factories
            // and skin suites from a new build.
            DependencyInjection.Build(null);
            // Assets cached from another test point into its removed server folder.
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
            NAssetDependencyInjection.Resove<IAssetDatabase>().Reset();
        }

        [Fact]
        public void FactoryMakesAnImageControlThatDrivesItsImage()
        {
            var image = (global::UnityImage.UnityImage)Control.Create("UnityImage");
            var uiImage = image.GetComponent<Image>();
            image.FillType = Image.Type.Filled;
            image.Color = Color.red;
            image.PreserveAspect = false;
            // Packing the three values into object arrays lets one assert check fill type, colour
            // and preserve-aspect together.
            Assert.Equal(new object[] { Image.Type.Filled, Color.red, false }, new object[] { uiImage.type, uiImage.color, uiImage.preserveAspect });
            // Mounting through the factory keyed "UnityImage" must reject a null argument.
            Assert.Throws<ArgumentNullException>(() => DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage").Mount(null));
        }

        [Fact]
        public void DefaultSkinLoadsItsSpriteFromTheSkinPack()
        {
            using (var server = new LocalServerProcess())
            {
                // The pack folder sits under the server's ndr data path and is named by the pack
                // id, matching the Host set below.
                var pack = Path.Combine(server.Data, "ndr", DefaultPack);
                Directory.CreateDirectory(pack);
                // The bundle is a zip with one PNG entry whose name, without its extension,
                // becomes the image identifier that is checked later: "<pack id>/<entry name>".
                using (var zip = ZipFile.Open(Path.Combine(pack, "skin.bundle"), ZipArchiveMode.Create))
                using (var entry = zip.CreateEntry("图片_单选框_示例.png").Open())
                {
                    byte[] png = new Texture2D(8, 8).EncodeToPNG();
                    entry.Write(png, 0, png.Length);
                }
                // The resource client fetches from the local server's ndr path and caches inside
                // the server's data folder.
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var image = (global::UnityImage.UnityImage)Control.Create("UnityImage");
                Sprite loaded = null;
                image.OnSpritefinishLoad += s => loaded = s;
                object suite;
                // The skin suite is resolved keyed by the control's type; TryResolve makes a
                // missing registration fail as a clear assert.
                Assert.True(DependencyInjection.Container.TryResolveKeyed(typeof(global::UnityImage.UnityImage), typeof(SkinSuiteBase), out suite));
                ((SkinSuiteBase)suite).ApplyNewSkin(image.gameObject);

                var clock = Stopwatch.StartNew();
                while (loaded == null && clock.Elapsed.TotalSeconds < 30) PlayerLoopRunner.RunFrame();
                Assert.Equal(DefaultPack + "/图片_单选框_示例", image.ImageSource.Identifier);
                Assert.NotNull(loaded);
                // The sprite passed to the event is the same instance that was assigned to the
                // Image.
                Assert.Same(loaded, image.GetComponent<Image>().sprite);
            }
        }
    }
}
