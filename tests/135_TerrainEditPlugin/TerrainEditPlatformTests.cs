/*
 * Tests the terrain editor facade with every template, texture, map and height map first published
 * as a resource on the platform fixture and then loaded by its id. The constructor clears the
 * scene, adds a main camera, points voxel terrain loading at the platform with a per-test cache
 * folder and creates the facade; Dispose clears the scene and deletes that cache. Helpers publish
 * content, wrap the facade's callback APIs and pump frames until an answer arrives, failing the
 * test if none comes. The Collection attribute keeps xUnit from running these tests in parallel
 * with others in the same collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TerrainEditPlugin;
using Tests.GarreLorTests;
using Tests.VoxelTerrainCoreTests;
using UnityEngine;
using VoxelTerrainCore;
using Xunit;

namespace Tests.TerrainEditPluginTests
{
    /// <summary>
    /// 135's TerrainEdit facade with its resources on the resource platform's stand-in: a map loaded by its id,
    /// decoration templates and textures by their json resource ids (placed, scattered, removed, replaced), water and
    /// ocean, and a terrain auto-created from a biome and a height map published as resources.
    /// </summary>
    [Collection("ResTransfer")]
    public sealed class TerrainEditPlatformTests : IDisposable
    {
        private readonly ResPlatformFixture _platform;
        /// <summary>
        /// A fresh GUID per instance keeps each test's cache folder apart; the trailing slash stays
        /// part of the path handed to UsePlatform.
        /// </summary>
        private readonly string _cache = Path.Combine(Path.GetTempPath(), "terrain-edit-platform-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly TerrainEdit _edit;
        private readonly Camera _camera;

        public TerrainEditPlatformTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            _camera = new GameObject("Main Camera").AddComponent<Camera>();
            _camera.tag = "MainCamera";
            VoxelTerrainTests.UsePlatform(platform, _cache);
            _edit = TerrainEdit.CreateInstance();
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            if (Directory.Exists(_cache)) Directory.Delete(_cache, true);
        }

        /// <summary>Publishes content as a resource whose file is both its source and its config file (json resources are read as config files).</summary>
        private string Publish(string name, byte[] content)
        {
            // The package path embeds the new id, so each publish gets its own file even when
            // names repeat, as Tree does across tests.
            string id = Guid.NewGuid().ToString(), path = "/edu/esp/assets/" + id + ".pkg/" + name;
            _platform.PutFile(path, content);
            // The location joins the placeholder prefix to the path just stored, and size is the
            // exact byte count of that content.
            var file = new JObject { ["location"] = "${ref-path}" + path, ["size"] = content.Length };
            _platform.Send("POST", _platform.ResHost + "/v0.6/assets/" + id, new JObject
            {
                ["title"] = name,
                ["life_cycle"] = new JObject { ["version"] = "v0.1", ["status"] = "CREATED" },
                ["tech_info"] = new JObject { ["source"] = file, ["config"] = file },
            });
            // Callers load by this asset id, never by the file path.
            return id;
        }

        private static byte[] Text(string text) => System.Text.Encoding.UTF8.GetBytes(text);

        private string PublishDecoration(string name, string colour)
        {
            // A decoration takes two resources: an asset bundle with a prefab whose one renderer
            // uses a material of the given colour, and a json that names the template and points
            // at the bundle through uid. Only the json's id is handed back for loading.
            string model = Publish(name + ".assetbundle", ResFactoryTests.Bundle(name + ".prefab",
                "GameObject: " + name + "\n  GameObject: Body\n    Component: UnityEngine.MeshRenderer\n      sharedMaterials: [" + name + "Paint]\n",
                name + "Paint.mat", "shader: Standard\n_Color: " + colour + "\n"));
            return Publish(name + ".json", Text("{\"TerraDecoration\":{\"data\":{\"name\":\"" + name + "\",\"uid\":\"" + model + "\"}}}"));
        }

        private string PublishTexture(string name)
        {
            // A blank 4x4 PNG is enough; what LoadTexture takes is the json wrapper's id.
            string image = Publish(name + ".png", new Texture2D(4, 4).EncodeToPNG());
            return Publish(name + ".json", Text("{\"TerraTexture\":{\"data\":{\"name\":\"" + name + "\",\"uid\":\"" + image + "\"}}}"));
        }

        private bool LoadDecoration(string id)
        {
            bool? ok = null;
            _edit.LoadDecoration(id, success => ok = success);
            Assert.True(ResFactoryTests.Frames(() => ok != null));
            return ok.Value;
        }

        private uint LoadTexture(string id)
        {
            uint? texture = null;
            // A failed load is recorded as 0, so 0 means failure to callers, while the nullable
            // still tells "no answer yet" apart.
            _edit.LoadTexture(id, (ok, textureId) => texture = ok ? textureId : 0);
            Assert.True(ResFactoryTests.Frames(() => texture != null));
            return texture.Value;
        }

        private HeightMapTerrain HeightMap(uint texture = 0)
        {
            return (HeightMapTerrain)_edit.CreateTerrain(TerrainType.HeightMap_Terrain, 64, 16, texture, _camera);
        }

        /// <summary>
        /// Every place sits at height 16 with no rotation and unit scale; only x and z vary.
        /// </summary>
        private static DecorationPlaceInfo At(float x, float z) => new DecorationPlaceInfo { Position = new Vector3(x, 16, z), Rotate = Quaternion.identity, Scale = Vector3.one };

        /// <summary>
        /// Wraps facade calls that answer once through a callback: start receives a setter, and
        /// frames are pumped until a non-null result arrives.
        /// </summary>
        private T Replace<T>(Action<Action<T>> start) where T : class
        {
            T result = null;
            start(r => result = r);
            Assert.True(ResFactoryTests.Frames(() => result != null));
            return result;
        }

        // Job 1: a map the editor saved, published as a resource, loads by its id through the resource factory.
        [Fact]
        public void LoadTerrainLoadsAPublishedMapByItsId()
        {
            // Four build strokes at block (16, 8, 16) make that block solid, which the check after
            // loading reads back.
            var voxels = (VoxelTerrain)_edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, 0, _camera);
            var top = new Vector3i(16, 8, 16);
            for (int i = 0; i < 4; i++) _edit.DoBuildBrush(voxels, BrushShape.Sphere, new Vector3(16, 8, 16) * voxels.GetUnit(), Vector3.one * 3, 1f);
            // The resource name carries the map extension that SaveTerrain writes, and its content
            // is the saved map's bytes.
            string id = Publish("hill.NewVoxelTerra", VoxelTerrainTests.SaveMap("hill"));

            TerrainMap loaded = null;
            bool done = false;
            _edit.LoadTerrain(id, _camera, map => { loaded = map; done = true; });
            Assert.True(ResFactoryTests.Frames(() => done));
            var terrain = Assert.IsType<VoxelTerrain>(loaded);
            // An iso value below zero means a solid block, so the built hill survived the publish
            // and load.
            Assert.True(terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(top), VoxelMap.BlockPosToLocalBlockPos(top)) < 0);
            Assert.Equal(RuntimeMode.Edit, terrain.GetMapRunTimeMode());
        }

        // Job 3 and its rules: a template loads by its json id (an unknown id fails); a decoration of a loaded id is
        // placed under the terrain, one of an id never loaded is not (a null in its slot); the scatter places
        // round(pi r^2 density) within the disc; removing a box takes away exactly the decorations inside it.
        [Fact]
        public void DecorationsArePlacedScatteredAndRemovedByBox()
        {
            string tree = PublishDecoration("Tree", "0,1,0,1");
            Assert.True(LoadDecoration(tree));
            // A random GUID was never published, so this load must fail.
            Assert.False(LoadDecoration(Guid.NewGuid().ToString()));
            var terrain = HeightMap();

            var one = _edit.AddDecoration(terrain, tree, At(4, 4));
            // Instances carry the "(Clone)" suffix, which is stripped before comparing with the
            // template name.
            Assert.Equal("Tree", one.name.Replace("(Clone)", ""));
            Assert.True(one.transform.IsChildOf(terrain.transform));
            var list = _edit.AddDecorations(terrain, new List<KeyValuePair<string, DecorationPlaceInfo>>
            {
                new KeyValuePair<string, DecorationPlaceInfo>("not-loaded", At(0, 0)),
                new KeyValuePair<string, DecorationPlaceInfo>(tree, At(-4, 4)),
            });
            // Answers keep the input's positions: an id never loaded leaves null in its slot
            // rather than being dropped, so list[1] is the tree at (-4, 4).
            Assert.Null(list[0]);
            Assert.Equal(new Vector3(-4, 16, 4), list[1].transform.position);

            // The scatter disc is centred at (-16, -16) with size 10, meaning radius 5, and a
            // density of 0.1 per square unit.
            var scattered = _edit.PlaceMultiPleDecoration(terrain, new Vector3(-16, 16, -16), new Vector3(10, 0, 10), new List<string> { tree }, 0.1f,
                new DecorationDirectionAndScale(0.8f, 1.2f, PlaceDirection.ParallelToAxisY));
            // π * 5² * 0.1 ≈ 7.85, which rounds to 8 trees.
            Assert.Equal((int)Math.Round(Math.PI * 25 * 0.1), scattered.Count);
            // The 0.01 of slack covers float error for trees that land exactly on the rim.
            Assert.All(scattered, o => Assert.InRange(Vector2.Distance(new Vector2(o.transform.position.x, o.transform.position.z), new Vector2(-16, -16)), 0, 5.01f));
            // The total counts the two trees placed one by one plus the scatter; Single also
            // asserts that only one terrain is listed.
            Assert.Equal(2 + scattered.Count, _edit.GetAllDecorationTotal().Single().decTotal);

            // The box spans x and z from -22 to -10, covering the whole disc (-21 to -11) but not
            // the trees at (4, 4) or (-4, 4).
            var removed = _edit.RemoveDecorations(terrain, new Vector3(-16, 16, -16), new Vector3(12, 40, 12));
            // Destroyed objects only compare equal to null after the frame ends, so one frame runs
            // first.
            PlayerLoopRunner.RunFrame();
            Assert.Equal(scattered.Count, removed.Count);
            Assert.All(removed, o => Assert.True(o == null));
            // The two survivors are sorted by descending x: (4, 4) first, then (-4, 4).
            Assert.Equal(new[] { one, list[1] }, _edit.GetRegionDecorations(terrain, Vector3.zero, new Vector3(64, 64, 64)).OrderBy(o => o.transform.position.x).Reverse());
        }

        // Job 3: area water fills a dug hollow (not flat ground), and the shown ocean takes the level set.
        [Fact]
        public void AreaWaterFillsADugHollowAndTheOceanTakesItsLevel()
        {
            var terrain = HeightMap();
            GameObject water;
            // Flat ground holds no water, so the first attempt fails.
            Assert.False(_edit.TryCreateAreaWater(terrain, new Vector3(19, 16, 16), out water));
            // Three dig strokes centred at (16, 16, 16) sink a hollow; the seed point at y = 12
            // then lies inside it.
            for (int i = 0; i < 3; i++) _edit.DoDigBrush(terrain, BrushShape.Sphere, new Vector3(16, 16, 16), Vector3.one * 8, 3f);
            Assert.True(_edit.TryCreateAreaWater(terrain, new Vector3(19, 12, 16), out water));
            float level;
            Assert.True(_edit.GetWaterHeight(terrain, 16, 16, out level));
            Assert.InRange(level, 0.1f, 16f);
            // The water height is looked up by x and z only; a point far outside the hollow has
            // none.
            Assert.False(_edit.GetWaterHeight(terrain, -20, -20, out level));

            // No ocean has been shown yet, so its level is null.
            Assert.Null(_edit.GetOceanLevel(terrain));
            _edit.ShowOcean(terrain);
            // The level is set only after ShowOcean, and the getter then returns exactly the value
            // that was set.
            Assert.True(_edit.SetOceanLevel(terrain, 10f));
            Assert.Equal(10f, _edit.GetOceanLevel(terrain));
        }

        // Job 5 and its rule: a replacement by json id answers per pair, in order (an id the terrain does not use
        // fails); the texture slot takes the new texture, and each decoration of the old template becomes the new one
        // in its place; then the new decorations take another template's materials.
        [Fact]
        public void TexturesDecorationsAndMaterialsAreReplacedByJsonId()
        {
            // Grass is loaded and becomes the terrain's texture; sand is only published, to serve
            // as the replacement.
            string grass = PublishTexture("Grass"), sand = PublishTexture("Sand");
            uint grassId = LoadTexture(grass);
            Assert.NotEqual(0u, grassId);
            // An unknown id comes back as 0 through the helper.
            Assert.Equal(0u, LoadTexture(Guid.NewGuid().ToString()));
            var terrain = HeightMap(grassId);
            string tree = PublishDecoration("Tree", "0,1,0,1"), bush = PublishDecoration("Bush", "0,0.5,0,1"), red = PublishDecoration("Red", "1,0,0,1");
            Assert.True(LoadDecoration(tree));
            _edit.AddDecorations(terrain, new List<KeyValuePair<string, DecorationPlaceInfo>>
                { new KeyValuePair<string, DecorationPlaceInfo>(tree, At(4, 4)), new KeyValuePair<string, DecorationPlaceInfo>(tree, At(-4, -4)) });

            // Answers follow the pair order: the random old id is not used by the terrain and
            // fails, while grass to sand succeeds.
            var textures = Replace<bool[]>(cb => _edit.ReplaceTextures(terrain, new List<KeyValuePair<string, string>>
                { new KeyValuePair<string, string>(Guid.NewGuid().ToString(), sand), new KeyValuePair<string, string>(grass, sand) }, cb));
            Assert.Equal(new[] { false, true }, textures);
            // The texture name reported at the origin is the json resource id, so sand alone is
            // now in use there.
            Assert.Equal(sand, _edit.GetTextureUseInTerrain(terrain, Vector3.zero).Single().name);

            // Bush was never loaded through LoadDecoration, yet the replacement succeeds, so
            // replacing by json id loads the new template itself.
            var decorations = Replace<bool[]>(cb => _edit.ReplaceDecorations(terrain, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(tree, bush) }, cb));
            Assert.Equal(new[] { true }, decorations);
            // The old trees are destroyed at the end of the frame, so one frame runs before
            // listing what remains.
            PlayerLoopRunner.RunFrame();
            var now = _edit.GetRegionDecorations(terrain, Vector3.zero, new Vector3(64, 64, 64));
            Assert.Equal(new[] { "Bush", "Bush" }, now.Select(o => o.name.Replace("(Clone)", "")));
            // The replacements keep the old positions, -4 and 4 on x.
            Assert.Equal(new[] { -4f, 4f }, now.Select(o => o.transform.position.x).OrderBy(x => x));

            var materials = Replace<bool[]>(cb => _edit.ReplaceDecorationsMaterials(terrain, new List<KeyValuePair<string, string>>
                { new KeyValuePair<string, string>(bush, red), new KeyValuePair<string, string>(tree, red) }, cb));
            // No trees are left after the previous step, so tree to red finds nothing and fails,
            // while bush to red succeeds.
            Assert.Equal(new[] { true, false }, materials);
            // now still holds the same bush objects, and their first material has taken Red's
            // colour.
            Assert.All(now, o => Assert.Equal(Color.red, o.GetComponentInChildren<MeshRenderer>().sharedMaterials[0].color));
        }

        // Job 4: a biome and a height map published as resources auto-create the terrain: progress runs to 1 before the
        // callback, and the biome's decorations are planted.
        [Fact]
        public void AutoCreateFromPublishedBiomeAndHeightMapPlantsItsDecorations()
        {
            string tree = PublishDecoration("Tree", "0,1,0,1");
            // The shipped biome file is reused with its empty decoration list swapped for one Tree
            // entry pointing at the published json id. The string match relies on the shipped
            // file's exact spacing.
            string biome = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "data/auto_create_terrain_data/AutoCreateTerrainParams.json"))
                .Replace("\"decorationParamsList\": []", "\"decorationParamsList\": [{ \"decorationName\": \"Tree\", \"jsonGuid\": \"" + tree
                    + "\", \"minScale\": 1, \"maxScale\": 1, \"parallelToHitNormal\": false, \"density\": 0.002, \"threshold\": 0, \"seed\": 1, \"terrainFeaturesIndexes\": [0] }]");
            string raw = Path.Combine(Path.GetTempPath(), "cone-" + Guid.NewGuid().ToString("N") + ".raw");
            // The 65x65 cone is written to a temp file, published, then deleted, so only the
            // resource copy is used.
            TerrainEditTests.WriteCone(raw, 65, 13107);
            string heightMap = Publish("cone.raw", File.ReadAllBytes(raw));
            File.Delete(raw);
            string biomeId = Publish("biome.json", Text(biome));

            var terrain = (HeightMapTerrain)_edit.CreateTerrain(TerrainType.HeightMap_Terrain, 64, 32, 0, _camera);
            var runner = new GameObject("runner").AddComponent<Runner>();
            var progress = new List<float>();
            bool? ok = null;
            // The completion callback appends -1 after the progress values, so the last two
            // entries show that progress reached 1 before completion.
            runner.StartCoroutine(_edit.AutoCreateTerrain(terrain, biomeId, heightMap, 64, success => { ok = success; progress.Add(-1); }, progress.Add));
            Assert.True(ResFactoryTests.Frames(() => ok != null));
            Assert.True(ok);
            Assert.Equal(new[] { 1f, -1f }, progress.Skip(progress.Count - 2));
            Assert.Contains(0.5f, progress);
            float top;
            Assert.True(terrain.TryGetHeight(Vector2.zero, out top));
            Assert.InRange(top, 25f, 26f);
            // The box is 200 high so that trees on the cone's slopes are included.
            var planted = _edit.GetRegionDecorations(terrain, Vector3.zero, new Vector3(64, 200, 64));
            Assert.NotEmpty(planted);
            Assert.All(planted, o => Assert.Equal("Tree", o.name.Replace("(Clone)", "")));
        }

        private class Runner : MonoBehaviour { }
    }
}
