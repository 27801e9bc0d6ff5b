using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using VoxelTerrainCore;
using VoxTerrainLogic;
using Xunit;

namespace Tests.VoxTerrainLogicTests
{
    /// <summary>
    /// 155's tools that find their target under the mouse by physics rays (decorations, lights, area water, material
    /// replace), the area tool, the weather template, the searches and the dialogs, on a 154 voxel terrain (ground at 4
    /// units) with the editor's layers, seen from a camera above it.
    /// </summary>
    public class VoxTerrainToolsTests : IDisposable
    {
        private static readonly TerrainLayer[] Layers = { TerrainLayer.VoxelTerrain_Map, TerrainLayer.VoxelTerrain_Decoration, TerrainLayer.VoxelTerrain_Light, TerrainLayer.VoxelTerrain_Face };
        private readonly VoxelTerrain _terrain;
        // A template is kept for its id once set (and goes with the scene): each test has its own.
        private readonly string _rock = "rock-" + Guid.NewGuid().ToString("N");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "voxtools-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public VoxTerrainToolsTests()
        {
            PlayerLoopRunner.ClearScene();
            // The host hands the editor's project layers to 154 before it makes the terrain.
            foreach (var layer in Layers) LayerManager.Instance.SetLayerName(layer, "Tools" + layer);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            _terrain = Tests.VoxTerrainLogicTests.VoxTerrainLogicTests.NewEditor();
            var template = new GameObject("rock");
            template.SetActive(false);
            DecorationTemplateMgr.GetInstance().SetDicTemplate(_rock, template);
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrame();
            UndoRedo.singleton.Clear();
            PlayerLoopRunner.ClearScene();
            foreach (var layer in Layers) LayerManager.Instance.SetLayerName(layer, "Default");
            Directory.Delete(_dir, true);
        }

        private static Vector3 Centre(int x, int z)
        {
            return VoxelMap.BlockPosToWorldPos(new Vector3i(x, 8, z)) + Vector3.one * (VoxelMap.BlockSize / 2);
        }

        /// <summary>The camera 10 units above the point looking down, the mouse in the screen's middle.</summary>
        private static void LookDownAt(Vector3 point)
        {
            Camera.main.transform.position = point + Vector3.up * 10;
            Camera.main.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
            Input.SimulateMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        private static void Stroke(Brush brush, Vector3 point, int frames)
        {
            brush.Init();
            Builder.Instance.Strength = 6f;
            for (int i = 0; i < frames; i++)
            {
                PlayerLoopRunner.RunFrame();
                Builder.Instance.m_hitPos = point;
                Builder.Instance.m_firstRaycastHit = new RaycastHit { point = point, normal = Vector3.up };
                brush.ShowBrush(point, Vector3.up);
                brush.DoBrush(VoxelMap.WorldPosToBlockPosFloor(point));
            }
            Builder.Instance.AddRedoUndoRecord();
        }

        private static DecorationObject[] Decorations()
        {
            return TerrainMap.GetInstance().GetInside(new Bounds(Vector3.zero, Vector3.one * 1000));
        }

        /// <summary>The host's decoration click: the placer's rays from the builder's hit, placed as one decorate action.</summary>
        private DecorationObject[] PlaceUnderMouse(bool onlyOne)
        {
            Builder.Instance.EditModeType = EditMode.DecorateMode;
            var placer = Builder.Instance.DecorationPlacer;
            placer.templateGuid = _rock;
            placer.placeType = PlaceType.onTerrrain;
            placer.IsOnlyPlaceOne = onlyOne;
            RaycastHit hit;
            Assert.NotNull(Builder.Instance.GetFireTarget(out hit));
            BrushManager.Instance.Brush3D.Show(hit.point);
            placer.DoUpdateSeries(hit);
            new ActionDataVoxel(WorldRecorder.Instance, placer.GetPlaceInfos(), 0, ActionDataType.Decorate, BrushShape.Cube, new Bounds(), _rock).Do(_terrain);
            return Decorations();
        }

        // Job 2: a decoration goes where the mouse's ray meets the ground: on the raised hill higher than on the flat
        // ground; undo takes it away.
        [Fact]
        public void TheDecorationPlacerPutsDecorationsWhereTheRayMeetsTheGround()
        {
            Stroke(new BuildVoxelBrush(), Centre(16, 16), 20);
            UndoRedo.singleton.Clear();
            LookDownAt(Centre(4, 4));
            float flat = PlaceUnderMouse(true).Single().PlaceInfo.Position.y;
            LookDownAt(Centre(16, 16));
            var onHill = PlaceUnderMouse(true).OrderBy(d => d.ID).Last().PlaceInfo.Position;
            Assert.Equal(Centre(16, 16).x, onHill.x, 3);
            Assert.Equal(Centre(16, 16).z, onHill.z, 3);
            Assert.True(onHill.y > flat + 1f, onHill.y + " on the hill, " + flat + " on the flat");

            UndoRedo.singleton.Undo(1);
            Assert.Single(Decorations());
        }

        // The placer's scatter and the modifier: rocks under a brush of size 4 lie on the ground's surface; when the
        // ground under them is cut away, the modifier's drag moves them down onto the new surface.
        [Fact]
        public void TheDecorationModifierMovesDecorationsOntoTheLoweredGround()
        {
            BrushManager.Instance.Brush3D.Size = 4;
            Builder.Instance.DecorationPlacer.SetDensity(4);
            LookDownAt(Centre(16, 16));
            var rocks = PlaceUnderMouse(false);
            Assert.Equal(4, rocks.Length);
            float before = rocks[0].PlaceInfo.Position.y;
            Assert.All(rocks, r => Assert.Equal(before, r.PlaceInfo.Position.y, 3));

            VoxAreaHandleHelper.DigBuilFunForRect(new Bounds(new Vector3(8, 3.5f, 8), new Vector3(6, 1, 6)));
            var modifier = new DecorationModifier();
            var bounds = new Bounds(new Vector3(8, 4, 8), new Vector3(6, 6, 6));
            Input.SimulateKey(KeyCode.Mouse0, true);
            PlayerLoopRunner.RunFrame();
            modifier.Update(bounds, ActionDataType.MoveTowardPostive);
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrame();
            modifier.Update(bounds, ActionDataType.MoveTowardPostive);
            foreach (var rock in Decorations())
            {
                RaycastHit ground;
                Assert.True(Physics.Raycast(new Ray(rock.PlaceInfo.Position + Vector3.up * 5, Vector3.down), out ground, 20, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map)));
                Assert.Equal(ground.point.y, rock.PlaceInfo.Position.y, 3);
                Assert.True(rock.PlaceInfo.Position.y < before - 0.5f);
            }
        }

        // Random scatter through the builder: the material brush with random decorations scatters the chosen ones in
        // one stroke, and undoing the stroke takes exactly those away.
        [Fact]
        public void RandomScatterPlacesTheChosenDecorationsAndUndoTakesThemAway()
        {
            var random = Builder.Instance.RandomPlaceDecoration;
            random.AddPlaceInfo(_rock);
            random.SetDensity(5);
            Builder.Instance.AddRandomDecData(new DecData { guid = _rock, jsonGuid = _rock, name = "rock", type = "model" });
            var brush = new MaterialVoxelBrush();
            brush.SetRandomDecAble(true);
            Stroke(brush, Centre(8, 8), 1);
            Assert.Equal(5, Decorations().Count(d => d.Guid == _rock));
            Assert.Equal(EM_CommandSource.eCS_Material, UndoRedo.singleton.undoCommands.Single().source);

            UndoRedo.singleton.Undo(1);
            Assert.Empty(Decorations());
        }

        // The light tool: once a light is made, a click picks the light under the mouse by a ray on the lights' layer,
        // while the tools' ground rays pass through the light to the terrain.
        [Fact]
        public void TheLightToolPicksTheLightUnderTheMouse()
        {
            Builder.Instance.EditModeType = EditMode.LightMode;
            Builder.Instance.ActionType = ActionDataType.PointLight;
            GameObject light = null;
            Builder.Instance.DoAction(Centre(8, 8), new Vector3i(8, 8, 8), ref light);
            Builder.Instance.CurLight = null;
            LookDownAt(light.transform.position + Vector3.down * 2);
            RaycastHit ground;
            Assert.NotNull(Builder.Instance.GetFireTarget(out ground));
            Assert.StartsWith("Chunk", ground.collider.name);

            GameObject picked = null;
            Builder.Instance.DoAction(ground.point, new Vector3i(8, 8, 8), ref picked);
            Assert.Same(light, Builder.Instance.CurLight);
        }

        // Job 4: the area-water tool (edit mode on) fills the hollow its left click's ray meets, and a right click on
        // the water's surface deletes it once the host's dialog says yes; both are commands, undone in turn.
        [Fact]
        public void TheAreaWaterToolMakesWaterWhereClickedAndDeletesItByRightClick()
        {
            var pit = VoxelMap.BlockPosToWorldPos(new Vector3i(16, 7, 16)) + Vector3.one * (VoxelMap.BlockSize / 2);
            Stroke(new DigVoxelBrush(), pit, 20);
            UndoRedo.singleton.Clear();
            var tool = AreaWaterController._Instance;
            tool.OnDeleteAreaWaterEvent = (water, confirm) => confirm(true);
            AreaWaterManager._Instance._IsEditMode = true;
            LookDownAt(pit);
            Input.SimulateKeyPress(KeyCode.Mouse0);
            PlayerLoopRunner.RunFrames(30);
            var made = AreaWaterManager._Instance._AreaWaters.Values.Single();
            Assert.True(made._area.All(b => Math.Abs(b.x - 16) <= 3 && Math.Abs(b.z - 16) <= 3));

            Input.SimulateKeyPress(KeyCode.Mouse1);
            PlayerLoopRunner.RunFrames(4);
            Assert.Empty(AreaWaterManager._Instance._AreaWaters);
            Assert.Equal(new[] { EM_CommandAction.eCA_Add, EM_CommandAction.eCA_Delete }, UndoRedo.singleton.undoCommands.Select(c => c.action).ToArray());

            UndoRedo.singleton.Undo(1);
            PlayerLoopRunner.RunFrame();
            Assert.Single(AreaWaterManager._Instance._AreaWaters);
        }

        private int Texture(int x, int z)
        {
            var b = new Vector3i(x, 7, z);
            return _terrain.GetTexIdex(VoxelMap.BlockPosToChunkPos(b), VoxelMap.BlockPosToLocalBlockPos(b));
        }

        // The material-replace rule: the patch of the clicked texture connected to the click takes the builder's
        // texture, the ground of another texture around it keeps its own; undo gives the patch its texture back.
        [Fact]
        public void MaterialReplaceGivesTheClickedPatchTheChosenTexture()
        {
            MaterialMgr.Instance.ApplyTextureByID(1);
            Builder.Instance.CurrTerraTextureID = 2;
            Stroke(new MaterialVoxelBrush(), Centre(12, 12), 1);
            int ground = Texture(8, 12), patch = Texture(12, 12);
            Assert.NotEqual(ground, patch);

            var tool = MaterialReplaceController.Instance;
            tool.Init(null, null);
            tool.OnTextureListChangedEvent = list => { };
            tool.AddSelect(true);
            LookDownAt(Centre(12, 12));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            for (int i = 0; i < 3; i++) { PlayerLoopRunner.RunFrame(); tool.Update(); }
            Builder.Instance.CurrTerraTextureID = 3;
            tool.OnMaterialReplace();
            int replaced = Texture(12, 12);
            Assert.NotEqual(patch, replaced);
            Assert.NotEqual(ground, replaced);
            Assert.Equal(replaced, Texture(11, 12));
            Assert.Equal(ground, Texture(8, 12));

            UndoRedo.singleton.Undo(1);
            Assert.Equal(patch, Texture(12, 12));
        }

        private float[] Row(int z)
        {
            return Enumerable.Range(4, 21).Select(x =>
            {
                for (int y = _terrain.MaxBY - 1; y >= _terrain.MinBY; y--)
                {
                    var b = new Vector3i(x, y, z);
                    if (_terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(b), VoxelMap.BlockPosToLocalBlockPos(b)) <= 0) return (float)y;
                }
                return float.NaN;
            }).ToArray();
        }

        // The area tool: a box cut and moved carries the ground in it (a hill 6 blocks towards -x) as one command, and
        // undo puts the ground back as it was.
        [Fact]
        public void MovingAnAreaCarriesItsGroundAndUndoPutsItBack()
        {
            Stroke(new BuildVoxelBrush(), Centre(16, 16), 20);
            UndoRedo.singleton.Clear();
            var before = Row(16);
            Vector3i min = new Vector3i(13, 8, 13), max = new Vector3i(19, 11, 19), shift = new Vector3i(-6, 0, 0);
            var handle = new VoxAreaHandleControler();
            handle.CreateHandle(VoxAreaHandleType.CutTransform, min, max, new List<DecorationObject>());
            var chunks = new List<Vector3i>();
            for (int x = 0; x <= 1; x++) for (int y = -1; y <= 0; y++) for (int z = 0; z <= 1; z++) chunks.Add(new Vector3i(x, y, z));
            WorldRecorder.Instance.BeginDragAction();
            WorldRecorder.Instance.AddDragActionBefore(chunks);
            handle.HandleUpdate(Vector3.zero, min + shift, max + shift);
            WorldRecorder.Instance.AddDragActionAfter(chunks);
            WorldRecorder.Instance.EndDragAction(EM_CommandSource.eCS_Area, EM_CommandAction.eCA_Move, "area");

            var moved = Row(16);
            Assert.Equal(before.Skip(6).Take(13), moved.Take(13));
            UndoRedo.singleton.Undo(1);
            Assert.Equal(before, Row(16));
        }

        // The scale handle: a box squeezed to one block along x keeps the ground of its first column there.
        [Fact]
        public void ScalingAnAreaToOneBlockKeepsItsGround()
        {
            Vector3i min = new Vector3i(13, 4, 13), max = new Vector3i(19, 11, 19);
            var handle = new VoxAreaHandleControler();
            handle.CreateHandle(VoxAreaHandleType.Scale, min, max, new List<DecorationObject>());
            handle.HandleUpdate(Vector3.one, min, new Vector3i(13, 11, 19));
            Assert.Equal(7f, Row(16)[13 - 4]);
        }

        // The weather panel's data saved as a template: the numbers as they are, the colours as RRGGBBAA hex.
        [Fact]
        public void TheWeatherTemplateIsSavedWithHexColours()
        {
            var weather = new GameObject("VoxWeatherSystemMgr").AddComponent<VoxWeatherSystemMgr>();
            PlayerLoopRunner.RunFrame();
            float hour = weather.uiData.Hour;
            Color fog = weather.uiData.FogTint;
            weather.uiData.Hour = 18;
            weather.uiData.FogTint = new Color(1f, 0.5f, 0f, 1f);
            string name = "tools-test-" + Guid.NewGuid().ToString("N");
            string path = Application.dataPath + "/../data/weather/Template/" + name + ".json";
            weather.SaveDataToJson(name);
            try
            {
                var saved = LitJson.JsonMapper.ToObject(File.ReadAllText(path));
                Assert.Equal("18", saved["Hour"].ToJson());
                Assert.Equal("FF8000FF", (string)saved["FogTint"]);
            }
            finally
            {
                File.Delete(path);
                weather.uiData.Hour = hour;
                weather.uiData.FogTint = fog;
            }
        }

        // Job 5: views are found by their names; materials and views each keep their own history of the last five
        // keywords, oldest first, and a keyword searched again keeps its place. (Example155 search finds materials by
        // their textures' names.)
        [Fact]
        public void MaterialAndViewSearchesKeepTheirOwnHistories()
        {
            var search = SearchManager.Instance;
            search.SetMaterialData(new List<uint>());
            search.SetViewData(new[] { "snow mountain", "sandhills" }.Select(n => new ViewData { sName = n }).ToList());
            Assert.Equal(new[] { "snow mountain" }, search.GetViewData("mountain").Select(v => v.sName).ToArray());

            foreach (var k in new[] { "m1", "m2", "m3", "m4", "m5", "m3", "m6" }) search.GetMaterialData(k);
            Assert.Equal(new[] { "m2", "m3", "m4", "m5", "m6" }, search.GetHistoryRecord(SearchType.Material));
            Assert.Equal("mountain", search.GetHistoryRecord(SearchType.View).Last());
            Assert.DoesNotContain("m6", search.GetHistoryRecord(SearchType.View));
        }

        // The dialogs are host calls: the open and folder dialogs answer with the paths the run lists, a map file
        // saved before loads back from the open dialog's answer, and with nothing left to answer the dialog is cancelled.
        [Fact]
        public void TheOpenAndFolderDialogsAnswerWithThePathsTheRunGives()
        {
            TerrainMgr.Instance.SaveToFile(_dir, _dir, "map", files => { });
            File.WriteAllText(_dir + "dialogs.txt", _dir + "map.NewVoxelTerra\n" + _dir + "\n");
            Environment.SetEnvironmentVariable("COMDLG32_FILES", _dir + "dialogs.txt");
            try
            {
                Dialogs();
            }
            finally { Environment.SetEnvironmentVariable("COMDLG32_FILES", null); }
        }

        private void Dialogs()
        {
            var ofn = new OpenFileName { file = new string('\0', 260), maxFile = 260, fileTitle = new string('\0', 64), maxFileTitle = 64 };
            ofn.structSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);
            Assert.True(CommonOpenFileDlg.GetOpenFileName1(ofn));
            Assert.Equal(_dir + "map.NewVoxelTerra", ofn.file);
            bool loaded = false;
            TerrainMgr.Instance.Load(ofn.file, _dir, RuntimeMode.Edit, ok => loaded = ok);
            Assert.True(loaded);
            Assert.Equal(_dir, CommonOpenFileDlg.GetFolderPath());
            Assert.False(CommonOpenFileDlg.GetOpenFileName1(ofn));
        }
    }
}
