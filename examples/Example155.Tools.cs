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

        static int RunReplace() { return 0; }
        static int RunMove() { return 0; }
        static int RunWeather(string name) { return 0; }
    }
}
