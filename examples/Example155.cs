using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using VoxelTerrainCore;
using VoxTerrainLogic;

namespace Examples
{
    // 155's terrain editor as its host (the terrain editor's UI) drives it:
    //   mono out/Examples.exe 155 [RAISE_FRAMES [SMOOTH_FRAMES]]
    // on a 32x32 voxel map made by 154 (ground at block 8): picks the build brush (size 2, a cube), drags it over the
    // block (16, 8, 16) for RAISE_FRAMES frames (default 20) and ends the stroke; picks the smooth brush and drags it there for
    // SMOOTH_FRAMES frames (default 10); then undoes both strokes and redoes them, printing the ground's height across the
    // hill (blocks x = 10..22 at z = 16, in world units) and the undo/redo stacks after each step. Then the save dialog
    // and the folder dialog (the stand-in stubs/HostCalls/HostCalls.c) answer with the next lines of the file COMDLG32_FILES
    // names: the map is saved where the save dialog says, the folder dialog's answer is printed, and the map file the
    // open dialog answers with is loaded back. The other tools' runs (decorate, replace, move, weather) are in
    // Example155.Tools.cs.
    public static partial class Example155
    {
        /// <summary>A main camera and a 32 x 16 x 32 voxel terrain made by 154's TerrainMgr, as the editor's host makes them.</summary>
        static VoxelTerrain NewTerrain()
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainMgr.Instance.Init();
            var info = new TerraSetInfo { TerraSize = new Vector3(32, 16, 32), terrainType = TerrainType.Voxel_Terrain, m_lFillAreaList = new List<FillAreaInfo>() };
            return (VoxelTerrain)TerrainMgr.Instance.CreateTerrain(info);
        }

        /// <summary>The ground's surface height at a column: where the iso values cross zero, between blocks.</summary>
        static float Height(VoxelTerrain terrain, int x, int z)
        {
            for (int y = terrain.MaxBY - 1; y >= terrain.MinBY; y--)
            {
                float below = Iso(terrain, new Vector3i(x, y, z)), above = Iso(terrain, new Vector3i(x, y + 1, z));
                if (below <= 0 && above > 0) return (y + 0.5f + (0 - below) / (above - below)) * VoxelMap.BlockSize;
            }
            return float.NaN;
        }

        static float Iso(VoxelTerrain t, Vector3i b)
        {
            return t.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(b), VoxelMap.BlockPosToLocalBlockPos(b));
        }

        static void Print(string what, VoxelTerrain terrain)
        {
            var profile = Enumerable.Range(10, 13).Select(x => Height(terrain, x, 16).ToString("0.00"));
            Console.WriteLine("{0,-14} heights {1}  (undo {2}, redo {3})", what + ":", string.Join(" ", profile),
                UndoRedo.singleton.undoCommands.Count, UndoRedo.singleton.redoCommands.Count);
        }

        /// <summary>One stroke: the brush chosen, dragged over the point for some frames, and recorded when the button is let go.</summary>
        static void Stroke(Brush brush, Vector3 point, int frames)
        {
            brush.Init();
            for (int i = 0; i < frames; i++)
            {
                PlayerLoopRunner.RunFrame();
                Builder.Instance.m_hitPos = point;
                Builder.Instance.m_firstRaycastHit = new RaycastHit { point = point, normal = Vector3.up };
                Builder.Instance.m_raycastHit = Builder.Instance.m_firstRaycastHit;
                brush.ShowBrush(point, Vector3.up);
                brush.DoBrush(VoxelMap.WorldPosToBlockPosFloor(point));
            }
            Builder.Instance.AddRedoUndoRecord();
        }

        static void PrintWaters(string what)
        {
            var waters = AreaWaterManager._Instance._AreaWaters;
            Console.WriteLine("{0,-14} {1} area water(s){2}  (undo {3}, redo {4})", what + ":", waters.Count,
                string.Concat(waters.Values.Select(w => string.Format(": {0} at level {1:0.00} over {2} blocks", w._obj.name, w.WaterLevel, w._area.Count))),
                UndoRedo.singleton.undoCommands.Count, UndoRedo.singleton.redoCommands.Count);
        }

        public static int Run(string[] args)
        {
            if (args.Length > 0 && args[0] == "water") return RunWater();
            if (args.Length > 0 && args[0] == "search") return RunSearch(args.Skip(1).ToArray());
            if (args.Length > 1 && args[0] == "view") return RunView(args[1]);
            if (args.Length > 0 && args[0] == "light") return RunLight();
            if (args.Length > 0 && args[0] == "cut") return RunCut();
            if (args.Length > 0 && args[0] == "decorate") return RunDecorate();
            if (args.Length > 0 && args[0] == "replace") return RunReplace();
            if (args.Length > 0 && args[0] == "move") return RunMove();
            if (args.Length > 1 && args[0] == "weather") return RunWeather(args[1]);
            int raiseFrames = args.Length > 0 ? int.Parse(args[0]) : 20;
            int smoothFrames = args.Length > 1 ? int.Parse(args[1]) : 10;
            var terrain = NewTerrain();
            // The editor scene's objects the host places: the area-water tool (undo and redo refresh the water through it).
            new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            Builder.CreateInstance();
            Builder.Instance.CurrTerraTextureID = 1;
            BrushManager.Instance.Brush3D.Size = 2;
            Print("made", terrain);

            var hill = VoxelMap.BlockPosToWorldPos(new Vector3i(16, 8, 16)) + Vector3.one * (VoxelMap.BlockSize / 2);
            Builder.Instance.Strength = 6f;
            Stroke(new BuildVoxelBrush(), hill, raiseFrames);
            Print("raised", terrain);
            // The smooth brush's weight is Strength x frame time / 10: 120 at 60 frames a second pulls each block a
            // fifth of the way to its neighbours' mean every frame.
            Builder.Instance.Strength = 120f;
            Stroke(new SmoothVoxelBrush(), hill, smoothFrames);
            Print("smoothed", terrain);
            Console.WriteLine("history: " + string.Join(", ", UndoRedo.singleton.undoCommands.Select(c => c.source + "/" + c.action)));

            UndoRedo.singleton.Undo(1);
            Print("undo smooth", terrain);
            UndoRedo.singleton.Undo(1);
            Print("undo raise", terrain);
            UndoRedo.singleton.Redo(2);
            Print("redo both", terrain);
            Console.WriteLine("brush cursor at {0}, mesh {1}", BrushManager.Instance.Brush3D.transform.position, BrushManager.Instance.CurBrushMesh.name);

            var ofn = new OpenFileName { file = new string('\0', 260), maxFile = 260, fileTitle = new string('\0', 64), maxFileTitle = 64, title = "Save terrain" };
            ofn.structSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);
            if (CommonOpenFileDlg.GetSaveFileName1(ofn))
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(ofn.file)) + "/";
                Directory.CreateDirectory(folder);
                TerrainMgr.Instance.SaveToFile(folder, folder, Path.GetFileNameWithoutExtension(ofn.fileTitle),
                    files => Console.WriteLine("saved " + string.Join(" ", files)));
            }
            else Console.WriteLine("save dialog cancelled");
            Console.WriteLine("folder dialog: " + CommonOpenFileDlg.GetFolderPath());
            // The open dialog: the map file it answers with is loaded back in edit mode.
            var open = new OpenFileName { file = new string('\0', 260), maxFile = 260, fileTitle = new string('\0', 64), maxFileTitle = 64, title = "Open terrain" };
            open.structSize = System.Runtime.InteropServices.Marshal.SizeOf(open);
            if (CommonOpenFileDlg.GetOpenFileName1(open))
            {
                TerrainMgr.Instance.Load(open.file, Path.GetDirectoryName(open.file), RuntimeMode.Edit, ok => Console.WriteLine("opened {0}: {1}", open.file, ok));
            }
            else Console.WriteLine("open dialog cancelled");
            return 0;
        }

        // mono out/Examples.exe 155 search KEYWORD...: the decoration search over the editor's list of decorations
        // (rock, big rock, pine tree, 红色花朵 "red flower"): each keyword's matches, then the search history, which
        // SearchManager keeps in data/voxelterrain/SearchHistoryRecord.json beside the player's data folder (the last
        // five keywords, so a second run starts with the first run's).
        static int RunSearch(string[] keywords)
        {
            var search = SearchManager.Instance;
            Console.WriteLine("history before: " + string.Join(", ", search.GetHistoryRecord(SearchType.Decoration)));
            search.SetDecorationData(new[] { "rock", "big rock", "pine tree", "红色花朵" }
                .Select(n => new DecData { name = n, guid = n, jsonGuid = n, type = "model" }).ToList());
            foreach (var keyword in keywords)
                Console.WriteLine("{0}: {1}", keyword, string.Join(", ", search.GetDecorationData(keyword).Select(d => d.name)));
            Console.WriteLine("history after: " + string.Join(", ", search.GetHistoryRecord(SearchType.Decoration)));
            // The materials (the editor's local textures, searched by name) and the distant views, by the first keyword.
            var ids = new List<uint>();
            foreach (var file in new[] { "textures/grass.png", "textures/sand.png", "textures/redsand.png" })
                TextureManager.Instance.AddRepeatTextureByJsonGuidOrReleative(file, Vector2.one, Vector2.zero, 0, Color.white, ids.Add);
            search.SetMaterialData(ids);
            search.SetViewData(new[] { "snow mountain", "sandhills", "city" }.Select(n => new ViewData { sName = n }).ToList());
            if (keywords.Length > 0)
            {
                Console.WriteLine("materials {0}: {1}", keywords[0], string.Join(", ", search.GetMaterialData(keywords[0]).Select(id => TextureManager.Instance.GetTextureName(id))));
                Console.WriteLine("views {0}: {1}", keywords[0], string.Join(", ", search.GetViewData(keywords[0]).Select(v => v.sName)));
                Console.WriteLine("material history: {0}; view history: {1}", string.Join(", ", search.GetHistoryRecord(SearchType.Material)), string.Join(", ", search.GetHistoryRecord(SearchType.View)));
            }
            return 0;
        }

        // mono out/Examples.exe 155 view CLASSIFY: the distant-view templates of StreamingAssets/TerrainUIPlugin/
        // DisTantTemplateConfigData.json loaded, and a view of the class made at height 20, turned 90 degrees, from a
        // placeholder piece: prints the view's pieces.
        static int RunView(string classify)
        {
            var templates = DisTantViewTemplateDataMgr.Instance;
            templates.LoadConfigData();
            Console.WriteLine("classes: " + string.Join(", ", templates.DicTemplate.Keys));
            var piece = new GameObject("piece");
            templates.CreateOnlineViewByAutoCreate(classify, "view-1", piece, 20, 90);
            foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent != null && t.parent.name.StartsWith("DistanceView")))
                Console.WriteLine("{0}: at {1}, scale {2}", PlayerLoopRunner.PathOf(go.gameObject), go.position, go.localScale);
            return 0;
        }

        // mono out/Examples.exe 155 light: the light tool (Builder in light mode): a point light and a spot light made
        // where the ground is clicked (Builder.DoAction, 2 units above the hit), through the terrain's LightManager.
        static int RunLight()
        {
            NewTerrain();
            Builder.CreateInstance();
            Builder.Instance.EditModeType = EditMode.LightMode;
            var kinds = new[] { ActionDataType.PointLight, ActionDataType.SpotLight };
            for (int i = 0; i < kinds.Length; i++)
            {
                var hit = new Vector3(4 + 8 * i, 4, 8);
                Builder.Instance.ActionType = kinds[i];
                GameObject light = null;
                Builder.Instance.DoAction(hit, VoxelMap.WorldPosToBlockPosFloor(hit), ref light);
                Console.WriteLine("{0}: {1} at {2}", kinds[i], light != null ? PlayerLoopRunner.PathOf(light) : "none", light != null ? light.transform.position.ToString() : "");
            }
            Console.WriteLine("lights: " + LightManager.Instance.GetLightCount());
            return 0;
        }

        // mono out/Examples.exe 155 cut: the area tool's cut (VoxAreaHandleHelper.DigBuilFunForRect) of a 4 x 4 unit box
        // reaching 2 units into the ground at the map's middle, recorded as one command, then undone.
        static int RunCut()
        {
            var terrain = NewTerrain();
            new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            Builder.CreateInstance();
            Print("made", terrain);
            VoxAreaHandleHelper.DigBuilFunForRect(new Bounds(new Vector3(8, 3, 8), new Vector3(4, 2, 4)));
            Print("cut", terrain);
            UndoRedo.singleton.Undo(1);
            Print("undo cut", terrain);
            return 0;
        }

        // mono out/Examples.exe 155 water: digs a pit with the dig brush; with the area-water tool on (edit mode), the
        // mouse over the pit and the left button clicked, the tool's ray finds the pit and fills it with water; the
        // right button clicked on the water (its ray meets the water's surface before the ground) deletes it once the
        // host's dialog says yes. Then undoes the deletion and the making, and redoes the making.
        static int RunWater()
        {
            var terrain = NewTerrain();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var tool = new GameObject("AreaWaterController").AddComponent<AreaWaterController>();
            tool.OnDeleteAreaWaterEvent = (water, confirm) => { Console.WriteLine("delete {0}? yes", water._obj.name); confirm(true); };
            Builder.CreateInstance();
            Builder.Instance.CurrTerraTextureID = 1;
            BrushManager.Instance.Brush3D.Size = 2;
            Builder.Instance.Strength = 6f;
            var pit = VoxelMap.BlockPosToWorldPos(new Vector3i(16, 7, 16)) + Vector3.one * (VoxelMap.BlockSize / 2);
            Stroke(new DigVoxelBrush(), pit, 20);
            Print("pit dug", terrain);

            AreaWaterManager._Instance._IsEditMode = true;
            LookDownAt(pit);
            Click(0, 30);
            PrintWaters("water made");
            Click(1, 2);
            PrintWaters("water deleted");
            // Undo and redo are clicks of their own, a frame apart (a deleted water's object goes at the frame's end).
            UndoRedo.singleton.Undo(1);
            PlayerLoopRunner.RunFrame();
            PrintWaters("undo delete");
            UndoRedo.singleton.Undo(1);
            PlayerLoopRunner.RunFrame();
            PrintWaters("undo water");
            UndoRedo.singleton.Redo(1);
            PlayerLoopRunner.RunFrame();
            PrintWaters("redo water");
            return 0;
        }
    }
}
