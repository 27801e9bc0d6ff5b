using System;
using System.IO;
using System.Linq;
using System.Text;
using AnimalEditor.Avatar;
using AnimalEditor.Common;
using AnimalEditor.IK;
using AnimalModule;
using GarreLor;
using Newtonsoft.Json.Linq;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;

namespace Tests.AnimalEditor
{
    /// <summary>009's plug-in against the resource platform's stand-in: the sample animal loaded by its resource id.</summary>
    [Collection("GarreLor")]
    public class AnimalModuleTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        readonly ResPlatformFixture _platform;
        readonly string _cache = Path.Combine(Path.GetTempPath(), "animal-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public AnimalModuleTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, _cache, false, "tests");
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>A resource with a source file and (if given) a config file, as the editor publishes them.</summary>
        void Publish(string id, string name, byte[] content, string configName = null, string config = null)
        {
            string folder = "/edu/esp/assets/" + id + ".pkg/";
            _platform.PutFile(folder + name, content);
            var tech = new JObject { ["source"] = new JObject { ["location"] = "${ref-path}" + folder + name } };
            if (config != null)
            {
                _platform.PutFile(folder + configName, Encoding.UTF8.GetBytes(config));
                tech["config"] = new JObject { ["location"] = "${ref-path}" + folder + configName };
            }
            _platform.Send("POST", _platform.ResHost + "/v0.6/assets/" + id, new JObject
            {
                ["title"] = name,
                ["life_cycle"] = new JObject { ["version"] = "v0.1", ["status"] = "CREATED" },
                ["tech_info"] = tech,
            });
        }

        /// <summary>The sample animal published under fresh ids; returns the animal's id and the skins' ids.</summary>
        (string animal, string red, string grey) PublishAnimal()
        {
            string N() => Guid.NewGuid().ToString();
            string animal = N(), species = N(), skeleton = N(), idle = N(), red = N(), grey = N(), shader = N();
            Publish(skeleton, "skeleton.assetbundle", AnimalSamples.Bundle("Skeleton.prefab", AnimalSamples.SkeletonPrefab), "skeleton.xml", AnimalSamples.SkeletonXml);
            Publish(idle, "idle.assetbundle", AnimalSamples.Bundle("idle.anim", "length: 1\n"));
            Publish(red, "red.assetbundle", AnimalSamples.Bundle("Skin.prefab", AnimalSamples.SkinPrefab("Red")));
            Publish(grey, "grey.assetbundle", AnimalSamples.Bundle("Skin.prefab", AnimalSamples.SkinPrefab("Grey")));
            Publish(shader, "decal.assetbundle", AnimalSamples.Bundle("DecalCombine.shader", ""));
            var speciesXml = AnimalSamples.SpeciesXml(skeleton, red, grey, idle);
            Publish(species, "species.xml", Encoding.UTF8.GetBytes(speciesXml), "species.xml", speciesXml);
            var animalXml = AnimalSamples.AnimalXml(skeleton, species, idle);
            Publish(animal, "animal.xml", Encoding.UTF8.GetBytes(animalXml), "animal.xml", animalXml);
            // The host's shader config (the one StreamingAssets/AnimalModule/ShaderConfig_release.ini names).
            ShaderLoader.Instance.Init("tests", new ShaderResourceConfig { ShaderList = new System.Collections.Generic.List<ShaderData> { new ShaderData { Name = "DecalCombine", Guid = shader } } });
            return (animal, red, grey);
        }

        static GameObject Load(AnimalFactory factory, string id, out bool success)
        {
            bool? ok = null;
            GameObject built = null;
            factory.Load(id, (s, go) => { ok = s; built = go; }, p => { });
            Assert.True(ResFactoryTests.Frames(() => ok != null, 30), "no answer for " + id);
            success = ok.Value;
            return built;
        }

        // Job 1 and 3: the animal by its resource id: built from its config over its species, with a box collider and its
        // grounder and limb IK switched on; the factory gives its id back as the node's build parameter.
        [Fact]
        public void AnAnimalLoadsByItsResourceId()
        {
            var ids = PublishAnimal();
            var factory = new AnimalFactory();
            bool ok;
            var go = Load(factory, ids.animal, out ok);

            Assert.True(ok);
            var avatar = go.GetComponent<AnimalAvatar>();
            Assert.Equal("Grey", avatar.AnimalCfg.SkinPartList.Single().Current.Name);
            Assert.Single(go.GetComponentsInChildren<BoxCollider>());
            Assert.True(go.GetComponent<AnimalGrounderIK>().enabled);
            Assert.Equal(new[] { "Tail1", "Tail2", "Tail3" }, go.GetComponent<LimbIK>().bones.Select(b => b.name));
            Assert.True(go.GetComponent<LimbIK>().enabled);
            Assert.Equal(ids.animal, factory.GetBuildParam(go));
            Assert.Null(factory.GetBuildParam(new GameObject("other")));

            Load(factory, Guid.NewGuid().ToString(), out ok);
            Assert.False(ok);
        }

        // Job 2: the proxy drives the loaded animal: a state plays, a skin of the part's options is swapped in by its
        // name (a name the part lacks is refused).
        [Fact]
        public void TheProxyPlaysAndSwapsSkins()
        {
            var ids = PublishAnimal();
            var factory = new AnimalFactory();
            bool ok;
            var go = Load(factory, ids.animal, out ok);
            var proxy = factory.GetAnimalProxy(go);
            Assert.Null(factory.GetAnimalProxy(new GameObject("other")));

            Assert.True(proxy.Play("idle"));
            Assert.Equal(new[] { "Red", "Grey" }, proxy.GetPartSkinNames("Body"));
            AsyncResult swapped = null;
            proxy.ChangeSkin("Blue", "Body", r => swapped = r);
            Assert.False(swapped.IsSuccess);
            swapped = null;
            proxy.ChangeSkin("Red", "Body", r => swapped = r);
            Assert.True(ResFactoryTests.Frames(() => swapped != null));
            Assert.True(swapped.IsSuccess, swapped.ErrorMsg);
            Assert.Equal("Red", go.GetComponent<AnimalAvatar>().AnimalCfg.SkinPartList.Single().Current.Name);
        }

        // Job 3: a config to upload keeps only cloud ids; a chosen skin with a local id makes it unfit (null).
        [Fact]
        public void AnUploadConfigKeepsOnlyCloudIds()
        {
            string cloud = Guid.NewGuid().ToString(), other = Guid.NewGuid().ToString();
            var config = AnimalConfig.LoadFromXml(AnimalSamples.AnimalXml("local-skeleton," + cloud, "species", "local-idle"));
            config.SkinPartList[0].Options = new[] { new AnimalSkin { Name = "Red", SkinModelGuid = other }, new AnimalSkin { Name = "Grey", SkinModelGuid = "local-grey" } };
            config.SkinPartList[0].CurrentIndex = 0;

            var upload = config.GetAnimalConfigToUpload();
            Assert.Equal(cloud, upload.SkeletonGuid);
            Assert.Empty(upload.AnimationConfig.AmtStates);
            Assert.Equal(new[] { other }, upload.SkinPartList[0].Options.Select(o => o.SkinModelGuid));
            Assert.Equal("local-skeleton," + cloud, config.SkeletonGuid);

            config.SkinPartList[0].CurrentIndex = 1;
            Assert.Null(config.GetAnimalConfigToUpload());
        }
    }
}
