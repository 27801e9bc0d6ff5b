using System;
using System.IO;
using System.Linq;
using UnityEngine;
using VoxelTerrainCore;
using Xunit;

namespace Tests.VoxelTerrainCoreTests
{
    /// <summary>154's voxel terrain: made by TerrainMgr, edited by ActionDataVoxel, meshed chunk by chunk from the voxels.</summary>
    public class VoxelTerrainTests : IDisposable
    {
        private readonly VoxelTerrain _terrain;

        public VoxelTerrainTests()
        {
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
    }
}
