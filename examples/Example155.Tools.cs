using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using VoxelTerrainCore;
using VoxTerrainLogic;

namespace Examples
{
    // 155's other tools as the editor's host drives them, on the same flat map (ground at 4 units), with the mouse over
    // the ground seen from the camera above it: the tools find what is under the mouse by physics rays.
    public static partial class Example155
    {
        /// <summary>The layers of the editor's project, which the host hands to 154's LayerManager.</summary>
        static void UseEditorLayers()
        {
            LayerManager.Instance.SetLayerName(TerrainLayer.VoxelTerrain_Map, "VoxelTerrain");
            LayerManager.Instance.SetLayerName(TerrainLayer.VoxelTerrain_Decoration, "Decoration");
            LayerManager.Instance.SetLayerName(TerrainLayer.VoxelTerrain_Light, "Light");
            LayerManager.Instance.SetLayerName(TerrainLayer.VoxelTerrain_Face, "TerrainFace");
        }

        /// <summary>The camera 10 units above the point looking straight down, the mouse in the screen's middle.</summary>
        static void LookDownAt(Vector3 point)
        {
            Camera.main.transform.position = point + Vector3.up * 10;
            Camera.main.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
            Input.SimulateMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>A press and release of a mouse button, a frame each, with the frames after it.</summary>
        static void Click(int button, int framesAfter)
        {
            Input.SimulateKeyPress(KeyCode.Mouse0 + button);
            PlayerLoopRunner.RunFrames(2 + framesAfter);
        }

        static void PrintDecorations(string what)
        {
            var decorations = TerrainMap.GetInstance().GetInside(new Bounds(Vector3.zero, Vector3.one * 1000));
            Console.WriteLine("{0,-14} {1} decoration(s): {2}  (undo {3}, redo {4})", what + ":", decorations.Length,
                string.Join(" ", decorations.OrderBy(d => d.ID).Select(d => d.PlaceInfo.Position.ToString("0.00"))),
                UndoRedo.singleton.undoCommands.Count, UndoRedo.singleton.redoCommands.Count);
        }

        // mono out/Examples.exe 155 decorate: a "rock" template (the editor loads it from the resource platform) placed
        // by the decoration placer where the mouse's ray meets the ground (4 rocks under a brush of size 4, the placer's
        // rays cast down from above the brush), undone and redone; then the ground under them dug out and the
        // modifier's drag moves the rocks down onto it; then the random scatter (RandomPlaceDecoration through the
        // builder, with the material brush) scatters 5 rocks in one stroke, undone.
        static int RunDecorate()
        {
            UseEditorLayers();
            var terrain = NewTerrain();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            Builder.CreateInstance();
            var template = new GameObject("rock");
            template.SetActive(false);
            DecorationTemplateMgr.GetInstance().SetDicTemplate("rock", template);
            var centre = new Vector3(8, 4, 8);
            LookDownAt(centre);

            Builder.Instance.EditModeType = EditMode.DecorateMode;
            BrushManager.Instance.Brush3D.Size = 4;
            var placer = Builder.Instance.DecorationPlacer;
            placer.templateGuid = "rock";
            placer.placeType = PlaceType.onTerrrain;
            placer.SetDensity(4);
            RaycastHit hit;
            Vector3? point = Builder.Instance.GetFireTarget(out hit);
            Console.WriteLine("mouse over: {0} at {1}", hit.collider != null ? hit.collider.name : "nothing", point.HasValue ? point.Value.ToString("0.00") : "-");
            BrushManager.Instance.Brush3D.Show(hit.point);
            placer.DoUpdateSeries(hit);
            new ActionDataVoxel(WorldRecorder.Instance, placer.GetPlaceInfos(), 0, ActionDataType.Decorate, BrushShape.Cube, new Bounds(), placer.templateGuid).Do(terrain);
            PrintDecorations("placed");
            UndoRedo.singleton.Undo(1);
            PrintDecorations("undo place");
            UndoRedo.singleton.Redo(1);
            PrintDecorations("redo place");

            // The ground under the rocks dug 1 unit down (the area cut), then the modifier dragged over them.
            VoxAreaHandleHelper.DigBuilFunForRect(new Bounds(centre + Vector3.down * 0.5f, new Vector3(6, 1, 6)));
            Console.WriteLine("ground dug to {0:0.00}", Height(terrain, 16, 16));
            var modifier = new DecorationModifier();
            var brushBounds = new Bounds(centre, new Vector3(6, 6, 6));
            Input.SimulateKey(KeyCode.Mouse0, true);
            for (int i = 0; i < 5; i++) { PlayerLoopRunner.RunFrame(); modifier.Update(brushBounds, ActionDataType.MoveTowardPostive); }
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrame();
            modifier.Update(brushBounds, ActionDataType.MoveTowardPostive);
            PrintDecorations("moved down");

            UndoRedo.singleton.Clear();
            var random = Builder.Instance.RandomPlaceDecoration;
            random.AddPlaceInfo("rock");
            random.SetDensity(5);
            Builder.Instance.AddRandomDecData(new DecData { guid = "rock", jsonGuid = "rock", name = "rock", type = "model" });
            Builder.Instance.CurrTerraTextureID = 1;
            var scatter = new MaterialVoxelBrush();
            scatter.SetRandomDecAble(true);
            Stroke(scatter, new Vector3(4, 4, 4), 1);
            PrintDecorations("scattered");
            UndoRedo.singleton.Undo(1);
            PrintDecorations("undo scatter");
            return 0;
        }

        /// <summary>The texture index of the top ground block (block 7) at x = 6..18, z = 12.</summary>
        static void PrintTextures(string what, VoxelTerrain terrain)
        {
            var row = Enumerable.Range(6, 13).Select(x =>
            {
                var b = new Vector3i(x, 7, 12);
                return terrain.GetTexIdex(VoxelMap.BlockPosToChunkPos(b), VoxelMap.BlockPosToLocalBlockPos(b)).ToString();
            });
            Console.WriteLine("{0,-14} textures {1}  (undo {2}, redo {3})", what + ":", string.Join(" ", row),
                UndoRedo.singleton.undoCommands.Count, UndoRedo.singleton.redoCommands.Count);
        }

        // mono out/Examples.exe 155 replace: the ground's texture 1 loaded first (texture index 0), a patch painted
        // with texture 2 (index 1; the material brush, size 2, over block (12, 8, 12)); the material-replace tool's
        // add-select clicked on the patch (its ray finds the ground, the tool collects the patch's connected blocks of
        // that texture), then "replace" with texture 3 (index 2); then undone.
        static int RunReplace()
        {
            UseEditorLayers();
            var terrain = NewTerrain();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            Builder.CreateInstance();
            BrushManager.Instance.Brush3D.Size = 2;
            MaterialMgr.Instance.ApplyTextureByID(1);
            Builder.Instance.CurrTerraTextureID = 2;
            var patch = VoxelMap.BlockPosToWorldPos(new Vector3i(12, 8, 12)) + Vector3.one * (VoxelMap.BlockSize / 2);
            Stroke(new MaterialVoxelBrush(), patch, 1);
            PrintTextures("painted", terrain);

            var tool = MaterialReplaceController.Instance;
            tool.Init(null, null);
            tool.OnTextureListChangedEvent = list => { };
            tool.AddSelect(true);
            LookDownAt(patch);
            Input.SimulateKeyPress(KeyCode.Mouse0);
            for (int i = 0; i < 3; i++) { PlayerLoopRunner.RunFrame(); tool.Update(); }
            PlayerLoopRunner.RunFrames(2);
            Console.WriteLine("selected: {0}", string.Join(", ", UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.name.StartsWith("MaterialReplaceArea_")).Select(t => t.name)));
            Builder.Instance.CurrTerraTextureID = 3;
            tool.OnMaterialReplace();
            PrintTextures("replaced", terrain);
            UndoRedo.singleton.Undo(1);
            PrintTextures("undo replace", terrain);
            return 0;
        }

        /// <summary>The ground's height along x (x = 4..24 at z = 16) and along z (z = 8..24 at x = 10).</summary>
        static void PrintRidge(string what, VoxelTerrain terrain)
        {
            Console.WriteLine("{0,-14} x: {1}  z: {2}  (undo {3}, redo {4})", what + ":",
                string.Join(" ", Enumerable.Range(4, 21).Select(x => Height(terrain, x, 16).ToString("0.0"))),
                string.Join(" ", Enumerable.Range(8, 17).Select(z => Height(terrain, 10, z).ToString("0.0"))),
                UndoRedo.singleton.undoCommands.Count, UndoRedo.singleton.redoCommands.Count);
        }

        /// <summary>One step of the area tool, recorded as one command: the chunks under both boxes before and after.</summary>
        static void AreaStep(VoxAreaHandleControler handle, Vector3 value, Vector3i min, Vector3i max, EM_CommandAction action)
        {
            var chunks = new[] { VoxelMap.BlockPosToChunkPos(min), VoxelMap.BlockPosToChunkPos(max), VoxelMap.BlockPosToChunkPos(AreaMin), VoxelMap.BlockPosToChunkPos(AreaMax) };
            var all = new System.Collections.Generic.List<Vector3i>();
            for (int x = chunks.Min(c => c.x) - 1; x <= chunks.Max(c => c.x) + 1; x++)
                for (int y = chunks.Min(c => c.y) - 1; y <= chunks.Max(c => c.y) + 1; y++)
                    for (int z = chunks.Min(c => c.z) - 1; z <= chunks.Max(c => c.z) + 1; z++) all.Add(new Vector3i(x, y, z));
            WorldRecorder.Instance.BeginDragAction();
            WorldRecorder.Instance.AddDragActionBefore(all);
            handle.HandleUpdate(value, min, max);
            WorldRecorder.Instance.AddDragActionAfter(all);
            WorldRecorder.Instance.EndDragAction(EM_CommandSource.eCS_Area, action, "area");
        }

        static readonly Vector3i AreaMin = new Vector3i(12, 8, 14), AreaMax = new Vector3i(21, 11, 18);

        // mono out/Examples.exe 155 move: a ridge along x raised with the build brush (blocks x 14..19 at z 16); the
        // area tool's box around it (blocks (12, 8, 14) to (21, 11, 18)) cut and moved 6 blocks towards -x, turned 90
        // degrees, and its box stretched 4 blocks along z (scale handle), each step one command; then the three undone.
        static int RunMove()
        {
            var terrain = NewTerrain();
            new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            Builder.CreateInstance();
            Builder.Instance.CurrTerraTextureID = 1;
            BrushManager.Instance.Brush3D.Size = 2;
            Builder.Instance.Strength = 6f;
            foreach (int x in new[] { 15, 18 })
                Stroke(new BuildVoxelBrush(), VoxelMap.BlockPosToWorldPos(new Vector3i(x, 8, 16)) + Vector3.one * (VoxelMap.BlockSize / 2), 20);
            UndoRedo.singleton.Clear();
            PrintRidge("ridge", terrain);

            var handle = new VoxAreaHandleControler();
            handle.CreateHandle(VoxAreaHandleType.CutTransform, AreaMin, AreaMax, new System.Collections.Generic.List<DecorationObject>());
            var shift = new Vector3i(-6, 0, 0);
            AreaStep(handle, Vector3.zero, AreaMin + shift, AreaMax + shift, EM_CommandAction.eCA_Move);
            PrintRidge("moved", terrain);
            handle.SetHandleType(VoxAreaHandleType.Rotate);
            AreaStep(handle, new Vector3(0, 90, 0), AreaMin + shift, AreaMax + shift, EM_CommandAction.eCA_ClockwiseRotate);
            PrintRidge("turned", terrain);
            handle.SetHandleType(VoxAreaHandleType.Scale);
            AreaStep(handle, Vector3.one, AreaMin + shift, AreaMax + shift + new Vector3i(0, 0, 4), EM_CommandAction.eCA_Scale);
            PrintRidge("stretched", terrain);
            UndoRedo.singleton.Undo(1);
            PrintRidge("undo stretch", terrain);
            UndoRedo.singleton.Undo(1);
            PrintRidge("undo turn", terrain);
            UndoRedo.singleton.Undo(1);
            PrintRidge("undo move", terrain);
            return 0;
        }

        // mono out/Examples.exe 155 weather NAME: the weather panel's data (VoxWeatherSystemMgr, a scene object of the
        // editor, with 154's VoxWeatherUIData) set to evening fog and saved as a weather template: the file
        // data/weather/Template/NAME.json beside the player's data folder, its colours as hex.
        static int RunWeather(string name)
        {
            var weather = new GameObject("VoxWeatherSystemMgr").AddComponent<VoxWeatherSystemMgr>();
            PlayerLoopRunner.RunFrame();
            Console.WriteLine("weather panel ready: {0}", VoxWeatherSystemMgr.IsInit());
            weather.uiData.Hour = 18;
            weather.uiData.FogDensity = 3;
            weather.uiData.FogTint = new Color(1f, 0.5f, 0f, 1f);
            weather.SaveDataToJson(name);
            string path = Application.dataPath + "/../data/weather/Template/" + name + ".json";
            var saved = LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(path));
            Console.WriteLine("saved {0}: Hour {1}, FogDensity {2}, FogTint {3}, SunTnit {4}", System.IO.Path.GetFullPath(path),
                saved["Hour"].ToJson(), saved["FogDensity"].ToJson(), saved["FogTint"], saved["SunTnit"]);
            return 0;
        }
    }
}
