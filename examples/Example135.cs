using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.IO;
using TerrainEditPlugin;
using TerrainEditPlugin.AutoCreateTerrain;
using UnityEngine;
using VoxelTerrainCore;

namespace Examples
{
    // 135's maps helper (BingMapHelper) against the maps service that
    // StreamingAssets/TerrainUIPlugin/AutoCreateTerrain/BingMapHost.json names, with the key of BingMapKey.json
    // (e.g. cp -r examples/Data135 DATA; mono out/LocalServer.exe 8135 DATA &):
    //   mono out/Examples.exe 135 location PLACE                    the place's latitude and longitude (GetLatLongByLocation)
    //   mono out/Examples.exe 135 elevation PLACE|LAT,LON [SIZE] [ZOOM]
    //       the elevation grid of SIZE metres (6400) around it at ZOOM (11), as TerrainEdit.LoadHeightMapFromBingMap asks
    //       for it (StartGetElevationHeightMap, longitude first): grid size, lowest point, height range, a row of samples
    //   mono out/Examples.exe 135 image LAT,LON ZOOM W H             the aerial image's address (MakeImageURL) and its size
    //   mono out/Examples.exe 135 edit FOLDER                         135's TerrainEdit facade: a 32x32 voxel terrain made
    //       (CreateTerrain), a hill built and smoothed with its brushes (DoBuildBrush, DoSmoothBrush), saved to FOLDER
    //       (SaveTerrain), destroyed (DestroyTerrain) and loaded back from the saved config (LoadLocalTerrain)
    //   mono out/Examples.exe 135 auto LAT,LON                        the height map TerrainEdit.LoadHeightMapFromBingMap makes
    //       for auto-creating a terrain from the maps service's elevations around the place: its size, range and a row
    public static class Example135
    {
        class Runner : MonoBehaviour { }

        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: 135 location PLACE | 135 elevation PLACE|LAT,LON [SIZE] [ZOOM] | 135 image LAT,LON ZOOM W H");
                return 2;
            }
            if (args[0] == "edit") return Edit(args[1]);
            if (args[0] == "height") return HeightTrial(int.Parse(args[1]));
            var runner = new GameObject("Example135").AddComponent<Runner>();
            if (args[0] == "auto") return Auto(runner, Parse(args[1]));
            string key = BingMapHelper.ElevationKey;
            if (args[0] == "image" && args.Length >= 5)
            {
                Vector2 latLong = Parse(args[1]).Value;
                string url = BingMapHelper.MakeImageURL(latLong, int.Parse(args[2]), new Vector2(int.Parse(args[3]), int.Parse(args[4])), 0);
                Console.WriteLine(url);
                var www = new WWW(url);
                Wait(() => www.isDone);
                Console.WriteLine(www.error ?? "image " + www.texture.width + "x" + www.texture.height);
                return www.error == null ? 0 : 1;
            }

            Vector2? place = Parse(args[1]);
            if (place == null)
            {
                bool done = false;
                runner.StartCoroutine(BingMapHelper.GetLatLongByLocation(key, args[1], (ok, latLong) =>
                {
                    done = true;
                    if (ok) place = latLong;
                }));
                Wait(() => done);
                Console.WriteLine(place != null ? "location " + args[1] + ": " + place.Value.x + ", " + place.Value.y : "no location " + args[1]);
                if (place == null) return 1;
            }
            if (args[0] != "elevation") return 0;

            float size = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 6400f;
            float zoom = args.Length > 3 ? float.Parse(args[3], CultureInfo.InvariantCulture) : 11f;
            float[,] heights = null;
            Vector3 realSize = Vector3.zero;
            float lowest = 0;
            runner.StartCoroutine(BingMapHelper.StartGetElevationHeightMap(key, new Vector2(place.Value.y, place.Value.x), zoom, Vector3.one * size,
                (what, progress) => Console.WriteLine(what + progress.ToString("0.00")),
                (real, data, min) => { realSize = real; heights = data; lowest = min; }));
            Wait(() => heights != null);
            if (heights == null)
            {
                Console.WriteLine("no elevations");
                return 1;
            }
            int n = heights.GetLength(0), middle = heights.GetLength(1) / 2;
            Console.WriteLine("grid " + n + "x" + heights.GetLength(1) + ", lowest " + lowest + " m, height range " + realSize.y + " m");
            var row = new System.Text.StringBuilder("middle row, west to east:");
            for (int x = 0; x < n; x += Math.Max(1, n / 8)) row.Append(' ').Append(heights[x, middle]);
            Console.WriteLine(row);
            return 0;
        }

        static string Heights(TerrainMap terrain)
        {
            var text = new System.Text.StringBuilder();
            var voxels = (VoxelTerrain)terrain;
            for (int x = 10; x <= 22; x += 2)
            {
                float top = float.NaN;
                for (int y = voxels.MaxBY; y >= voxels.MinBY && float.IsNaN(top); y--)
                {
                    var block = new Vector3i(x, y, 16);
                    if (voxels.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block)) <= 0) top = (y + 1) * VoxelMap.BlockSize;
                }
                text.Append(' ').Append(top.ToString("0.00", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        static int Edit(string folder)
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainEdit edit = TerrainEdit.CreateInstance();
            var terrain = (VoxelTerrain)edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, 0);
            Console.WriteLine("created: " + edit.HasTerrain() + ", ground across the middle:" + Heights(terrain));
            Vector3 hill = new Vector3(16, 8, 16) * terrain.GetUnit();
            for (int i = 0; i < 4; i++) edit.DoBuildBrush(terrain, BrushShape.Sphere, hill, Vector3.one * 3, 1f);
            Console.WriteLine("built:" + Heights(terrain));
            for (int i = 0; i < 4; i++) edit.DoSmoothBrush(terrain, BrushShape.Sphere, hill, Vector3.one * 4, 1f);
            Console.WriteLine("smoothed:" + Heights(terrain));

            Directory.CreateDirectory(folder);
            string result;
            bool saved = edit.SaveTerrain(terrain, folder, "edited", out result);
            Console.WriteLine((saved ? "saved " : "not saved: ") + result);
            if (!saved) return 1;

            bool destroyed = false;
            edit.DestroyTerrain(terrain, () => destroyed = true);
            Wait(() => destroyed);
            Console.WriteLine("destroyed: " + destroyed + ", has terrain " + edit.HasTerrain());

            TerrainMap loaded = null;
            bool done = false;
            edit.LoadLocalTerrain(result, (ok, map) => { done = true; loaded = map; if (!ok) Console.WriteLine("load failed"); });
            Wait(() => done && loaded != null);
            for (int i = 0; i < 5; i++) PlayerLoopRunner.RunFrame();
            Console.WriteLine(loaded != null ? "loaded " + Path.GetFileName(result) + ":" + Heights(loaded) : "not loaded");
            return loaded != null ? 0 : 1;
        }

        static int HeightTrial(int size)
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainEdit edit = TerrainEdit.CreateInstance();
            var terrain = (HeightMapTerrain)edit.CreateTerrain(TerrainType.HeightMap_Terrain, size, 16, 0);
            float h;
            Console.WriteLine("created " + terrain + " " + terrain.TryGetHeight(new Vector2(0, 0), out h) + " " + h);
            return 0;
        }

        static int Auto(MonoBehaviour runner, Vector2? place)
        {
            if (place == null) return 2;
            TerrainEdit edit = TerrainEdit.CreateInstance();
            VoxelTerrainCore.AutoCreateTerrain.HeightMap heightMap = null;
            bool got = false;
            runner.StartCoroutine(edit.LoadHeightMapFromBingMap(BingMapHelper.ElevationKey, place.Value, 11, Vector3.one * 6400, map => { got = true; heightMap = map; }));
            Wait(() => got);
            if (heightMap == null) { Console.WriteLine("no height map"); return 1; }
            var text = new System.Text.StringBuilder("height map " + heightMap.Width() + "x" + heightMap.Depth() + ", " + heightMap.MinElevation() + " to " + heightMap.MaxElevation() + " m; west to east:");
            for (int i = 0; i <= 8; i++) text.Append(' ').Append(heightMap.GetElevationBilinear(i / 8f, 0.5f).ToString("0", CultureInfo.InvariantCulture));
            Console.WriteLine(text);
            return 0;
        }

        static Vector2? Parse(string text)
        {
            string[] parts = text.Split(',');
            float lat, lon;
            if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                return new Vector2(lat, lon);
            return null;
        }

        static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }
    }
}
