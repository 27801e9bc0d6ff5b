using System;
using System.Linq;
using AnimalEditor.Avatar;
using AnimalEditor.Bone;
using AnimalEditor.Common;
using UnityEngine;
using Xunit;

namespace Tests.AnimalEditor
{
    /// <summary>006's avatar built from the sample animal's saved config over its species (assets from memory).</summary>
    public class AnimalAvatarTests : IDisposable
    {
        readonly MemoryAssets _assets;

        public AnimalAvatarTests()
        {
            PlayerLoopRunner.ClearScene();
            _assets = AnimalSamples.Assets();
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        AnimalAvatar Build(string xml = null)
        {
            AnimalAvatar built = null;
            AsyncResult result = null;
            AnimalAvatar.Create(AnimalConfig.LoadFromXml(xml ?? AnimalSamples.AnimalXml()), _assets, (a, r) => { built = a; result = r; }, null);
            for (int i = 0; i < 5 && result == null; i++) PlayerLoopRunner.RunFrame();
            Assert.True(result != null && result.IsSuccess, result?.ErrorMsg ?? "no answer");
            return built;
        }

        static Transform Bone(AnimalAvatar avatar, string name)
        {
            return avatar.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
        }

        // Job 1: the saved choices lie over the species' defaults: the grey skin (index 1) of the Body part is
        // combined onto the skeleton, the neck part stands at 0.8 and the default state plays.
        [Fact]
        public void AnAnimalIsBuiltFromItsSavedConfigOverItsSpecies()
        {
            var avatar = Build();
            PlayerLoopRunner.RunFrame();

            Assert.True(avatar.gameObject.activeSelf);
            var body = avatar.AnimalCfg.SkinPartList.Single();
            Assert.Equal(new[] { "Red", "Grey" }, body.Options.Select(o => o.Name));
            Assert.Equal("Grey", body.Current.Name);
            Assert.Contains((int)AnimalAssetType.Skin + "/" + AnimalSamples.Grey, _assets.Loaded.Select(Key));
            Assert.DoesNotContain((int)AnimalAssetType.Skin + "/" + AnimalSamples.Red, _assets.Loaded.Select(Key));
            var combined = avatar.CombineMesh;
            Assert.Equal(3, combined.sharedMesh.vertexCount);
            Assert.Equal(0.8f, avatar.GetAdjust("NeckLength"), 3);
            Assert.Equal(0.5f, avatar.GetAdjust("TailSize"), 3);
            Assert.Equal(0.06f, Bone(avatar, "Neck").localPosition.y, 3);
            Assert.True(avatar.AnimationController.IsPlaying);
            Assert.Equal("idle", avatar.CurrentAnimationStateNames);
        }

        static string Key(string loaded)
        {
            var type = (AnimalAssetType)Enum.Parse(typeof(AnimalAssetType), loaded.Split('/')[0]);
            return (int)type + "/" + loaded.Split('/')[1];
        }

        // Job 2: a state plays through the playable graph and, being a loop, reports its end each clip length.
        [Fact]
        public void AStatePlaysAndReportsTheEndOfEachLoop()
        {
            var avatar = Build();
            string ended = null;
            Assert.False(avatar.Play("run"));
            Assert.True(avatar.Play("idle", onEndFrame: s => ended = s));
            for (int i = 0; i < 50; i++) PlayerLoopRunner.RunFrame();
            Assert.Null(ended);
            for (int i = 0; i < 20; i++) PlayerLoopRunner.RunFrame();
            Assert.Equal("idle", ended);
        }

        // Job 3, the part swap: a skin of the part's options replaces the part's skin and becomes its choice in
        // the config; a skin or part the species does not have changes nothing.
        [Fact]
        public void ChangingASkinSwapsThePartAndKeepsTheChoiceInTheConfig()
        {
            var avatar = Build();
            AsyncResult result = null;
            avatar.ChangeSkin(AnimalSamples.Red, "Body", r => result = r);
            Assert.True(result != null && result.IsSuccess, result?.ErrorMsg);
            Assert.Equal("Red", avatar.AnimalCfg.SkinPartList.Single().Current.Name);
            Assert.Equal(0, AnimalConfig.LoadFromXml(avatar.AnimalCfg.ToXml()).SkinPartList.Single().CurrentIndex);

            _assets.Add(AnimalAssetType.Skin, "skin-other", _assets_Skin(avatar));
            avatar.ChangeSkin("skin-other", "Body", r => result = r);
            avatar.ChangeSkin(AnimalSamples.Grey, "Tail", r => result = r);
            Assert.Equal("Red", avatar.AnimalCfg.SkinPartList.Single().Current.Name);
        }

        GameObject _assets_Skin(AnimalAvatar avatar)
        {
            var go = new GameObject("skin-other");
            new GameObject("Body").transform.SetParent(go.transform);
            go.transform.GetChild(0).gameObject.AddComponent<SkinnedMeshRenderer>();
            return go;
        }

        // Job 3, body shape: a part's value is held within 0..1 and moves its bones between their min and max;
        // an unknown part is refused; the config read back carries the values.
        [Fact]
        public void AdjustingAPartMovesItsBonesWithinTheRange()
        {
            var avatar = Build();
            Assert.True(avatar.SetAdjust("TailSize", 1.4f));
            Assert.True(avatar.SetAdjust("NeckLength", -0.2f));
            Assert.False(avatar.SetAdjust("EarSize", 0.3f));
            PlayerLoopRunner.RunFrame();

            Assert.Equal(1.5f, Bone(avatar, "Tail1").localScale.x, 3);
            Assert.Equal(-0.1f, Bone(avatar, "Neck").localPosition.y, 3);
            var saved = avatar.AnimalCfg.AdjustDataList.ToDictionary(a => a.AdjustName, a => a.Rate);
            Assert.Equal(1f, saved["TailSize"]);
            Assert.Equal(0f, saved["NeckLength"]);
            Assert.Equal(-1f, avatar.GetAdjust("EarSize"));
        }

        // Job 4: a box collider round the avatar, then spring bones from a config, which replace those made
        // before for the same part; the config written and read back keeps just its colliders.
        [Fact]
        public void CollidersAndSpringBonesAreMadeOnTheAvatar()
        {
            var avatar = Build();
            avatar.CreateBoxCollider();
            PlayerLoopRunner.RunFrame();
            Assert.Single(avatar.GetComponentsInChildren<BoxCollider>());

            var config = new DynamicBoneConfig
            {
                DynamicBoneDatas = new System.Collections.Generic.List<DynamicBoneData>
                {
                    new DynamicBoneData { Root = "Tail1", Damping = 0.3f, Colliders = new System.Collections.Generic.List<DynamicBoneColliderData> { new DynamicBoneColliderData { Name = "LegBL", Radius = 0.2f } } }
                }
            };
            DynamicBoneCreate.Create(avatar.gameObject, config);
            DynamicBoneCreate.Create(avatar.gameObject, config);
            PlayerLoopRunner.RunFrame();
            var bone = avatar.GetComponents<DynamicBone>().Single();
            Assert.Equal("Tail1", bone.m_Root.name);
            Assert.Equal(0.3f, bone.m_Damping);
            Assert.Equal("LegBL", bone.m_Colliders.Single().name);
            Assert.Single(Bone(avatar, "LegBL").GetComponents<DynamicBoneCollider>());
            Assert.Single(DynamicBoneConfig.LoadFromXml(config.ToString()).DynamicBoneDatas.Single().Colliders);
        }

        // The body-shape (D-map) part: a fat/thin value set before the skin's mesh is given is kept and laid on
        // the mesh when it comes.
        [Fact]
        public void ABodyShapeValueSetBeforeTheMeshIsLaidOnIt()
        {
            var type = typeof(AnimalAvatar).Assembly.GetType("AnimalEditor.Avatar.DMapPart");
            var part = Activator.CreateInstance(type, new DMapPartInfo { PartName = "Dmap", MinValue = 1, MaxValue = 1 });
            type.GetProperty("Value").SetValue(part, 1f);
            var mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
            var offsets = new[] { Vector3.forward, Vector3.forward, Vector3.forward };
            type.GetMethod("SetMesh").Invoke(part, new object[] { mesh, offsets, offsets, null, null, null, null });
            Assert.Equal(1f, (float)type.GetProperty("Value").GetValue(part));
            Assert.Equal(0.5f, mesh.vertices[0].z, 3);
        }
    }
}
