using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelTerrainCore;
using VoxTerrainLogic;
using Xunit;

namespace Tests.VoxTerrainLogicTests
{
    /// <summary>155's terrain editor over a 154 voxel terrain: brushes dragged over frames, strokes recorded for undo and redo.</summary>
    public class VoxTerrainLogicTests : System.IDisposable
    {
        private readonly VoxelTerrain _terrain;
        private static readonly Vector3i Hill = new Vector3i(16, 8, 16);

        public VoxTerrainLogicTests()
        {
            PlayerLoopRunner.ClearScene();
            _terrain = NewEditor();
        }

        /// <summary>A main camera, a 32 x 16 x 32 voxel terrain and the editor over it (build brush of size 2, texture 1,
        /// no undo history).</summary>
        internal static VoxelTerrain NewEditor()
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainMgr.Instance.Init();
            var info = new TerraSetInfo { TerraSize = new Vector3(32, 16, 32), terrainType = TerrainType.Voxel_Terrain, m_lFillAreaList = new List<FillAreaInfo>() };
            var terrain = (VoxelTerrain)TerrainMgr.Instance.CreateTerrain(info);
            new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            Builder.CreateInstance();
            Builder.Instance.CurrTerraTextureID = 1;
            BrushManager.Instance.Brush3D.Size = 2;
            UndoRedo.singleton.Clear();
            return terrain;
        }

        public void Dispose()
        {
            UndoRedo.singleton.Clear();
            PlayerLoopRunner.ClearScene();
        }

        private float Iso(int x, int y, int z)
        {
            var b = new Vector3i(x, y, z);
            return _terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(b), VoxelMap.BlockPosToLocalBlockPos(b));
        }

        private float[] Column(int x, int z)
        {
            return Enumerable.Range(_terrain.MinBY, _terrain.MaxBY - _terrain.MinBY + 1).Select(y => Iso(x, y, z)).ToArray();
        }

        /// <summary>The host's drag: each frame the brush is shown and applied at the hit point; letting go records the stroke.</summary>
        private static void Stroke(Brush brush, float strength, int frames)
        {
            var point = VoxelMap.BlockPosToWorldPos(Hill) + Vector3.one * (VoxelMap.BlockSize / 2);
            brush.Init();
            Builder.Instance.Strength = strength;
            for (int i = 0; i < frames; i++)
            {
                PlayerLoopRunner.RunFrame();
                Builder.Instance.m_hitPos = point;
                brush.ShowBrush(point, Vector3.up);
                brush.DoBrush(VoxelMap.WorldPosToBlockPosFloor(point));
            }
            Builder.Instance.AddRedoUndoRecord();
        }

        // Job 1: the build brush turns the air above the ground under it into ground, frame by frame, and only there.
        [Fact]
        public void TheBuildBrushRaisesTheVoxelsUnderIt()
        {
            Assert.True(Iso(16, 9, 16) > 0);
            Stroke(new BuildVoxelBrush(), 6, 20);
            Assert.True(Iso(16, 9, 16) < 0);
            Assert.True(Iso(16, 10, 16) < 0);
            Assert.True(Iso(22, 9, 16) > 0);
            Assert.Equal(Column(22, 16), Column(10, 10));
        }

        // The smooth rule: each block moves towards its neighbours' mean, so the raised hill's top comes down and the
        // ground beside it comes up.
        [Fact]
        public void TheSmoothBrushEvensTheHillOut()
        {
            Stroke(new BuildVoxelBrush(), 6, 20);
            float top = Iso(16, 10, 16), foot = Iso(18, 8, 16);
            Stroke(new SmoothVoxelBrush(), 120, 10);
            Assert.True(Iso(16, 10, 16) > top);
            Assert.True(Iso(18, 8, 16) < foot);
        }

        // Job 3: a whole drag is one command; undo takes the strokes back newest first, to the exact voxels before each,
        // and redo puts them back in their order.
        [Fact]
        public void UndoAndRedoTakeWholeStrokesBackAndForthInOrder()
        {
            var before = Column(16, 16);
            Stroke(new BuildVoxelBrush(), 6, 20);
            var raised = Column(16, 16);
            Stroke(new SmoothVoxelBrush(), 120, 10);
            var smoothed = Column(16, 16);
            Assert.Equal(new[] { EM_CommandSource.eCS_Planar, EM_CommandSource.eCS_Smooth }, UndoRedo.singleton.undoCommands.Select(c => c.source).ToArray());

            UndoRedo.singleton.Undo(1);
            Assert.Equal(raised, Column(16, 16));
            UndoRedo.singleton.Undo(1);
            Assert.Equal(before, Column(16, 16));
            Assert.Equal(0, _terrain.DirtyChunkCount);

            UndoRedo.singleton.Redo(1);
            Assert.Equal(raised, Column(16, 16));
            UndoRedo.singleton.Redo(1);
            Assert.Equal(smoothed, Column(16, 16));
        }

        // Job 2: the light tool makes the chosen light where the ground is clicked, 2 units above the hit.
        [Fact]
        public void TheLightToolMakesALightAboveTheClick()
        {
            Builder.Instance.EditModeType = EditMode.LightMode;
            Builder.Instance.ActionType = ActionDataType.PointLight;
            GameObject light = null;
            Builder.Instance.DoAction(new Vector3(4, 4, 8), new Vector3i(8, 8, 16), ref light);
            Assert.NotNull(light);
            Assert.Equal(new Vector3(4, 6, 8), light.transform.position);
            Assert.Equal(UnityEngine.LightType.Point, light.GetComponent<Light>().type);
        }

        // Job 4: the area-water tool fills a dug pit with water and records it; undo takes the water away.
        [Fact]
        public void TheAreaWaterToolFillsAPitAndUndoRemovesTheWater()
        {
            Stroke(new DigVoxelBrush(), 6, 20);
            UndoRedo.singleton.Clear();
            var tool = AreaWaterController._Instance;
            // The tool's click starts this coroutine; it is stepped through here (its 0.2 s wait included).
            var create = tool.StartCreateAreaWater(new Vector3i(16, 6, 16));
            while (create.MoveNext()) { }
            var water = AreaWaterManager._Instance._AreaWaters.Values.Single();
            Assert.True(water._area.Count > 0 && water._area.All(b => b.y == 6 && System.Math.Abs(b.x - 16) <= 2 && System.Math.Abs(b.z - 16) <= 2));
            Assert.Equal(EM_CommandSource.eCS_AreaWater, UndoRedo.singleton.undoCommands.Single().source);

            UndoRedo.singleton.Undo(1);
            PlayerLoopRunner.RunFrame();
            Assert.Empty(AreaWaterManager._Instance._AreaWaters);
        }

        // Job 5: the decoration search matches the keyword with its other characters dropped, and keeps the last
        // five keywords as its history.
        [Fact]
        public void TheDecorationSearchMatchesAndKeepsTheLastFiveKeywords()
        {
            var search = SearchManager.Instance;
            search.SetDecorationData(new[] { "rock", "big rock", "pine" }.Select(n => new DecData { name = n, guid = n }).ToList());
            Assert.Equal(new[] { "rock", "big rock" }, search.GetDecorationData("ro-ck!").Select(d => d.name));
            foreach (var k in new[] { "k1", "k2", "k3", "k4", "k5", "k6" }) search.GetDecorationData(k);
            Assert.Equal(new[] { "k2", "k3", "k4", "k5", "k6" }, search.GetHistoryRecord(SearchType.Decoration));
        }

        private class Step : ICommand
        {
            public static readonly List<string> Log = new List<string>();
            private readonly string name;
            public Step(string name) { this.name = name; }
            public override void Execute() { Log.Add("do " + name); }
            public override void UnExecute() { Log.Add("undo " + name); }
        }

        // The stack bound: past 50 commands the oldest is dropped and can no longer be undone.
        [Fact]
        public void TheUndoStackKeepsTheLast50Commands()
        {
            Step.Log.Clear();
            for (int i = 1; i <= 51; i++) UndoRedo.singleton.AddCommand(new Step("s" + i));
            Assert.Equal(50, UndoRedo.singleton.undoCommands.Count);

            UndoRedo.singleton.Undo(60);
            Assert.Equal(50, Step.Log.Count);
            Assert.Equal("undo s51", Step.Log.First());
            Assert.Equal("undo s2", Step.Log.Last());
            Assert.Equal(50, UndoRedo.singleton.redoCommands.Count);
        }

        // A new edit after an undo keeps the undone branch: undoing the new edit brings that branch back to redo.
        [Fact]
        public void AnEditAfterUndoKeepsTheUndoneBranchForRedo()
        {
            Step.Log.Clear();
            var b = new Step("b");
            UndoRedo.singleton.AddCommand(new Step("a"));
            UndoRedo.singleton.AddCommand(b);
            UndoRedo.singleton.Undo(1);
            UndoRedo.singleton.AddCommand(new Step("c"));
            Assert.Empty(UndoRedo.singleton.redoCommands);

            UndoRedo.singleton.Undo(1);
            Assert.Equal(new[] { "undo b", "undo c" }, Step.Log);
            Assert.Same(b, UndoRedo.singleton.redoCommands.Single());

            // Undoing past the branch and redoing comes back to the newer edit, not the old branch.
            UndoRedo.singleton.Undo(1);
            UndoRedo.singleton.Redo(3);
            Assert.Equal(new[] { "undo b", "undo c", "undo a", "do a", "do c" }, Step.Log);
        }

        // A further edit after the new edit was undone replaces it: Redo does not replay the undone edit.
        [Fact]
        public void AnEditAfterUndoingTheNewEditIsNotFollowedByItsRedo()
        {
            Step.Log.Clear();
            UndoRedo.singleton.AddCommand(new Step("a"));
            UndoRedo.singleton.Undo(1);
            UndoRedo.singleton.AddCommand(new Step("b"));
            UndoRedo.singleton.Undo(1);
            UndoRedo.singleton.AddCommand(new Step("c"));
            UndoRedo.singleton.Redo(1);
            Assert.Equal(new[] { "undo a", "undo b" }, Step.Log);
            Assert.Single(UndoRedo.singleton.undoCommands);
        }
    }
}
