/*
 * Exercises a TerrainEdit facade on a scene that the constructor clears and then fills with a main
 * camera and a new voxel terrain, so each test sculpts, saves, destroys, reloads, paints or
 * auto-creates terrain from a fresh start. The Ground helper reads the terrain block by block to
 * get a surface height, and the brush and load tests compare that height before and after.
 * Destroying a terrain and the auto-create coroutine finish only while frames are run through
 * PlayerLoopRunner, so those tests run frames before asserting. Files go into a per-instance
 * temporary folder, which Dispose deletes along with the scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TerrainEditPlugin;
using UnityEngine;
using VoxelTerrainCore;
using Xunit;

namespace Tests.TerrainEditPluginTests
{
    /// <summary>135's TerrainEdit facade over a 154 voxel terrain: made, sculpted with its brushes, saved, destroyed and
    /// loaded back; a height-map terrain auto-created from a biome file and a RAW height map.</summary>
    public sealed class TerrainEditTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) keeps parallel or repeated runs from
        /// sharing a folder. The folder is created only by the tests that write files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "terrain-edit-" + Guid.NewGuid().ToString("N"));
        private readonly TerrainEdit _edit;
        private readonly VoxelTerrain _terrain;

        public TerrainEditTests()
        {
            // Clearing first drops objects left by an earlier test. The camera is tagged
            // MainCamera so a Camera.main lookup finds it.
            PlayerLoopRunner.ClearScene();
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            _edit = TerrainEdit.CreateInstance();
            // The TerrainMap is cast to VoxelTerrain because the helpers read isovalues and
            // texture slots block by block.
            _terrain = (VoxelTerrain)_edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, 0);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            // Only some tests create the folder, hence the check. The recursive delete removes
            // saved maps, configs and RAW files.
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private float Ground(int x, int z)
        {
            // Scans the column from the top block down. The first block whose isovalue is at or
            // below zero counts as ground, and the helper returns its top face. For example, if
            // that block is at y = 7, the result is 8 * BlockSize. A column with no such block
            // gives NaN.
            for (int y = _terrain.MaxBY; y >= _terrain.MinBY; y--)
            {
                var block = new Vector3i(x, y, z);
                // Isovalues are stored per chunk, so the block position is split into chunk and
                // local coordinates.
                if (_terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block)) <= 0) return (y + 1) * VoxelMap.BlockSize;
            }
            return float.NaN;
        }

        [Fact]
        public void BuildBrushRaisesAndSmoothBrushLowersTheHill()
        {
            float flat = Ground(16, 16);
            // Converts block coordinates (16, 8, 16), the middle of the 32-block side, to world
            // units.
            Vector3 hill = new Vector3(16, 8, 16) * _terrain.GetUnit();
            for (int i = 0; i < 4; i++) _edit.DoBuildBrush(_terrain, BrushShape.Sphere, hill, Vector3.one * 3, 1f);
            float built = Ground(16, 16);
            Assert.True(built > flat);
            // A column twelve blocks from the centre keeps its height, so the brush only acts
            // locally.
            Assert.Equal(flat, Ground(4, 4));
            for (int i = 0; i < 4; i++) _edit.DoSmoothBrush(_terrain, BrushShape.Sphere, hill, Vector3.one * 4, 1f);
            // The wider smooth brush lowers the peak but never below the original flat ground.
            Assert.InRange(Ground(16, 16), flat, built - 0.01f);
        }

        [Fact]
        public void SaveWritesMapAndConfigOnceAndDestroyRemovesTheTerrain()
        {
            Directory.CreateDirectory(_folder);
            string result;
            // The first save succeeds and reports the config path. The map itself is written as a
            // separate file beside it.
            Assert.True(_edit.SaveTerrain(_terrain, _folder, "edited", out result));
            Assert.Equal(Path.Combine(_folder, "edited.assetbundle.config"), result);
            Assert.True(File.Exists(Path.Combine(_folder, "edited.NewVoxelTerra")));
            // A second save under the same name returns false, so an existing save is not written
            // over.
            Assert.False(_edit.SaveTerrain(_terrain, _folder, "edited", out result));

            bool destroyed = false;
            _edit.DestroyTerrain(_terrain, () => destroyed = true);
            // The destroy callback has run by the time this frame is done, which the next
            // assertion checks.
            PlayerLoopRunner.RunFrame();
            Assert.True(destroyed);
            Assert.False(_edit.HasTerrain());
        }

        private uint LoadTexture(string resourceId)
        {
            uint id = 0;
            bool done = false;
            // The callback must have run before LoadTexture returns. A failed load maps to 0,
            // which the tests read as "no texture".
            _edit.LoadTexture(resourceId, (ok, textureId) => { done = true; id = ok ? textureId : 0; });
            Assert.True(done);
            return id;
        }

        private int TextureAt(int x, int y, int z)
        {
            // Passed by ref, so the terrain writes the block's texture slot into it.
            int index = -1;
            var block = new Vector3i(x, y, z);
            _terrain.GetBlockTextureIndex(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block), ref index);
            return index;
        }

        // Job 1: a terrain with no texture saves an empty material list, which its config reader takes; the map
        // loads back with its ground where it was (the extent it was saved with).
        [Fact]
        public void ASavedTerrainLoadsBackLocallyWithItsGround()
        {
            Vector3 hill = new Vector3(16, 8, 16) * _terrain.GetUnit();
            for (int i = 0; i < 4; i++) _edit.DoBuildBrush(_terrain, BrushShape.Sphere, hill, Vector3.one * 3, 1f);
            float built = Ground(16, 16), flat = Ground(4, 4);
            Directory.CreateDirectory(_folder);
            string config;
            Assert.True(_edit.SaveTerrain(_terrain, _folder, "edited", out config));
            bool destroyed = false;
            _edit.DestroyTerrain(_terrain, () => destroyed = true);
            PlayerLoopRunner.RunFrame();
            Assert.True(destroyed);

            bool? ok = null;
            TerrainMap loaded = null;
            // ok is nullable, so Assert.True(ok) also fails if the callback never ran.
            _edit.LoadLocalTerrain(config, (success, map) => { ok = success; loaded = map; });
            Assert.True(ok);
            var voxels = (VoxelTerrain)loaded;
            // Repeats Ground on the loaded terrain, walking the diagonal where z equals x. So
            // ground(16) reads the same column as Ground(16, 16).
            Func<int, float> ground = x =>
            {
                for (int y = voxels.MaxBY; y >= voxels.MinBY; y--)
                {
                    var block = new Vector3i(x, y, x);
                    if (voxels.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block)) <= 0) return (y + 1) * VoxelMap.BlockSize;
                }
                return float.NaN;
            };
            Assert.Equal(built, ground(16));
            Assert.Equal(flat, ground(4));
        }

        // Job 2: dig lowers the ground under the brush only; paint gives the blocks under it the texture's slot.
        [Fact]
        public void DigLowersAndPaintTexturesOnlyUnderTheBrush()
        {
            uint grass = LoadTexture("textures/grass.png"), rock = LoadTexture("textures/rock.png");
            Assert.NotEqual(0u, rock);
            // Grass becomes the applied texture before sculpting, so rock is a different slot for
            // the paint check below.
            MaterialMgr.Instance.ApplyTextureByID(grass);
            float flat = Ground(16, 16);
            for (int i = 0; i < 2; i++) _edit.DoDigBrush(_terrain, BrushShape.Sphere, new Vector3(12, 7, 16) * _terrain.GetUnit(), Vector3.one * 3, 1f);
            Assert.True(Ground(12, 16) < flat);
            // Column 20 is eight blocks from the dig centre and keeps the flat height.
            Assert.Equal(flat, Ground(20, 16));

            _edit.DoPaintBrush(_terrain, BrushShape.Sphere, new Vector3(20, 7, 16) * _terrain.GetUnit(), Vector3.one * 4, rock, 1f);
            int slot = MaterialMgr.Instance.GetTextureIndexByTextureID(rock);
            Assert.NotEqual(MaterialMgr.Instance.GetTextureIndexByTextureID(grass), slot);
            Assert.Equal(slot, TextureAt(20, 7, 16));
            // A block far from the paint centre does not get the rock slot.
            Assert.NotEqual(slot, TextureAt(4, 7, 4));
        }

        /// <summary>
        /// Writes an n×n grid of 16-bit little-endian samples shaped as a cone. The height is peak
        /// * clamp01(1 - 2.5 r), where r is the distance from the centre as a fraction of the side,
        /// so it reaches zero at r = 0.4. For n = 65 and peak 13107, sample (32, 32) has r ≈ 0.0109
        /// and a factor of about 0.973, giving 12750.
        /// </summary>
        internal static void WriteCone(string path, int n, ushort peak)
        {
            var bytes = new byte[n * n * 2];
            for (int y = 0, i = 0; y < n; y++)
                for (int x = 0; x < n; x++, i += 2)
                {
                    // Dividing by 2f puts the centre between samples when n is odd, for example at
                    // 32.5 when n is 65.
                    float dx = (x - n / 2f) / n, dy = (y - n / 2f) / n;
                    ushort v = (ushort)(peak * Mathf.Clamp01(1f - 2.5f * Mathf.Sqrt(dx * dx + dy * dy)));
                    // The low byte comes first, which is little-endian order.
                    bytes[i] = (byte)(v & 0xff); bytes[i + 1] = (byte)(v >> 8);
                }
            File.WriteAllBytes(path, bytes);
        }

        // Job 4: the biome file that ships with the part and a RAW height map fill a new height-map terrain; progress
        // climbs to 1 before the callback; the heights follow the map and the biome's features choose the textures.
        [Fact]
        public void AutoCreateFromABiomeFileAndARawHeightMapReportsProgressToTheEnd()
        {
            Directory.CreateDirectory(_folder);
            string raw = Path.Combine(_folder, "cone.raw");
            WriteCone(raw, 65, 13107); // 25.6 m at the top
            string biome = Path.Combine(Application.streamingAssetsPath, "data/auto_create_terrain_data/AutoCreateTerrainParams.json");
            var runner = new GameObject("runner").AddComponent<Runner>();
            var progress = new List<float>();
            bool? ok = null;
            TerrainMap terrain = null;
#pragma warning disable 618
            // StartCoroutine needs a MonoBehaviour, so a throwaway Runner hosts the coroutine. The
            // success callback appends -1 to the progress list, marking where it ran relative to
            // the progress reports.
            runner.StartCoroutine(_edit.AutoCreateTerrainWithFile(TerrainType.HeightMap_Terrain, 64, 32, "textures/grass.png", biome, raw,
                (success, map) => { ok = success; terrain = map; progress.Add(-1); }, progress.Add));
#pragma warning restore 618
            // Runs up to 200 frames and stops as soon as the callback has set ok.
            for (int i = 0; i < 200 && ok == null; i++) PlayerLoopRunner.RunFrame();
            Assert.True(ok);
            Assert.Equal(new[] { 1f, -1f }, progress.Skip(progress.Count - 2));
            // Checks that progress never decreases, up to but not including the -1 marker.
            for (int i = 1; i < progress.Count - 1; i++) Assert.True(progress[i] >= progress[i - 1]);
            var heights = Assert.IsType<HeightMapTerrain>(terrain);
            float top, side;
            Assert.True(heights.TryGetHeight(new Vector2(0, 0), out top));
            // A point 12 units out along x must lie at least 5 units below the peak.
            Assert.True(heights.TryGetHeight(new Vector2(-12, 0), out side));
            Assert.InRange(top, 25f, 26f);
            Assert.True(side < top - 5);
            // Single() also asserts that exactly one texture is used at that point.
            Func<float, string> texture = x => _edit.GetTextureUseInTerrain(terrain, new Vector3(x, 0, 0)).Single().name;
            Assert.Equal("rock", texture(0));
            Assert.Equal("grass", texture(-30));
        }

        // A rule configuration becomes a biome whose soil features take their soils' textures and whose plant
        // features take their plants' decorations, with the plants' noise settings.
        [Fact]
        public void ARuleConfigurationConvertsToABiomeWithItsLinks()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "rules.json");
            // Two soils (grass and rock) and one plant, with a rule that lists the soils in the
            // order s2, s1.
            File.WriteAllText(file, "{ \"SoilList\": [{ \"SoilCode\": \"s1\", \"TextureName\": \"grass\" }, { \"SoilCode\": \"s2\", \"TextureName\": \"rock\" }],"
                + " \"VegetationList\": [{ \"VegetationCode\": \"v1\", \"DecorationName\": \"pine\", \"Persistence\": 0.3, \"Lacunarity\": 3 }],"
                + " \"RuleList\": [{ \"RuleName\": \"r\", \"SoilCodes\": [\"s2\", \"s1\"], \"VegetationCodes\": [\"v1\"] }] }");
            // The ".none" suffix names no file in the fresh folder. NewFileThansformToOld then
            // fills the object from the rule file.
            var converted = TerrainEditPlugin.AutoCreateTerrain.AutoCreateTerrainParams.CreateWithFile(file + ".none");
            converted.NewFileThansformToOld(file);
            var features = converted.Biomes.Single().TerrainFeaturesList;
            // The first two features each hold one texture index, 0 and 1 in that order, each with
            // proportion 1. The third feature holds decoration index 0.
            Assert.Equal(new[] { 0, 1 }, features.Take(2).Select(f => f.TextureParamsIndexList.Single()));
            Assert.All(features.Take(2), f => Assert.Equal(1f, f.TextureProportionValueList.Single()));
            Assert.Equal(0, features[2].DecorationParamsIndexList.Single());
            var pine = converted.Biomes.Single().DecorationParamsList.Single();
            Assert.Equal(new[] { 0.3f, 3f }, new[] { pine.Persistence, pine.Lacunarity });
        }

        // A biome file, old layout or versioned, gives its decorations the noise settings it holds.
        [Fact]
        public void ABiomeFileKeepsItsDecorationsNoiseSettings()
        {
            // The same biome list is used in both layouts, so any difference in the result comes
            // only from the wrapper.
            string biomes = "\"biomeList\": [{ \"biomeName\": \"b\", \"decorationParamsList\": [{ \"decorationName\": \"pine\", \"jsonGuid\": \"p\", \"minScale\": 1,"
                + " \"maxScale\": 1, \"parallelToHitNormal\": false, \"density\": 1, \"threshold\": 0, \"seed\": 1, \"persistence\": 0.3, \"lacunarity\": 3 }] }]";
            // The first layout has no terrainVersion field; the second declares one.
            foreach (string json in new[] { "{ " + biomes + " }", "{ \"terrainVersion\": \"1.0\", " + biomes + " }" })
            {
                var pine = TerrainEditPlugin.AutoCreateTerrain.AutoCreateTerrainParams.CreateWithString(json).Biomes.Single().DecorationParamsList.Single();
                Assert.Equal(new[] { 0.3f, 3f }, new[] { pine.Persistence, pine.Lacunarity });
            }
        }

        /// <summary>
        /// Exists only to host the auto-create coroutine.
        /// </summary>
        private class Runner : MonoBehaviour { }
    }
}
