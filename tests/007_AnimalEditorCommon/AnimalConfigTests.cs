using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using AnimalEditor.Common;
using UnityEngine;
using Xunit;

namespace Tests.AnimalEditor
{
    /// <summary>007's configs and loaders: a species turned into an animal's default config, a saved config over it, files read.</summary>
    public class AnimalConfigTests : IDisposable
    {
        public AnimalConfigTests()
        {
            PlayerLoopRunner.ClearScene();
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        static AnimalConfig Defaults(MemoryAssets assets)
        {
            AnimalConfig defaults = null;
            AsyncResult result = null;
            AnimalResourceConfig.LoadXml(AnimalSamples.SpeciesXml()).ToAnimalConfig(assets, (c, r) => { defaults = c; result = r; });
            Assert.True(result.IsSuccess, result.ErrorMsg);
            return defaults;
        }

        // Job 1: the species read from XML gives the default animal (each part's options, the first chosen,
        // every body-shape part at 0.5); the saved config read from XML lies over it: its choices and values win,
        // the options stay the species'; written out and read back, the combination is the same.
        [Fact]
        public void ASavedAnimalLiesOverItsSpeciesDefaults()
        {
            var defaults = Defaults(AnimalSamples.Assets());
            Assert.Equal("Red", defaults.SkinPartList.Single().Current.Name);
            Assert.Equal(new[] { "NeckLength:0.5", "TailSize:0.5" }, defaults.AdjustDataList.Select(a => a.AdjustName + ":" + a.Rate));

            var animal = AnimalConfig.LoadFromXml(AnimalSamples.AnimalXml()).Combine(defaults);
            Assert.Equal("Grey", animal.SkinPartList.Single().Current.Name);
            Assert.Equal(new[] { "Red", "Grey" }, animal.SkinPartList.Single().Options.Select(o => o.Name));
            Assert.Equal(new[] { "NeckLength:0.8", "TailSize:0.5" }, animal.AdjustDataList.Select(a => a.AdjustName + ":" + a.Rate));
            Assert.Equal(AnimalSamples.Skeleton, animal.SkeletonGuid);
            Assert.Equal("idle", animal.AnimationConfig.DefaultState);

            var again = AnimalConfig.LoadFromXml(animal.ToXml());
            Assert.Equal(animal.ToXml(), again.ToXml());
            Assert.False(animal.CompareSkin(again));
            again.SkinPartList[0].CurrentIndex = 0;
            Assert.True(animal.CompareSkin(again));
        }

        // The species' loads fail cleanly: no skeleton config, or a part without skins, gives no config and the reason.
        [Fact]
        public void ASpeciesWithoutSkeletonConfigOrSkinsGivesNoConfig()
        {
            var assets = new MemoryAssets();
            AnimalConfig config = new AnimalConfig();
            AsyncResult result = null;
            AnimalResourceConfig.LoadXml(AnimalSamples.SpeciesXml()).ToAnimalConfig(assets, (c, r) => { config = c; result = r; });
            Assert.Null(config);
            Assert.Contains(AnimalSamples.Skeleton, result.ErrorMsg);

            assets.Add(AnimalAssetType.SkeletonConfig, AnimalSamples.Skeleton, AnimalSamples.SkeletonXml);
            var species = AnimalResourceConfig.LoadXml(AnimalSamples.SpeciesXml());
            species.skinPartResList[0].SkinOptionList = null;
            species.ToAnimalConfig(assets, (c, r) => { config = c; result = r; });
            Assert.Null(config);
            Assert.False(result.IsSuccess);
            Assert.Throws<Exception>(() => AnimalResourceConfig.LoadXml(AnimalSamples.SpeciesXml().Replace("0.11.0.0", "1.2.0.0")));
        }

        // Job 2: the loader reads a bundle's object and a text file over WWW; a bundle without the type asked answers null.
        [Fact]
        public void TheLoaderReadsBundlesAndTextFromFiles()
        {
            var dir = Path.Combine(Path.GetTempPath(), "animal-loader-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "skin.assetbundle"), AnimalSamples.Bundle("Skin.prefab", AnimalSamples.SkinPrefab("Skin")));
            File.WriteAllText(Path.Combine(dir, "skeleton.xml"), AnimalSamples.SkeletonXml);
            var loader = new BaseLoader();
            GameObject skin = null;
            string text = null;
            loader.LoadAssetBundle<GameObject>("file://" + Path.Combine(dir, "skin.assetbundle"), go => skin = go);
            loader.LoadText("file://" + Path.Combine(dir, "skeleton.xml"), t => text = t);
            for (int i = 0; i < 10 && (skin == null || text == null); i++) PlayerLoopRunner.RunFrame();

            Assert.NotNull(skin.GetComponentInChildren<SkinnedMeshRenderer>());
            Assert.Equal("NeckLength", SkeletonConfig.LoadFormXml(text).animalPartCfg.BoneParts[0].PartName);
            bool noClip = false;
            loader.LoadAssetBundle<AnimationClip>("file://" + Path.Combine(dir, "skin.assetbundle"), clip => noClip = clip == null);
            for (int i = 0; i < 10 && !noClip; i++) PlayerLoopRunner.RunFrame();
            Assert.True(noClip);
            Directory.Delete(dir, true);
        }

        // Job 5: the preview of a picture (upper half red, lower blue), from the file and from a bundle, is a 64x64
        // JPEG showing its colours where they were.
        [Fact]
        public void ThePreviewOfATextureShowsItsColours()
        {
            var dir = Path.Combine(Path.GetTempPath(), "animal-preview-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var tex = new Texture2D(16, 8);
            for (int y = 0; y < 8; y++) for (int x = 0; x < 16; x++) tex.SetPixel(x, y, y < 4 ? Color.blue : Color.red);
            byte[] png = tex.EncodeToPNG();
            File.WriteAllBytes(Path.Combine(dir, "skin.png"), png);
            using (var zip = new ZipArchive(File.Create(Path.Combine(dir, "skin.assetbundle")), ZipArchiveMode.Create))
            using (var entry = zip.CreateEntry("skin.png").Open()) entry.Write(png, 0, png.Length);

            foreach (var source in new[] { TextureType.Normal, TextureType.Assetbundle })
            {
                string dest = Path.Combine(dir, source + ".jpg");
                new PreviewMaker().Make(source, Path.Combine(dir, source == TextureType.Normal ? "skin.png" : "skin.assetbundle"), 64, 64, dest);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(dest).Take(2));
                using (var jpg = new System.Drawing.Bitmap(dest))
                {
                    Assert.Equal(64, jpg.Width);
                    System.Drawing.Color top = jpg.GetPixel(32, 8), bottom = jpg.GetPixel(32, 56);
                    Assert.True(top.R > 220 && top.G < 40 && top.B < 40, source + " top " + top);
                    Assert.True(bottom.B > 220 && bottom.R < 40 && bottom.G < 40, source + " bottom " + bottom);
                }
            }
            Directory.Delete(dir, true);
        }

        // Job 6: the species upload queue sends its skeleton, skins and clips, then the species config, which goes
        // as a new upload or an update as the manager was made to.
        [Fact]
        public void TheSpeciesConfigIsUploadedNewOrAsUpdateAsTheManagerSays()
        {
            foreach (bool toUpdate in new[] { false, true })
            {
                var uploader = new RecordingUploader();
                var manager = new ResourceUploadManager(uploader, AnimalSamples.Assets(), new NoPaths(), null, toUpdate);
                var species = AnimalResourceConfig.LoadXml(AnimalSamples.SpeciesXml());
                species.guid = AnimalSamples.Species;
                AsyncResult<string> done = null;
                manager.GetAnimalResourceUpLoadSequence(species, new UploadInfo { title = "Fox" }, r => done = r, r => r.Object.Do());
                Assert.True(done != null && done.IsSuccess, done?.ErrorMsg);
                Assert.Equal(toUpdate, uploader.Sent[AnimalAssetType.AnimalResourceConfig]);
            }
        }

        class RecordingUploader : IUploader
        {
            public readonly System.Collections.Generic.Dictionary<AnimalAssetType, bool> Sent = new System.Collections.Generic.Dictionary<AnimalAssetType, bool>();

            public void Upload(AssetInfo assetInfo, byte[] cfgBin, UploadInfo uploadInfo, bool toUpdate, Action<AsyncResult<UploadResultInfo>> completeCb, Action<float> progressCb = null)
            {
                Sent[assetInfo.AssetType] = toUpdate;
                completeCb(AsyncResult<UploadResultInfo>.GetSuccess(new UploadResultInfo { resId = "up-" + assetInfo.Guid }));
            }
        }

        class NoPaths : ILocalPathFinder
        {
            public string GetClassifyPath(AssetInfo assetInfo) { return null; }
            public string GetAssetPath(AssetInfo assetInfo) { return assetInfo.Guid + ".xml"; }
            public string AnimalCfgPath { get; set; }
            public string AnimalResRootPath { get; set; }
            public bool IsUploadable(AssetInfo assetInfo) { return true; }
        }
    }
}
