using System;
using System.IO;
using TerrainEditPlugin;
using UnityEngine;
using VoxelTerrainCore;
using Xunit;

namespace Tests.TerrainEditPluginTests
{
    /// <summary>135's TerrainEdit facade over a 154 voxel terrain: made, sculpted with its brushes, saved and destroyed.</summary>
    public sealed class TerrainEditTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "terrain-edit-" + Guid.NewGuid().ToString("N"));
        private readonly TerrainEdit _edit;
        private readonly VoxelTerrain _terrain;

        public TerrainEditTests()
        {
            PlayerLoopRunner.ClearScene();
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            _edit = TerrainEdit.CreateInstance();
            _terrain = (VoxelTerrain)_edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, 0);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private float Ground(int x, int z)
        {
            for (int y = _terrain.MaxBY; y >= _terrain.MinBY; y--)
            {
                var block = new Vector3i(x, y, z);
                if (_terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block)) <= 0) return (y + 1) * VoxelMap.BlockSize;
            }
            return float.NaN;
        }

        [Fact]
        public void BuildBrushRaisesAndSmoothBrushLowersTheHill()
        {
            float flat = Ground(16, 16);
            Vector3 hill = new Vector3(16, 8, 16) * _terrain.GetUnit();
            for (int i = 0; i < 4; i++) _edit.DoBuildBrush(_terrain, BrushShape.Sphere, hill, Vector3.one * 3, 1f);
            float built = Ground(16, 16);
            Assert.True(built > flat);
            Assert.Equal(flat, Ground(4, 4));
            for (int i = 0; i < 4; i++) _edit.DoSmoothBrush(_terrain, BrushShape.Sphere, hill, Vector3.one * 4, 1f);
            Assert.InRange(Ground(16, 16), flat, built - 0.01f);
        }

        [Fact]
        public void SaveWritesMapAndConfigOnceAndDestroyRemovesTheTerrain()
        {
            Directory.CreateDirectory(_folder);
            string result;
            Assert.True(_edit.SaveTerrain(_terrain, _folder, "edited", out result));
            Assert.Equal(Path.Combine(_folder, "edited.assetbundle.config"), result);
            Assert.True(File.Exists(Path.Combine(_folder, "edited.NewVoxelTerra")));
            Assert.False(_edit.SaveTerrain(_terrain, _folder, "edited", out result));

            bool destroyed = false;
            _edit.DestroyTerrain(_terrain, () => destroyed = true);
            PlayerLoopRunner.RunFrame();
            Assert.True(destroyed);
            Assert.False(_edit.HasTerrain());
        }
    }
}
