using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Linq;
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
            if (args.Length < 1 || (args.Length < 2 && args[0] != "heightmap"))
            {
                Console.Error.WriteLine("usage: 135 location PLACE | 135 elevation PLACE|LAT,LON [SIZE] [ZOOM] | 135 image LAT,LON ZOOM W H");
                return 2;
            }
            if (args[0] == "edit") return Edit(args[1]);
            if (args[0] == "heightmap") return HeightMap();
            if (args[0] == "autofile") return AutoFile(args[1], args.Length > 2 ? args[2] : null);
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

        static int Texture(VoxelTerrain terrain, int x, int y, int z)
        {
            int index = -1;
            var block = new Vector3i(x, y, z);
            terrain.GetBlockTextureIndex(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block), ref index);
            return index;
        }

        /// <summary>A texture id as TerrainEdit.LoadTexture gives it (a local relative path, or a json resource id on the platform).</summary>
        static uint LoadTexture(TerrainEdit edit, string resourceId)
        {
            uint id = 0;
            bool done = false;
            edit.LoadTexture(resourceId, (ok, textureId) => { done = true; if (ok) id = textureId; });
            Wait(() => done);
            return id;
        }

        static int Edit(string folder)
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainEdit edit = TerrainEdit.CreateInstance();
            uint grass = LoadTexture(edit, "textures/grass.png");
            var terrain = (VoxelTerrain)edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, grass);
            Console.WriteLine("created: " + edit.HasTerrain() + ", ground across the middle:" + Heights(terrain));
            Vector3 hill = new Vector3(16, 8, 16) * terrain.GetUnit();
            for (int i = 0; i < 4; i++) edit.DoBuildBrush(terrain, BrushShape.Sphere, hill, Vector3.one * 3, 1f);
            Console.WriteLine("built:" + Heights(terrain));
            for (int i = 0; i < 4; i++) edit.DoSmoothBrush(terrain, BrushShape.Sphere, hill, Vector3.one * 4, 1f);
            Console.WriteLine("smoothed:" + Heights(terrain));
            Vector3 pit = new Vector3(12, 7, 16) * terrain.GetUnit();
            for (int i = 0; i < 2; i++) edit.DoDigBrush(terrain, BrushShape.Sphere, pit, Vector3.one * 3, 1f);
            Console.WriteLine("dug at block 12:" + Heights(terrain));
            edit.DoHorizontalBrush(terrain, BrushShape.Cube, new Vector3(20, 7, 16) * terrain.GetUnit(), new Vector3(3, 6, 3), 1f, 5f);
            Console.WriteLine("flattened to 5 at block 20:" + Heights(terrain));
            uint rock = LoadTexture(edit, "textures/rock.png");
            Console.WriteLine("texture rock.png: id " + rock + ", block (16, 7, 16) has texture " + Texture(terrain, 16, 7, 16));
            edit.DoPaintBrush(terrain, BrushShape.Sphere, new Vector3(16, 7, 16) * terrain.GetUnit(), Vector3.one * 4, rock, 1f);
            Console.WriteLine("painted: block (16, 7, 16) has texture " + Texture(terrain, 16, 7, 16) + " (slot of id " + rock + ": "
                + MaterialMgr.Instance.GetTextureIndexByTextureID(rock) + "), block (4, 7, 4) " + Texture(terrain, 4, 7, 4));
            var erode = new Vector3(6, 7, 24) * terrain.GetUnit();
            float before = Iso(terrain, 6, 7, 24);
            for (int i = 0; i < 4; i++) edit.DoErosionBrush(terrain, erode, Vector3.one * 3, 1f, Vector3.up);
            Console.WriteLine("eroded: iso value of block (6, 7, 24) " + before.ToString("0.00", CultureInfo.InvariantCulture) + " -> " + Iso(terrain, 6, 7, 24).ToString("0.00", CultureInfo.InvariantCulture));
            before = Iso(terrain, 26, 7, 8);
            for (int i = 0; i < 4; i++) edit.DoRoughenBrush(terrain, new Vector3(26, 7, 8) * terrain.GetUnit(), Vector3.one * 3, 1f);
            Console.WriteLine("roughened: iso value of block (26, 7, 8) " + before.ToString("0.00", CultureInfo.InvariantCulture) + " -> " + Iso(terrain, 26, 7, 8).ToString("0.00", CultureInfo.InvariantCulture));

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
            Console.WriteLine(loaded != null ? "loaded " + Path.GetFileName(result) + ":" + Heights(loaded) + ", block (16, 7, 16) has texture " + Texture((VoxelTerrain)loaded, 16, 7, 16) : "not loaded");
            return loaded != null ? 0 : 1;
        }

        static float Iso(VoxelTerrain terrain, int x, int y, int z)
        {
            var block = new Vector3i(x, y, z);
            return terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block));
        }

        static string Heights(HeightMapTerrain terrain, float z)
        {
            var text = new System.Text.StringBuilder();
            for (float x = -12; x <= 12; x += 3)
            {
                float h;
                text.Append(' ').Append(terrain.TryGetHeight(new Vector2(x, z), out h) ? h.ToString("0.00", CultureInfo.InvariantCulture) : "-");
            }
            return text.ToString();
        }

        /// <summary>The brushes on a height-map terrain (64 units across, 16 high, centred on the origin).</summary>
        static int HeightMap()
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainEdit edit = TerrainEdit.CreateInstance();
            uint grass = LoadTexture(edit, "textures/grass.png");
            var terrain = (HeightMapTerrain)edit.CreateTerrain(TerrainType.HeightMap_Terrain, 64, 16, grass);
            Console.WriteLine("height map terrain: heights across z = 0:" + Heights(terrain, 0));
            for (int i = 0; i < 3; i++) edit.DoBuildBrush(terrain, BrushShape.Sphere, new Vector3(-6, 16, 0), Vector3.one * 6, 2f);
            for (int i = 0; i < 3; i++) edit.DoDigBrush(terrain, BrushShape.Sphere, new Vector3(6, 16, 0), Vector3.one * 6, 2f);
            Console.WriteLine("built at x -6, dug at x 6:" + Heights(terrain, 0));
            for (int i = 0; i < 5; i++) edit.DoSmoothBrush(terrain, BrushShape.Sphere, new Vector3(6, 16, 0), Vector3.one * 8, 1f);
            Console.WriteLine("smoothed at x 6:" + Heights(terrain, 0));
            edit.DoErosionBrush(terrain, new Vector3(-6, 16, 9), Vector3.one * 6, 2f);
            edit.DoRoughenBrush(terrain, new Vector3(6, 16, 9), Vector3.one * 6, 2f);
            Console.WriteLine("eroded at x -6, roughened at x 6, z = 9:" + Heights(terrain, 9));
            uint rock = LoadTexture(edit, "textures/rock.png");
            var at = new Vector3(-6, 16, -9);
            Func<string> textures = () => string.Join(", ", (edit.GetTextureUseInTerrain(terrain, at) ?? new System.Collections.Generic.List<TerrainCommon.TextureInfoStruct>()).Select(t => t.name + " (" + t.uid + ")").ToArray());
            Console.WriteLine("texture at (-6, -9): " + textures());
            edit.DoPaintBrush(terrain, BrushShape.Sphere, at, Vector3.one * 6, rock, 1f);
            Console.WriteLine("painted rock: texture at (-6, -9): " + textures() + "; at (6, -9): " + string.Join(", ", edit.GetTextureUseInTerrain(terrain, new Vector3(6, 16, -9)).Select(t => t.name).ToArray()));
            return 0;
        }

        /// <summary>A 16-bit RAW height map (little-endian, rows north to south) of n x n samples: a cone 25.6 m high (a fifth of the 128 m a sample reaches) in the middle.</summary>
        internal static void WriteRaw(string path, int n)
        {
            var bytes = new byte[n * n * 2];
            for (int y = 0, i = 0; y < n; y++)
                for (int x = 0; x < n; x++, i += 2)
                {
                    float dx = (x - n / 2f) / n, dy = (y - n / 2f) / n;
                    ushort v = (ushort)(13107 * Mathf.Clamp01(1f - 2.5f * Mathf.Sqrt(dx * dx + dy * dy)));
                    bytes[i] = (byte)(v & 0xff); bytes[i + 1] = (byte)(v >> 8);
                }
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// AutoCreateTerrainWithFile: a height-map terrain made and filled from the biome file (the part's
        /// StreamingAssets/data/auto_create_terrain_data/AutoCreateTerrainParams.json by default) and a RAW height map.
        /// </summary>
        static int AutoFile(string raw, string biome)
        {
            if (!File.Exists(raw)) { WriteRaw(raw, 65); Console.WriteLine("wrote " + raw + " (65x65 16-bit samples)"); }
            biome = biome ?? Path.Combine(Application.streamingAssetsPath, "data/auto_create_terrain_data/AutoCreateTerrainParams.json");
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            var runner = new GameObject("Example135").AddComponent<Runner>();
            TerrainEdit edit = TerrainEdit.CreateInstance();
            bool? ok = null;
            TerrainMap terrain = null;
            var progress = new System.Collections.Generic.List<string>();
#pragma warning disable 618
            runner.StartCoroutine(edit.AutoCreateTerrainWithFile(TerrainType.HeightMap_Terrain, 64, 32, "textures/grass.png", biome, raw,
                (success, map) => { ok = success; terrain = map; }, p => progress.Add(p.ToString("0.00", CultureInfo.InvariantCulture))));
#pragma warning restore 618
            Wait(() => ok != null);
            Console.WriteLine("progress: " + string.Join(" ", progress.ToArray()));
            Console.WriteLine("auto-created: " + ok);
            if (ok != true) return 1;
            var heights = (HeightMapTerrain)terrain;
            Console.WriteLine("heights across z = 0:" + Heights(heights, 0));
            Func<float, string> texture = x => string.Join(", ", edit.GetTextureUseInTerrain(terrain, new Vector3(x, 0, 0)).Select(t => t.name).ToArray());
            Console.WriteLine("texture at the foot (x -24): " + texture(-24) + ", at the top (x 0): " + texture(0));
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
