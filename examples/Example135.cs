/*
 * Runs command-line checks of a terrain-editing facade and a maps helper inside a headless player
 * loop. Run picks a command by its first argument and either hands off to Edit, HeightMap,
 * AutoFile, World or Auto, or itself looks up places, elevations and images. Every asynchronous
 * library call reports through a callback that sets a captured local, and Wait pumps
 * PlayerLoopRunner frames until that local changes or a frame limit passes, so callers always
 * recheck the result afterwards. World needs UsePlatform to set the static platform address before
 * Publish and its helpers upload anything. Heights, Texture and Iso read voxel blocks back so the
 * effect of each edit can be printed.
 */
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
    //       (CreateTerrain), sculpted and painted with its brushes (build, smooth, dig, horizontal, paint, erosion, roughen),
    //       saved to FOLDER (SaveTerrain), destroyed (DestroyTerrain) and loaded back from the saved config (LoadLocalTerrain)
    //   mono out/Examples.exe 135 heightmap                           the brushes on a height-map terrain, and the texture at a place
    //   mono out/Examples.exe 135 autofile RAW [BIOME]                AutoCreateTerrainWithFile from the part's biome file and a RAW
    //       16-bit height map (written when RAW is missing), with its progress
    //   mono out/Examples.exe 135 world SERVER FOLDER [PLACE]         with the resources on the platform at SERVER (the local
    //       server): LoadTerrain by id, decorations, area water and ocean, replacement by json id, AutoCreateTerrain from
    //       resources and, with PLACE, AutoCreateTerrainWithLocation over the maps service
    //   mono out/Examples.exe 135 auto LAT,LON                        the height map TerrainEdit.LoadHeightMapFromBingMap makes
    //       for auto-creating a terrain from the maps service's elevations around the place: its size, range and a row
    public static class Example135
    {
        /// <summary>
        /// StartCoroutine is an instance method of MonoBehaviour, so this empty component, added to
        /// a fresh GameObject, is what hosts the library's coroutines.
        /// </summary>
        class Runner : MonoBehaviour { }

        /// <summary>
        /// Returns a process exit code: 0 on success, 1 when a lookup, download or load fails, and
        /// 2 for bad usage.
        /// </summary>
        public static int Run(string[] args)
        {
            // Only heightmap runs without a second argument; every other command needs at least
            // one more.
            if (args.Length < 1 || (args.Length < 2 && args[0] != "heightmap"))
            {
                Console.Error.WriteLine("usage: 135 location PLACE | 135 elevation PLACE|LAT,LON [SIZE] [ZOOM] | 135 image LAT,LON ZOOM W H | 135 edit FOLDER | 135 heightmap | 135 autofile RAW [BIOME] | 135 world SERVER FOLDER [PLACE] | 135 auto LAT,LON");
                return 2;
            }
            // These commands return before the runner below is created; AutoFile and World make
            // their own.
            if (args[0] == "edit") return Edit(args[1]);
            if (args[0] == "heightmap") return HeightMap();
            if (args[0] == "autofile") return AutoFile(args[1], args.Length > 2 ? args[2] : null);
            if (args[0] == "world") return World(args[1], args[2], args.Length > 3 ? args[3] : null);
            // All the remaining commands start coroutines on this runner.
            var runner = new GameObject("Example135").AddComponent<Runner>();
            if (args[0] == "auto") return Auto(runner, Parse(args[1]));
            string key = BingMapHelper.ElevationKey;
            // With fewer than five arguments, image falls through to the place lookup below and
            // ends there as if it were location.
            if (args[0] == "image" && args.Length >= 5)
            {
                Vector2 latLong = Parse(args[1]).Value;
                // Parse yields (latitude, longitude), which MakeImageURL receives in that order
                // along with the zoom and a width-by-height size; the last argument is passed as
                // 0.
                string url = BingMapHelper.MakeImageURL(latLong, int.Parse(args[2]), new Vector2(int.Parse(args[3]), int.Parse(args[4])), 0);
                Console.WriteLine(url);
                // WWW starts the download, and Wait pumps frames until isDone; the texture's size
                // is printed only when there is no error.
                var www = new WWW(url);
                Wait(() => www.isDone);
                Console.WriteLine(www.error ?? "image " + www.texture.width + "x" + www.texture.height);
                return www.error == null ? 0 : 1;
            }

            // Coordinates written as LAT,LON skip the lookup; any other text is treated as a place
            // name to look up.
            Vector2? place = Parse(args[1]);
            if (place == null)
            {
                bool done = false;
                // The callback sets done whether or not the lookup succeeded and writes place only
                // on success, so a failed or timed-out lookup leaves place null.
                runner.StartCoroutine(BingMapHelper.GetLatLongByLocation(key, args[1], (ok, latLong) =>
                {
                    done = true;
                    if (ok) place = latLong;
                }));
                Wait(() => done);
                Console.WriteLine(place != null ? "location " + args[1] + ": " + place.Value.x + ", " + place.Value.y : "no location " + args[1]);
                if (place == null) return 1;
            }
            // The location command ends here; only elevation goes on to fetch a grid.
            if (args[0] != "elevation") return 0;

            // Invariant culture makes a decimal point such as "3200.5" parse the same under any
            // locale.
            float size = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 6400f;
            float zoom = args.Length > 3 ? float.Parse(args[3], CultureInfo.InvariantCulture) : 11f;
            float[,] heights = null;
            Vector3 realSize = Vector3.zero;
            float lowest = 0;
            // The place is swapped to (longitude, latitude) because StartGetElevationHeightMap
            // takes longitude first, and all three components of the size equal SIZE. The
            // finishing callback hands over the real size, whose y is printed as the height range,
            // then the grid and the lowest elevation; setting heights is what ends the wait below.
            runner.StartCoroutine(BingMapHelper.StartGetElevationHeightMap(key, new Vector2(place.Value.y, place.Value.x), zoom, Vector3.one * size,
                (what, progress) => Console.WriteLine(what + progress.ToString("0.00")),
                (real, data, min) => { realSize = real; heights = data; lowest = min; }));
            Wait(() => heights != null);
            // Wait returns after its frame limit even if the callback never ran, so heights can
            // still be null here.
            if (heights == null)
            {
                Console.WriteLine("no elevations");
                return 1;
            }
            // The first index runs along the printed row and the second picks its middle; a 20x20
            // grid, for example, samples heights[x, 10].
            int n = heights.GetLength(0), middle = heights.GetLength(1) / 2;
            Console.WriteLine("grid " + n + "x" + heights.GetLength(1) + ", lowest " + lowest + " m, height range " + realSize.y + " m");
            var row = new System.Text.StringBuilder("middle row, west to east:");
            // The step is an eighth of the row and at least 1: for n = 20 it is 2, giving ten
            // samples at x = 0, 2, ..., 18, and for n = 5 it is 1.
            for (int x = 0; x < n; x += Math.Max(1, n / 8)) row.Append(' ').Append(heights[x, middle]);
            Console.WriteLine(row);
            return 0;
        }

        /// <summary>
        /// Reads the ground height at every second block from x = 10 to 22 along z = 16, the middle
        /// of the 32-block terrains this file makes, giving seven numbers per call.
        /// </summary>
        static string Heights(TerrainMap terrain)
        {
            var text = new System.Text.StringBuilder();
            // The cast throws InvalidCastException for a map that isn't a VoxelTerrain, so this
            // overload suits voxel terrains only.
            var voxels = (VoxelTerrain)terrain;
            for (int x = 10; x <= 22; x += 2)
            {
                float top = float.NaN;
                // Scans each column from the top block down and stops at the first block whose iso
                // value is at most 0, taking that block's top face as the ground: a hit at y = 7
                // gives 8 * BlockSize. A column with no such block prints NaN.
                for (int y = voxels.MaxBY; y >= voxels.MinBY && float.IsNaN(top); y--)
                {
                    var block = new Vector3i(x, y, 16);
                    // Every voxel read in this file splits block coordinates into a chunk position
                    // and a position inside that chunk.
                    if (voxels.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block)) <= 0) top = (y + 1) * VoxelMap.BlockSize;
                }
                text.Append(' ').Append(top.ToString("0.00", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        /// <summary>
        /// Returns the texture index stored at one block.
        /// </summary>
        static int Texture(VoxelTerrain terrain, int x, int y, int z)
        {
            // Starts at -1, so a call that leaves the ref unchanged prints as -1.
            int index = -1;
            var block = new Vector3i(x, y, z);
            terrain.GetBlockTextureIndex(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block), ref index);
            return index;
        }

        /// <summary>A texture id as TerrainEdit.LoadTexture gives it (a local relative path, or a json resource id on the platform).</summary>
        static uint LoadTexture(TerrainEdit edit, string resourceId)
        {
            // Stays 0 when the load fails or the wait times out, so callers that print it show 0
            // for no texture.
            uint id = 0;
            bool done = false;
            edit.LoadTexture(resourceId, (ok, textureId) => { done = true; if (ok) id = textureId; });
            Wait(() => done);
            return id;
        }

        static int Edit(string folder)
        {
            // Gives the scene a camera tagged MainCamera, the tag Camera.main looks up, before the
            // facade is created.
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainEdit edit = TerrainEdit.CreateInstance();
            uint grass = LoadTexture(edit, "textures/grass.png");
            // The terrain is 32 blocks across and 16 high, so block 16 is the middle column
            // Heights reads around; grass is the id from LoadTexture, 0 if that failed.
            var terrain = (VoxelTerrain)edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, grass);
            Console.WriteLine("created: " + edit.HasTerrain() + ", ground across the middle:" + Heights(terrain));
            // Block coordinates times GetUnit give world positions, so (16, 8, 16) is the middle
            // of the terrain, half way up.
            Vector3 hill = new Vector3(16, 8, 16) * terrain.GetUnit();
            // Each call applies the brush once at strength 1; the four passes add up, and Heights
            // after each stage shows the change along z = 16.
            for (int i = 0; i < 4; i++) edit.DoBuildBrush(terrain, BrushShape.Sphere, hill, Vector3.one * 3, 1f);
            Console.WriteLine("built:" + Heights(terrain));
            for (int i = 0; i < 4; i++) edit.DoSmoothBrush(terrain, BrushShape.Sphere, hill, Vector3.one * 4, 1f);
            Console.WriteLine("smoothed:" + Heights(terrain));
            // The pit at block 12 falls on one of the columns Heights samples, so the dig shows in
            // its output.
            Vector3 pit = new Vector3(12, 7, 16) * terrain.GetUnit();
            for (int i = 0; i < 2; i++) edit.DoDigBrush(terrain, BrushShape.Sphere, pit, Vector3.one * 3, 1f);
            Console.WriteLine("dug at block 12:" + Heights(terrain));
            // A cube 3 wide and 6 high at block 20, with 5 as the level the output line reports
            // flattening to.
            edit.DoHorizontalBrush(terrain, BrushShape.Cube, new Vector3(20, 7, 16) * terrain.GetUnit(), new Vector3(3, 6, 3), 1f, 5f);
            Console.WriteLine("flattened to 5 at block 20:" + Heights(terrain));
            uint rock = LoadTexture(edit, "textures/rock.png");
            // The index is read before painting so that the line after painting can be compared
            // with it and with the slot MaterialMgr gives rock's id.
            Console.WriteLine("texture rock.png: id " + rock + ", block (16, 7, 16) has texture " + Texture(terrain, 16, 7, 16));
            edit.DoPaintBrush(terrain, BrushShape.Sphere, new Vector3(16, 7, 16) * terrain.GetUnit(), Vector3.one * 4, rock, 1f);
            // Block (4, 7, 4) is read as a point away from the brush at (16, 7, 16), for
            // comparison.
            Console.WriteLine("painted: block (16, 7, 16) has texture " + Texture(terrain, 16, 7, 16) + " (slot of id " + rock + ": "
                + MaterialMgr.Instance.GetTextureIndexByTextureID(rock) + "), block (4, 7, 4) " + Texture(terrain, 4, 7, 4));
            var erode = new Vector3(6, 7, 24) * terrain.GetUnit();
            // Erosion and roughening are checked through one block's iso value before and after,
            // at z = 24 and z = 8, away from the z = 16 row that Heights reads.
            float before = Iso(terrain, 6, 7, 24);
            for (int i = 0; i < 4; i++) edit.DoErosionBrush(terrain, erode, Vector3.one * 3, 1f, Vector3.up);
            Console.WriteLine("eroded: iso value of block (6, 7, 24) " + before.ToString("0.00", CultureInfo.InvariantCulture) + " -> " + Iso(terrain, 6, 7, 24).ToString("0.00", CultureInfo.InvariantCulture));
            before = Iso(terrain, 26, 7, 8);
            for (int i = 0; i < 4; i++) edit.DoRoughenBrush(terrain, new Vector3(26, 7, 8) * terrain.GetUnit(), Vector3.one * 3, 1f);
            Console.WriteLine("roughened: iso value of block (26, 7, 8) " + before.ToString("0.00", CultureInfo.InvariantCulture) + " -> " + Iso(terrain, 26, 7, 8).ToString("0.00", CultureInfo.InvariantCulture));

            // SaveTerrain gets an absolute path to a folder that now exists, and "edited" as the
            // name to save under.
            Directory.CreateDirectory(folder);
            string result;
            // result is printed either way and, after a successful save, is the path handed to
            // LoadLocalTerrain below.
            bool saved = edit.SaveTerrain(terrain, Path.GetFullPath(folder), "edited", out result);
            Console.WriteLine((saved ? "saved " : "not saved: ") + result);
            if (!saved) return 1;

            bool destroyed = false;
            // The wait lets the destroy callback run before HasTerrain is read, so the printed
            // state follows the destroy.
            edit.DestroyTerrain(terrain, () => destroyed = true);
            Wait(() => destroyed);
            Console.WriteLine("destroyed: " + destroyed + ", has terrain " + edit.HasTerrain());

            TerrainMap loaded = null;
            bool done = false;
            // A callback with ok false only prints a message; because the wait also needs a map, a
            // callback with no map keeps the loop going up to its frame limit.
            edit.LoadLocalTerrain(result, (ok, map) => { done = true; loaded = map; if (!ok) Console.WriteLine("load failed"); });
            Wait(() => done && loaded != null);
            // The heights and the texture at (16, 7, 16) are read again so they can be compared
            // with the values printed before saving.
            Console.WriteLine(loaded != null ? "loaded " + Path.GetFileName(result) + ":" + Heights(loaded) + ", block (16, 7, 16) has texture " + Texture((VoxelTerrain)loaded, 16, 7, 16) : "not loaded");
            return loaded != null ? 0 : 1;
        }

        /// <summary>
        /// Reads the iso value of one block; Heights treats values at most 0 as ground.
        /// </summary>
        static float Iso(VoxelTerrain terrain, int x, int y, int z)
        {
            var block = new Vector3i(x, y, z);
            return terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block));
        }

        /// <summary>
        /// Samples heights at nine points from x = -12 to 12 in steps of 3 along the given z,
        /// shifted by offsetX: with offsetX 16 they run from 4 to 28. A point where TryGetHeight
        /// fails prints "-".
        /// </summary>
        static string Heights(HeightMapTerrain terrain, float z, float offsetX = 0)
        {
            var text = new System.Text.StringBuilder();
            for (float x = -12 + offsetX; x <= 12 + offsetX; x += 3)
            {
                float h;
                text.Append(' ').Append(terrain.TryGetHeight(new Vector2(x, z), out h) ? h.ToString("0.00", CultureInfo.InvariantCulture) : "-");
            }
            return text.ToString();
        }

        /// <summary>The brushes on a height-map terrain (64 units across, 16 high, centred on the origin).</summary>
        static int HeightMap()
        {
            // The same camera set-up as Edit.
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainEdit edit = TerrainEdit.CreateInstance();
            uint grass = LoadTexture(edit, "textures/grass.png");
            var terrain = (HeightMapTerrain)edit.CreateTerrain(TerrainType.HeightMap_Terrain, 64, 16, grass);
            Console.WriteLine("height map terrain: heights across z = 0:" + Heights(terrain, 0));
            // Build and dig start at y = 16, the top of the 16-high terrain, at x = -6 and x = 6
            // on z = 0, points that the samples of Heights hit directly.
            for (int i = 0; i < 3; i++) edit.DoBuildBrush(terrain, BrushShape.Sphere, new Vector3(-6, 16, 0), Vector3.one * 6, 2f);
            for (int i = 0; i < 3; i++) edit.DoDigBrush(terrain, BrushShape.Sphere, new Vector3(6, 16, 0), Vector3.one * 6, 2f);
            Console.WriteLine("built at x -6, dug at x 6:" + Heights(terrain, 0));
            // A wider brush (8) than the dig (6), applied five times over the dug spot.
            for (int i = 0; i < 5; i++) edit.DoSmoothBrush(terrain, BrushShape.Sphere, new Vector3(6, 16, 0), Vector3.one * 8, 1f);
            Console.WriteLine("smoothed at x 6:" + Heights(terrain, 0));
            // Erosion and roughening act at z = 9 and are read along that row.
            edit.DoErosionBrush(terrain, new Vector3(-6, 16, 9), Vector3.one * 6, 2f);
            edit.DoRoughenBrush(terrain, new Vector3(6, 16, 9), Vector3.one * 6, 2f);
            Console.WriteLine("eroded at x -6, roughened at x 6, z = 9:" + Heights(terrain, 9));
            uint rock = LoadTexture(edit, "textures/rock.png");
            var at = new Vector3(-6, 16, -9);
            // Lists the name and uid of each texture in use at the point; a null list from
            // GetTextureUseInTerrain prints as nothing rather than throwing.
            Func<string> textures = () => string.Join(", ", (edit.GetTextureUseInTerrain(terrain, at) ?? new System.Collections.Generic.List<TerrainCommon.TextureInfoStruct>()).Select(t => t.name + " (" + t.uid + ")").ToArray());
            Console.WriteLine("texture at (-6, -9): " + textures());
            // Paints rock around (-6, -9); (6, -9) is read afterwards for comparison.
            edit.DoPaintBrush(terrain, BrushShape.Sphere, at, Vector3.one * 6, rock, 1f);
            Console.WriteLine("painted rock: texture at (-6, -9): " + textures() + "; at (6, -9): " + string.Join(", ", edit.GetTextureUseInTerrain(terrain, new Vector3(6, 16, -9)).Select(t => t.name).ToArray()));
            return 0;
        }

        /// <summary>A 16-bit RAW height map (little-endian, rows north to south) of n x n samples: a cone 25.6 m high (a fifth of the 128 m a sample reaches) in the middle.</summary>
        internal static void WriteRaw(string path, int n)
        {
            // Two bytes per sample, n * n samples in row order.
            var bytes = new byte[n * n * 2];
            for (int y = 0, i = 0; y < n; y++)
                for (int x = 0; x < n; x++, i += 2)
                {
                    // dx and dy measure the offset from the centre as a fraction of the width, so
                    // the cone falls to 0 at a distance of 1 / 2.5 = 0.4. For n = 65 the centre is
                    // at 32.5, so sample (32, 32) lies 0.011 away and gets 12750, while corner (0,
                    // 0), 0.71 away, gets 0.
                    float dx = (x - n / 2f) / n, dy = (y - n / 2f) / n;
                    ushort v = (ushort)(13107 * Mathf.Clamp01(1f - 2.5f * Mathf.Sqrt(dx * dx + dy * dy)));
                    // Low byte first makes the file little-endian; i advances by 2 per sample.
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
            // A missing RAW file is first written as a 65x65 cone, so the command also runs
            // without prepared input.
            if (!File.Exists(raw)) { WriteRaw(raw, 65); Console.WriteLine("wrote " + raw + " (65x65 16-bit samples)"); }
            // Without BIOME, the default parameters file under StreamingAssets is used.
            biome = biome ?? Path.Combine(Application.streamingAssetsPath, "data/auto_create_terrain_data/AutoCreateTerrainParams.json");
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            var runner = new GameObject("Example135").AddComponent<Runner>();
            TerrainEdit edit = TerrainEdit.CreateInstance();
            // Null until the callback runs, so the check ok != true below turns both a failure and
            // a time-out into exit code 1.
            bool? ok = null;
            TerrainMap terrain = null;
            var progress = new System.Collections.Generic.List<string>();
#pragma warning disable 618
            // Warning 618 flags use of a member marked Obsolete and is silenced only around this
            // call. The terrain is 64 across and 32 high, with its texture given by path; each
            // progress report is kept as text so that all of them print on one line after the
            // wait.
            runner.StartCoroutine(edit.AutoCreateTerrainWithFile(TerrainType.HeightMap_Terrain, 64, 32, "textures/grass.png", biome, raw,
                (success, map) => { ok = success; terrain = map; }, p => progress.Add(p.ToString("0.00", CultureInfo.InvariantCulture))));
#pragma warning restore 618
            Wait(() => ok != null);
            Console.WriteLine("progress: " + string.Join(" ", progress.ToArray()));
            Console.WriteLine("auto-created: " + ok);
            if (ok != true) return 1;
            var heights = (HeightMapTerrain)terrain;
            Console.WriteLine("heights across z = 0:" + Heights(heights, 0));
            // Textures in use at y = 0 on z = 0 at x -24 and x 0, the points the output calls the
            // foot and the top.
            Func<float, string> texture = x => string.Join(", ", edit.GetTextureUseInTerrain(terrain, new Vector3(x, 0, 0)).Select(t => t.name).ToArray());
            Console.WriteLine("texture at the foot (x -24): " + texture(-24) + ", at the top (x 0): " + texture(0));
            return 0;
        }

        /// <summary>
        /// The platform's base address, always ending in one slash; UsePlatform sets it and Publish
        /// reads it, so UsePlatform must run first.
        /// </summary>
        static string platform;

        /// <summary>The resource platform's stand-in at SERVER (http://HOST:PORT/), for 110's and 151's clients, as the host sets them.</summary>
        static void UsePlatform(string server)
        {
            platform = server.TrimEnd('/') + "/";
            // A fresh GUID gives each run a new cache folder, so nothing cached by an earlier run
            // is reused.
            string cache = Path.Combine(Path.GetTempPath(), "example135-cache-" + Guid.NewGuid().ToString("N")) + "/";
            // The res, cs and uc services are all taken as paths under the one base address.
            ResTransfer.ResTransferCompontent.Instance.Init(platform + "res", platform + "cs", platform + "uc", "", "", cache, null);
            ResTransfer.ResTransferCompontent.Instance.SetMacToken(new ResTransfer.UserCenter.UcMacToken("example", DateTime.Now, "example-key", "example"));
            GarreLor.ResFactory.Instance.Init(new Uri(platform).Authority + "/cs", platform + "res", cache, false, "example135");
        }

        /// <summary>Publishes content made by the run as a resource of the platform: the file uploaded to the CS (HTTPClient's upload), then its record.</summary>
        static string Publish(string folder, string name, byte[] content)
        {
            // One new GUID serves as the upload session, as the folder of the stored file and as
            // the resource id that the record is posted under and Publish returns.
            string id = Guid.NewGuid().ToString();
            string file = Path.Combine(folder, name), dist = "/edu/esp/assets/" + id + ".pkg/" + name;
            // The content is also written to the local folder, because the upload reads it from a
            // file.
            File.WriteAllBytes(file, content);
            bool done = false, ok = false;
            // Both the finishing callback and the error callback end the wait, but only a
            // successful response sets ok; a timed-out wait also leaves ok false, so the method
            // throws below.
            HTTPClient.Module.NDCSModule.Instance.Upload(new Uri(platform + "cs/v0.1/upload?session=" + id), file, dist, "1",
                (r, response) => { ok = response != null && response.IsSuccess; done = true; }, null, null, r => done = true, 64 * 1024);
            Wait(() => done);
            if (!ok) throw new Exception("upload of " + name + " failed");
            // The file is the resource's source and, for its json and config files, its config file too.
            string location = "{\"location\":\"${ref-path}" + dist + "\",\"size\":" + content.Length + "}";
            // The record gives version v0.1 and status CREATED, and points both source and config
            // at the uploaded file with its byte size.
            string record = "{\"title\":\"" + name + "\",\"life_cycle\":{\"version\":\"v0.1\",\"status\":\"CREATED\"},\"tech_info\":{\"source\":" + location + ",\"config\":" + location + "}}";
            using (var client = new System.Net.WebClient())
            {
                client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
                // The record is posted to the res service at the path ending in the same id.
                client.UploadString(platform + "res/v0.6/assets/" + id, "POST", record);
            }
            return id;
        }

        /// <summary>A bundle of the engine stand-in: a zip of its files.</summary>
        static byte[] Bundle(params string[] nameAndText)
        {
            // Arguments come in name, text pairs, and each text becomes one UTF-8 zip entry; the
            // archive is saved into memory and its bytes are returned.
            using (var zip = new Ionic.Zip.ZipFile())
            using (var ms = new MemoryStream())
            {
                for (int i = 0; i < nameAndText.Length; i += 2) zip.AddEntry(nameAndText[i], Text(nameAndText[i + 1]));
                zip.Save(ms);
                return ms.ToArray();
            }
        }

        static byte[] Text(string text) { return System.Text.Encoding.UTF8.GetBytes(text); }

        /// <summary>A decoration template as the platform holds it: the model bundle (a prefab with a renderer and its material) and its TerraDecoration json.</summary>
        static string PublishDecoration(string folder, string name, string colour)
        {
            // The bundle is published first because the json below needs its resource id as uid;
            // the prefab's renderer names its material after the .mat entry, whose _Color is the
            // colour given as "r,g,b,a".
            string model = Publish(folder, name + ".assetbundle", Bundle(name + ".prefab", "GameObject: " + name + "\n  GameObject: Body\n    Component: UnityEngine.MeshRenderer\n      sharedMaterials: [" + name + "Paint]\n",
                name + "Paint.mat", "shader: Standard\n_Color: " + colour + "\n"));
            // Returns the json's id, not the bundle's; that is the id LoadDecoration,
            // AddDecoration and the replace calls take.
            return Publish(folder, name + ".json", Text("{\"TerraDecoration\":{\"data\":{\"name\":\"" + name + "\",\"uid\":\"" + model + "\",\"placeType\":\"Ground\"}}}"));
        }

        /// <summary>A texture as the platform holds it: the image and its TerraTexture json.</summary>
        static string PublishTexture(string folder, string name)
        {
            // A 4x4 texture is enough to give the image resource real PNG bytes.
            var image = new Texture2D(4, 4);
            string texture = Publish(folder, name + ".png", image.EncodeToPNG());
            // The json points at the image by its id as uid, and its own id is returned, the id
            // that LoadTexture and ReplaceTextures take.
            return Publish(folder, name + ".json", Text("{\"TerraTexture\":{\"data\":{\"name\":\"" + name + "\",\"uid\":\"" + texture + "\"}}}"));
        }

        static string Names(System.Collections.Generic.IEnumerable<GameObject> objects)
        {
            // Prints each object's name and its x, z position; Unity's == null is also true for
            // destroyed objects, which print as null.
            return string.Join(", ", objects.Select(o => o == null ? "null" : o.name + " at " + o.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture) + "," + o.transform.position.z.ToString("0.#", CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>
        /// The jobs that take their resources from the platform (151's ResManagerConfig.json names it): a saved map loaded
        /// by its resource id (LoadTerrain); decoration templates (LoadDecoration), placed one by one, in a list and
        /// scattered over a disc, then removed in a box; area water in a dug hollow and the ocean; textures, decorations
        /// and their materials replaced by json resource id; a terrain auto-created from a biome and a height map
        /// published as resources (AutoCreateTerrain) and, with PLACE, from the maps service (AutoCreateTerrainWithLocation).
        /// </summary>
        static int World(string server, string folder, string place)
        {
            Directory.CreateDirectory(folder);
            // The camera is kept so it can be passed to LoadTerrain and CreateTerrain.
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            var runner = new GameObject("Example135").AddComponent<Runner>();
            UsePlatform(server);
            TerrainEdit edit = TerrainEdit.CreateInstance();

            // Job 1: a map saved by the editor, published, loaded back by its resource id.
            var voxels = (VoxelTerrain)edit.CreateTerrain(TerrainType.Voxel_Terrain, 32, 16, 0);
            // The voxel terrain is created with texture 0 because no texture is loaded yet; the
            // build passes raise a hill at its middle.
            for (int i = 0; i < 4; i++) edit.DoBuildBrush(voxels, BrushShape.Sphere, new Vector3(16, 8, 16) * voxels.GetUnit(), Vector3.one * 3, 1f);
            string saved;
            // SaveTerrain writes hill.NewVoxelTerra into the folder, the file read back and
            // published on the next line.
            edit.SaveTerrain(voxels, folder, "hill", out saved);
            string mapId = Publish(folder, "hill-map.NewVoxelTerra", File.ReadAllBytes(Path.Combine(folder, "hill.NewVoxelTerra")));
            TerrainMap loaded = null;
            bool done = false;
            // The callback sets done whether or not a map arrived; a null map makes the command
            // fail just below.
            edit.LoadTerrain(mapId, camera, map => { loaded = map; done = true; });
            Wait(() => done);
            // Heights casts to VoxelTerrain, so the map published from the voxel save must load
            // back as one.
            Console.WriteLine("LoadTerrain " + mapId + ": " + (loaded == null ? "failed" : loaded.name + ", ground across the middle:" + Heights(loaded)));
            if (loaded == null) return 1;

            // Job 3: decorations on a height-map terrain.
            string tree = PublishDecoration(folder, "Tree", "0.2,0.6,0.2,1"), bush = PublishDecoration(folder, "Bush", "0.4,0.8,0.1,1");
            // Each Publish helper returns the json's resource id, used for every later lookup,
            // load and replacement.
            string grassJson = PublishTexture(folder, "Grass"), sandJson = PublishTexture(folder, "Sand");
            uint grass = LoadTexture(edit, grassJson);
            // A GUID nobody published shows what LoadTexture gives for an unknown id: 0 when the
            // load fails.
            Console.WriteLine("LoadTexture " + grassJson + ": id " + grass + ", a json id nobody published: " + LoadTexture(edit, Guid.NewGuid().ToString()));
            done = false;
            var terrain = (HeightMapTerrain)edit.CreateTerrain(TerrainType.HeightMap_Terrain, 64, 16, grass, camera);
            // done is reset before each asynchronous call because every wait below reuses it.
            bool treeLoaded = false;
            edit.LoadDecoration(tree, ok => { treeLoaded = ok; done = true; });
            Wait(() => done);
            done = false;
            // Starts true, so a printed false comes from the callback and not from the initial
            // value.
            bool unknownLoaded = true;
            edit.LoadDecoration(Guid.NewGuid().ToString(), ok => { unknownLoaded = ok; done = true; });
            Wait(() => done);
            Console.WriteLine("LoadDecoration Tree: " + treeLoaded + ", an unknown id: " + unknownLoaded);
            // One tree at (4, 4), placed from y = 16, the top of the 16-high terrain.
            var one = edit.AddDecoration(terrain, tree, new DecorationPlaceInfo { Position = new Vector3(4, 16, 4), Rotate = Quaternion.identity, Scale = Vector3.one });
            // Tree's template was loaded above and Bush's never was; Names prints null for any
            // entry of the list that comes back null.
            var list = edit.AddDecorations(terrain, new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, DecorationPlaceInfo>>
            {
                new System.Collections.Generic.KeyValuePair<string, DecorationPlaceInfo>(tree, new DecorationPlaceInfo { Position = new Vector3(-4, 16, 4), Rotate = Quaternion.identity, Scale = Vector3.one }),
                new System.Collections.Generic.KeyValuePair<string, DecorationPlaceInfo>(bush, new DecorationPlaceInfo { Position = new Vector3(-4, 16, -4), Rotate = Quaternion.identity, Scale = Vector3.one }),
            });
            Console.WriteLine("AddDecoration: " + Names(new[] { one }) + " (under " + one.transform.parent.name + "); AddDecorations (Tree, Bush not loaded): " + Names(list));
            // A disc centred on (-16, -16) whose 10-unit size gives the radius 5 the output
            // checks; the limit 5.01 leaves room for float rounding.
            var scattered = edit.PlaceMultiPleDecoration(terrain, new Vector3(-16, 16, -16), new Vector3(10, 0, 10), new System.Collections.Generic.List<string> { tree }, 0.1f,
                new DecorationDirectionAndScale(0.8f, 1.2f, PlaceDirection.ParallelToAxisY));
            Console.WriteLine("PlaceMultiPleDecoration (radius 5, density 0.1): " + scattered.Count + " trees, all within 5 of (-16, -16): "
                + scattered.All(o => Vector2.Distance(new Vector2(o.transform.position.x, o.transform.position.z), new Vector2(-16, -16)) <= 5.01f));
            // Only the first decoration type's total is printed; with none, FirstOrDefault gives
            // null, which concatenates as nothing.
            Console.WriteLine("decorations: " + edit.GetAllDecorationTotal().Select(t => t.decName + " x" + t.decTotal).FirstOrDefault());
            // The box, 12 wide and 40 high around (-16, -16), covers the whole radius-5 disc.
            var removed = edit.RemoveDecorations(terrain, new Vector3(-16, 16, -16), new Vector3(12, 40, 12));
            // Destroying an object in Unity takes effect at the end of a frame, so a frame is run
            // before counting which removed entries now compare equal to null.
            PlayerLoopRunner.RunFrame();
            // A 64-unit box at the origin spans the whole terrain, so the count left covers every
            // decoration still placed.
            Console.WriteLine("RemoveDecorations in a box around (-16, -16): " + removed.Count + " removed, " + removed.Count(o => o == null) + " of them gone from the scene; left: "
                + edit.GetRegionDecorations(terrain, Vector3.zero, new Vector3(64, 64, 64)).Count);

            // Job 3: water in a hollow, and the ocean.
            for (int i = 0; i < 3; i++) edit.DoDigBrush(terrain, BrushShape.Sphere, new Vector3(16, 16, 16), Vector3.one * 8, 3f);
            // The three digs above, 8 wide at strength 3 around (16, 16, 16), make the hollow that
            // the area water needs.
            GameObject water;
            // offsetX 16 moves the samples to x = 4..28, across the hollow.
            Console.WriteLine("dug a hollow at (16, 16): heights across z = 16:" + Heights(terrain, 16, 16));
            // The point (19, 12, 16) lies inside the hollow, below the original surface at 16.
            bool made = edit.TryCreateAreaWater(terrain, new Vector3(19, 12, 16), out water);
            float level;
            // GetWaterHeight is read only when the water was made.
            Console.WriteLine("TryCreateAreaWater in the dug hollow: " + made + (made ? ", " + water.name + ", water height there " + (edit.GetWaterHeight(terrain, 16, 16, out level) ? level.ToString("0.00", CultureInfo.InvariantCulture) : "none") : ""));
            GameObject none;
            // A point just above the undug surface, for comparison with the hollow.
            Console.WriteLine("TryCreateAreaWater on the flat: " + edit.TryCreateAreaWater(terrain, new Vector3(-20, 16.5f, 20), out none));
            edit.ShowOcean(terrain);
            // Ocean level 10 lies below the flat surface at 16; HideOcean afterwards leaves it off
            // for the later jobs.
            edit.SetOceanLevel(terrain, 10f);
            Console.WriteLine("ShowOcean: shown " + terrain._IsShowOcean + ", ocean level " + edit.GetOceanLevel(terrain));
            edit.HideOcean(terrain);

            // Job 5: replacement by json resource id.
            bool[] replaced = null;
            // Two pairs, grass to sand, which the terrain uses, and an unpublished GUID to sand;
            // the callback receives one bool per pair, and a non-null array ends the wait.
            edit.ReplaceTextures(terrain, new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>
                { new System.Collections.Generic.KeyValuePair<string, string>(grassJson, sandJson), new System.Collections.Generic.KeyValuePair<string, string>(Guid.NewGuid().ToString(), sandJson) }, r => replaced = r);
            Wait(() => replaced != null);
            // The texture at (0, 0) shows whether grass was replaced there.
            Console.WriteLine("ReplaceTextures Grass -> Sand, unused -> Sand: " + string.Join(", ", replaced) + "; texture at (0, 0): "
                + string.Join(", ", edit.GetTextureUseInTerrain(terrain, Vector3.zero).Select(t => t.name).ToArray()));
            replaced = null;
            // Every Tree is to become a Bush; replaced is reset to null first because it is the
            // wait's condition.
            edit.ReplaceDecorations(terrain, new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>
                { new System.Collections.Generic.KeyValuePair<string, string>(tree, bush) }, r => replaced = r);
            Wait(() => replaced != null);
            // A frame is run so replaced objects have left the scene before the list is printed.
            PlayerLoopRunner.RunFrame();
            Console.WriteLine("ReplaceDecorations Tree -> Bush: " + string.Join(", ", replaced) + "; decorations now: " + Names(edit.GetRegionDecorations(terrain, Vector3.zero, new Vector3(64, 64, 64))));
            // RedBush's template supplies the red material that replaces Bush's.
            string red = PublishDecoration(folder, "RedBush", "1,0,0,1");
            replaced = null;
            edit.ReplaceDecorationsMaterials(terrain, new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>
                { new System.Collections.Generic.KeyValuePair<string, string>(bush, red) }, r => replaced = r);
            Wait(() => replaced != null);
            // The renderer of the first decoration on the terrain shows, through its materials and
            // colours, whether the material was swapped.
            var first = edit.GetRegionDecorations(terrain, Vector3.zero, new Vector3(64, 64, 64)).First();
            var renderer = first.GetComponentInChildren<MeshRenderer>();
            Console.WriteLine("ReplaceDecorationsMaterials Bush -> RedBush's: " + string.Join(", ", replaced) + "; " + first.name + "'s material "
                + (renderer == null ? "no renderer" : string.Join(", ", renderer.sharedMaterials.Select(m => m == null ? "null" : m.name + " " + m.color).ToArray())));

            // Job 4: auto-creation from a biome and a height map published as resources.
            string biomeText = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "data/auto_create_terrain_data/AutoCreateTerrainParams.json"))
                .Replace("\"decorationParamsList\": []", "\"decorationParamsList\": [{ \"decorationName\": \"Tree\", \"jsonGuid\": \"" + tree + "\", \"minScale\": 1, \"maxScale\": 1, \"parallelToHitNormal\": false, \"density\": 0.002, \"threshold\": 0, \"seed\": 1, \"terrainFeaturesIndexes\": [0] }]");
            // biomeText adds one Tree entry with the tree's json id by replacing the empty
            // decoration list's text; if the file's text differs, Replace leaves it unchanged and
            // no trees are planted.
            string biomeId = Publish(folder, "biome.json", Text(biomeText));
            string raw = Path.Combine(folder, "hill.raw");
            // A 65x65 cone written locally, then published as a raw resource.
            WriteRaw(raw, 65);
            string heightId = Publish(folder, "heightmap.raw", File.ReadAllBytes(raw));
            bool destroyed = false;
            // The decorated terrain is destroyed, and its callback waited for, before a new 64x32
            // terrain is made for auto-creation.
            edit.DestroyTerrain(terrain, () => destroyed = true);
            Wait(() => destroyed);
            var auto = (HeightMapTerrain)edit.CreateTerrain(TerrainType.HeightMap_Terrain, 64, 32, grass, camera);
            bool? created = null;
            var progress = new System.Collections.Generic.List<string>();
            // The biome and the height map are both given by resource id; the callback's bool ends
            // the wait, and each progress report is kept as text.
            runner.StartCoroutine(edit.AutoCreateTerrain(auto, biomeId, heightId, 64, ok => created = ok, p => progress.Add(p.ToString("0.00", CultureInfo.InvariantCulture))));
            Wait(() => created != null);
            Console.WriteLine("AutoCreateTerrain from resources: " + created + ", progress " + string.Join(" ", progress.ToArray()));
            // A 200-high box reaches far above the 32-high terrain, so every planted tree is
            // counted.
            Console.WriteLine("heights across z = 0:" + Heights(auto, 0) + "; trees planted: " + edit.GetRegionDecorations(auto, Vector3.zero, new Vector3(64, 200, 64)).Count);

            // Without PLACE the command ends with the AutoCreateTerrain result.
            if (place == null) return created == true ? 0 : 1;
            TerrainMap located = null;
            // created and progress are reset so that this run's result and progress aren't mixed
            // with the last.
            created = null;
            progress.Clear();
#pragma warning disable 618
            // Zoom 11 and size 6400 match the elevation command's defaults; the texture is given
            // by json resource id and the biome by the default file.
            runner.StartCoroutine(edit.AutoCreateTerrainWithLocation(TerrainType.HeightMap_Terrain, 64, 32, grassJson,
                Path.Combine(Application.streamingAssetsPath, "data/auto_create_terrain_data/AutoCreateTerrainParams.json"), BingMapHelper.ElevationKey, place,
                (ok, map) => { created = ok; located = map; }, p => progress.Add(p.ToString("0.00", CultureInfo.InvariantCulture)), 11, 6400f, camera));
#pragma warning restore 618
            Wait(() => created != null);
            Console.WriteLine("AutoCreateTerrainWithLocation " + place + ": " + created + ", progress " + string.Join(" ", progress.ToArray()));
            if (created != true) return 1;
            Console.WriteLine("heights across z = 0:" + Heights((HeightMapTerrain)located, 0));
            return 0;
        }

        static int Auto(MonoBehaviour runner, Vector2? place)
        {
            // A second argument that isn't LAT,LON counts as bad usage.
            if (place == null) return 2;
            TerrainEdit edit = TerrainEdit.CreateInstance();
            VoxelTerrainCore.AutoCreateTerrain.HeightMap heightMap = null;
            bool got = false;
            // place goes in as parsed, (latitude, longitude), with zoom 11 and 6400 on all three
            // components of the size.
            runner.StartCoroutine(edit.LoadHeightMapFromBingMap(BingMapHelper.ElevationKey, place.Value, 11, Vector3.one * 6400, map => { got = true; heightMap = map; }));
            Wait(() => got);
            // Null both for a failed load and for a callback that never came.
            if (heightMap == null) { Console.WriteLine("no height map"); return 1; }
            var text = new System.Text.StringBuilder("height map " + heightMap.Width() + "x" + heightMap.Depth() + ", " + heightMap.MinElevation() + " to " + heightMap.MaxElevation() + " m; west to east:");
            // Nine bilinear samples at u = 0, 1/8, ..., 1 along the middle row v = 0.5, each
            // rounded to whole metres.
            for (int i = 0; i <= 8; i++) text.Append(' ').Append(heightMap.GetElevationBilinear(i / 8f, 0.5f).ToString("0", CultureInfo.InvariantCulture));
            Console.WriteLine(text);
            return 0;
        }

        /// <summary>
        /// Accepts exactly two comma-separated invariant-culture numbers: "47.6,-122.3" gives
        /// (47.6, -122.3), while a place name or "1,2,3" gives null.
        /// </summary>
        static Vector2? Parse(string text)
        {
            string[] parts = text.Split(',');
            float lat, lon;
            if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                return new Vector2(lat, lon);
            return null;
        }

        /// <summary>
        /// Pumps frames until done is true or 3000 frames have run, sleeping 5 ms after each, so at
        /// least about 15 seconds; it never throws, so callers check their own state afterwards.
        /// </summary>
        static void Wait(Func<bool> done)
        {
            // done is checked before each frame, so a call that has already finished returns
            // without running one.
            for (int i = 0; i < 3000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }
    }
}
