using System;
using System.IO;
using System.Linq;
using UnityEngine;
using GarreLor;
using Newtonsoft.Json.Linq;
using ResTransfer;
using ResTransfer.UserCenter;
using Tests.GarreLorTests;
using VoxelTerrainCore;
using Xunit;

namespace Tests.VoxelTerrainCoreTests
{
    /// <summary>154's voxel terrain: made by TerrainMgr, edited by ActionDataVoxel, meshed chunk by chunk from the voxels.</summary>
    [Collection("ResTransfer")]
    public class VoxelTerrainTests : IDisposable
    {
        private readonly VoxelTerrain _terrain;
        private readonly ResPlatformFixture _platform;
        private readonly string _cache = Path.Combine(Path.GetTempPath(), "terrain-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public VoxelTerrainTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainMgr.Instance.Init();
            var info = new TerraSetInfo { TerraSize = new Vector3(32, 16, 32), terrainType = TerrainType.Voxel_Terrain, m_lFillAreaList = new System.Collections.Generic.List<FillAreaInfo>() };
            _terrain = (VoxelTerrain)TerrainMgr.Instance.CreateTerrain(info);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        private static float Iso(VoxelTerrain t, Vector3i block)
        {
            return t.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block));
        }

        private static int Vertices(VoxelTerrain t)
        {
            return t.voxelMap.Chunks.Where(c => c.renderObject != null).Sum(c => c.renderObject.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        }

        // Job 3: a build brush turns air above the ground into ground, and the changed chunks get new meshes.
        [Fact]
        public void ABuildBrushRaisesTheGroundAndRebuildsTheMesh()
        {
            var top = new Vector3i(16, 8, 16);
            Assert.True(Iso(_terrain, top) > 0);
            var before = Vertices(_terrain);
            Assert.True(before > 0);

            new ActionDataVoxel(new DummyActionRecorder(), top, Vector3.one * 4, 0, ActionDataType.Build, BrushShape.Sphere).Do(_terrain);

            Assert.True(Iso(_terrain, top) < 0);
            Assert.Equal(0, _terrain.DirtyChunkCount);
            Assert.NotEqual(before, Vertices(_terrain));
        }
    
        // The mesh rule: the ground's top is one flat surface where the iso values cross zero (between blocks 7 and 8,
        // of 0.5 units: y = 3.75), across all four chunks; the map's sides and bottom close the solid below it.
        [Fact]
        public void FlatGroundMeshesAtTheGroundLevelInEveryChunk()
        {
            var top = _terrain.voxelMap.Chunks.Where(c => c.renderObject != null)
                .SelectMany(c => c.renderObject.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => v + c.ChunkWorldPosition))
                .Where(v => v.x > 1 && v.x < 15 && v.z > 1 && v.z < 15 && v.y > 0).ToList();
            Assert.True(top.Count > 400);
            Assert.All(top, v => Assert.InRange(v.y, 3.7f, 3.8f));
            Assert.Equal(4, top.Select(v => VoxelMap.BlockPosToChunkPos(VoxelMap.WorldPosToBlockPosFloor(v))).Distinct().Count());
        }

        // The rebuild rule: an edit on a chunk's face changes what the neighbour's mesh reads across it, so the neighbour
        // is rebuilt too; a chunk away from the edit keeps its mesh.
        [Fact]
        public void AnEditOnAChunkFaceRebuildsTheNeighbourToo()
        {
            Func<Vector3i, Mesh> meshOf = pos => _terrain.GetChunkEx(pos).renderObject.GetComponent<MeshFilter>().sharedMesh;
            var left = meshOf(new Vector3i(0, 0, 0));
            var right = meshOf(new Vector3i(1, 0, 0));
            var far = meshOf(new Vector3i(0, 0, 1));

            var edge = new Vector3i(16, 8, 4); // the first block of chunk (1,0,0), on its face to chunk (0,0,0)
            _terrain.SetBlockIsoValue(VoxelMap.BlockPosToChunkPos(edge), VoxelMap.BlockPosToLocalBlockPos(edge), -1, 0);
            Assert.Equal(2, _terrain.DirtyChunkCount); // (1,0,0) and (0,0,0)
            _terrain.UpdateVoxelMap(false, false);

            Assert.NotSame(right, meshOf(new Vector3i(1, 0, 0)));
            Assert.NotSame(left, meshOf(new Vector3i(0, 0, 0)));
            Assert.Same(far, meshOf(new Vector3i(0, 0, 1)));
            Assert.True(meshOf(new Vector3i(0, 0, 0)).vertices.Any(v => v.y > 4f));
        }

        // Dig is the build's reverse: the blocks in the brush turn to air and the ground is lower there.
        [Fact]
        public void ADigBrushTakesGroundAway()
        {
            var below = new Vector3i(10, 6, 10);
            Assert.True(Iso(_terrain, below) < 0);
            new ActionDataVoxel(new DummyActionRecorder(), new Vector3i(10, 7, 10), Vector3.one * 4, 0, ActionDataType.Dig, BrushShape.Sphere).Do(_terrain);
            Assert.True(Iso(_terrain, below) > 0);
            var chunk = _terrain.GetChunkEx(new Vector3i(0, 0, 0));
            Assert.True(chunk.renderObject.GetComponent<MeshFilter>().sharedMesh.vertices.Any(v => v.y < 3.5f));
        }

        // Area water seeded in chunk (0, 0, 0) spreads over the dug pit, as it does in any other chunk.
        [Fact]
        public void AnAreaWaterInTheFirstChunkFillsThePit()
        {
            new ActionDataVoxel(new DummyActionRecorder(), new Vector3i(10, 7, 10), Vector3.one * 4, 0, ActionDataType.Dig, BrushShape.Sphere).Do(_terrain);
            var water = new AreaWater();
            Assert.Equal(AreaWaterHelper.GenerateAreaWaterResult.SUCCESS, new AreaWaterHelper().TryGenerateAreaWater(_terrain, new Vector3i(10, 6, 10), 1f, water));
            AreaWaterManager._Instance.DelAllAreaWater();
            Assert.Contains(new Vector3i(11, 6, 10), water._area);
        }

        // Turning all colliders on or off reaches every shown area of a height-map terrain at once, the view unmoved.
        [Fact]
        public void TurningOnAllCollidersReachesEveryHeightMapArea()
        {
            var heights = TerrainMgr.Instance.CreateTerrain(new TerraSetInfo { TerraSize = new Vector3(64, 16, 64), terrainType = TerrainType.HeightMap_Terrain });
            var areas = heights.GetComponentsInChildren<MeshFilter>().Where(f => f.name.StartsWith("HeightMapArea")).ToList();
            Assert.NotEmpty(areas);
            Assert.All(areas, a => Assert.Null(a.GetComponent<MeshCollider>()));
            TerrainMgr.Instance.SetUseAllCollider(true);
            Assert.All(areas, a => Assert.NotNull(a.GetComponent<MeshCollider>()));
            // A rebuilt area's collider takes the new mesh; turning colliders off removes them.
            TerrainMgr.Instance.SetUseAllCollider(true);
            Assert.All(areas, a => Assert.Same(a.sharedMesh, a.GetComponent<MeshCollider>().sharedMesh));
            TerrainMgr.Instance.SetUseAllCollider(false);
            PlayerLoopRunner.RunFrame();
            Assert.All(areas, a => Assert.Null(a.GetComponent<MeshCollider>()));
        }

        // Job 5: the cloud resources of a category are browsed a page at a time; only released ones are listed, and a page
        // of one still reaches each released resource behind unreleased ones.
        [Fact]
        public void BrowsingPagesReachesEveryReleasedResource()
        {
            string category = "c" + Guid.NewGuid().ToString("N");
            var released = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            foreach (var (id, status) in new[] { (Guid.NewGuid().ToString(), "CREATED"), (released[0], "ONLINE"), (Guid.NewGuid().ToString(), "CREATED"), (released[1], "ONLINE") })
                _platform.Send("POST", _platform.ResHost + "/v0.6/assets/" + id, new JObject
                {
                    ["title"] = status, ["life_cycle"] = new JObject { ["status"] = status },
                    ["categories"] = new JObject { ["RE"] = new JArray(new JObject { ["taxoncode"] = category }) },
                    ["coverages"] = new JArray(new JObject { ["target_type"] = "Org", ["target"] = "nd", ["strategy"] = "OWNER" }),
                });
            UsePlatform(_platform, _cache);

            var listed = new System.Collections.Generic.List<string>();
            bool next = true;
            for (int offset = 0; next && offset < 4; offset++)
            {
                System.Collections.Generic.List<ResourceData> page = null;
                AssetBundleLoader.Instance.GetDownLoadResource().LoadResourceDataByCategoryCoverage(category, null, offset, 1, (list, more) => { page = list; next = more; });
                Assert.True(ResFactoryTests.Frames(() => page != null));
                listed.AddRange(page.Select(r => r.guid));
            }
            Assert.False(next);
            Assert.Equal(released.OrderBy(id => id), listed.OrderBy(id => id));
        }

        /// <summary>Saves the terrain as a map file beside the program (the config keeps the map's path relative to it) and returns its bytes.</summary>
        internal static byte[] SaveMap(string name)
        {
            string root = Path.GetDirectoryName(Application.dataPath);
            string folder = Path.Combine(root, "terrain-tests-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            try
            {
                string map = null;
                TerrainMgr.Instance.SaveToFile(folder, folder, name, files => map = files[0]);
                return File.ReadAllBytes(map);
            }
            finally { Directory.Delete(folder, true); }
        }

        /// <summary>Points 110's and 151's clients at the platform's stand-in, as the host does.</summary>
        internal static void UsePlatform(ResPlatformFixture platform, string cache)
        {
            string server = platform.ResHost.Substring(0, platform.ResHost.Length - 3);
            ResTransferCompontent.Instance.Init(platform.ResHost, server + "cs", server + "uc", "", "", cache, null);
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("tests-token", DateTime.Now, "tests-key", "tester"));
            ResFactory.Instance.Init(platform.CsHost, platform.ResHost, cache, false, "tests");
        }

        // Jobs 2 and 1: a saved map, published as a resource, loads back by its id with the same voxels and meshes.
        [Fact]
        public void ASavedMapLoadsBackByItsResourceId()
        {
            var top = new Vector3i(16, 8, 16);
            new ActionDataVoxel(new DummyActionRecorder(), top, Vector3.one * 4, 0, ActionDataType.Build, BrushShape.Sphere).Do(_terrain);
            byte[] map = SaveMap("bump");
            string id = Guid.NewGuid().ToString();
            _platform.Publish(id, "bump.NewVoxelTerra", map);
            PlayerLoopRunner.ClearScene();
            UsePlatform(_platform, _cache);

            bool? ok = null;
            GameObject loaded = null;
            TerrainMgr.Instance.LoadPlayModeTerrain(id, null, null, (success, go) => { ok = success; loaded = go; });
            Assert.True(ResFactoryTests.Frames(() => ok != null));
            Assert.True(ok);
            var terrain = loaded.GetComponent<VoxelTerrain>();
            Assert.Equal(RuntimeMode.Play, terrain.GetMapRunTimeMode());
            Assert.True(Iso(terrain, top) < 0);
            Assert.True(Iso(terrain, new Vector3i(2, 8, 2)) > 0);
            Assert.True(Vertices(terrain) > 0);
        }

        // A map whose file cannot be downloaded ends its load with a failure rather than leaving it waiting.
        [Fact]
        public void AMapWhoseFileIsMissingFailsToLoad()
        {
            string id = Guid.NewGuid().ToString();
            _platform.Publish(id, "gone.NewVoxelTerra", new byte[1], upload: false);
            UsePlatform(_platform, _cache);
            bool? ok = null;
            TerrainMgr.Instance.LoadPlayModeTerrain(id, null, null, (success, go) => ok = success);
            Assert.True(ResFactoryTests.Frames(() => ok != null));
            Assert.False(ok);
        }
    }
}
