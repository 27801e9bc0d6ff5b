/*
 * Tests a maps helper end to end against the local server. The constructor rewrites the host
 * config to point at a subfolder of the server's data and writes a synthetic height map, its
 * bounds and a table of places there. Dispose restores the config, destroys the runner object and
 * stops the server. Each test starts the helper's coroutines on a throwaway MonoBehaviour and
 * pumps player-loop frames until the callbacks have written their results into local closures. The
 * first test checks place lookup and the grid layout of fetched elevations; the second checks the
 * height map the terrain editor builds from them.
 */
using System;
using System.IO;
using System.Threading;
using TerrainEditPlugin.AutoCreateTerrain;
using UnityEngine;
using Xunit;

namespace Tests.TerrainEditPluginTests
{
    /// <summary>
    /// 135's maps helper against the local server's maps service: BingMapHost.json points at it (restored after); its
    /// data folder holds a RAW height map rising from west to east (0 to 1000 m over one degree around 10 N, 20 E) and a
    /// table of places.
    /// </summary>
    public sealed class BingMapHelperTests : IDisposable
    {
        private static readonly string Config = Application.streamingAssetsPath + "/TerrainUIPlugin/AutoCreateTerrain/BingMapHost.json";
        /// <summary>
        /// Read in a field initializer, so it runs before the constructor overwrites the file and
        /// Dispose can write the shipped config back.
        /// </summary>
        private readonly string _shipped = File.ReadAllText(Config);
        private readonly LocalServerProcess _server = new LocalServerProcess();
        /// <summary>
        /// Coroutines need a live MonoBehaviour; an empty private component on a fresh GameObject
        /// serves, and Dispose destroys it.
        /// </summary>
        private readonly MonoBehaviour _runner = new GameObject("BingMapHelperTests").AddComponent<Runner>();

        private class Runner : MonoBehaviour { }

        public BingMapHelperTests()
        {
            // The host URL ends in "bing", which must match the data subfolder created just below,
            // or the helper would find no files.
            File.WriteAllText(Config, "{\"host\":\"" + _server.Url + "bing\"}");
            string data = Path.Combine(_server.Data, "bing");
            Directory.CreateDirectory(data);
            const int n = 64;
            var raw = new byte[n * n * 2];
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                {
                    // Each row climbs linearly from 0 at x = 0 to 65535 at x = 63; for example, x
                    // = 32 gives 32 * 65535 / 63 = 33288. Every row is identical, so height
                    // depends only on x, from west to east.
                    int v = x * 65535 / (n - 1);
                    // Samples are 16-bit little-endian: the low byte comes first, then the high
                    // byte.
                    raw[2 * (y * n + x)] = (byte)v;
                    raw[2 * (y * n + x) + 1] = (byte)(v >> 8);
                }
            File.WriteAllBytes(Path.Combine(data, "heightmap.raw"), raw);
            // The bounds are centred on 10, 20, and min and max scale the RAW range to 0 to 1000
            // m, so longitude 20 sits near 500 m.
            File.WriteAllText(Path.Combine(data, "heightmap.json"), "{\"bounds\":[9.5,19.5,10.5,20.5],\"min\":0,\"max\":1000}");
            File.WriteAllText(Path.Combine(data, "locations.json"), "[{\"name\":\"Test Plateau\",\"coordinates\":[10,20]}]");
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_runner.gameObject);
            File.WriteAllText(Config, _shipped);
            _server.Dispose();
        }

        static void RunFramesUntil(Func<bool> done)
        {
            // Gives up after 2000 frames, with at least 10 s of sleeps, instead of hanging; the
            // assertions then fail on results that are still null.
            for (int i = 0; i < 2000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void PlaceIsFoundAndItsElevationGridIsLaidOutWestToEast()
        {
            // Nullable, so that "no answer yet" is kept apart from a false answer.
            bool? found = null, unknown = null;
            Vector2 latLong = Vector2.zero;
            _runner.StartCoroutine(BingMapHelper.GetLatLongByLocation(BingMapHelper.ElevationKey, "test plateau", (ok, at) => { found = ok; latLong = at; }));
            // Both lookups run at once, and the wait below needs both callbacks to have fired.
            _runner.StartCoroutine(BingMapHelper.GetLatLongByLocation(BingMapHelper.ElevationKey, "Atlantis", (ok, at) => unknown = ok));
            RunFramesUntil(() => found != null && unknown != null);
            // The name match ignores case: "test plateau" finds "Test Plateau", while the unknown
            // name answers false.
            Assert.Equal(new bool?[] { true, false }, new[] { found, unknown });
            Assert.Equal(new Vector2(10, 20), latLong);

            float[,] heights = null;
            Vector3 size = Vector3.zero;
            float lowest = -1;
            // longitude first, as TerrainEdit.LoadHeightMapFromBingMap turns the place round
            _runner.StartCoroutine(BingMapHelper.StartGetElevationHeightMap(BingMapHelper.ElevationKey, new Vector2(latLong.y, latLong.x), 11, Vector3.one * 6400f, null,
                (real, data, min) => { size = real; heights = data; lowest = min; }));
            RunFramesUntil(() => heights != null);

            // 6400 m at zoom 11 near 10 N is about 85 map pixels: 2x2 tiles of 32x32 samples
            Assert.Equal(new[] { 64, 64 }, new[] { heights.GetLength(0), heights.GetLength(1) });
            // The grid is indexed [x, y]. Values never fall going east, and each column matches
            // its row-0 value within 1 m.
            for (int y = 0; y < 64; y++)
                for (int x = 1; x < 64; x++)
                    Assert.True(heights[x, y] >= heights[x - 1, y] && Math.Abs(heights[x, y] - heights[x, 0]) <= 1, "at " + x + "," + y);
            // The window spans about 6400 m / (111 km * cos 10°) ≈ 0.058° of longitude. At 1000 m
            // per degree, the west edge sits near 500 − 29 = 471 m and the east edge is about 58 m
            // higher.
            Assert.InRange(lowest, 465, 485);
            Assert.InRange(size.y, 50, 65);
            // size.y is the highest sample minus the lowest, and the east column holds the
            // highest. Row 40 is as good as any, since every row is the same.
            Assert.Equal(heights[63, 40] - lowest, size.y, 0);
        }
        [Fact]
        public void TerrainEditMakesAHeightMapOfThePlaceForAutoCreation()
        {
            VoxelTerrainCore.AutoCreateTerrain.HeightMap map = null;
            bool done = false;
            _runner.StartCoroutine(TerrainEditPlugin.TerrainEdit.CreateInstance().LoadHeightMapFromBingMap(BingMapHelper.ElevationKey, new Vector2(10, 20), 11, Vector3.one * 6400f,
                m => { map = m; done = true; }));
            RunFramesUntil(() => done);

            Assert.Equal(new[] { 64, 64 }, new[] { map.Width(), map.Depth() });
            Assert.InRange(map.MinElevation(), 465, 485);
            Assert.Equal(map.MinElevation() + map.GetRealSize().y, map.MaxElevation());
            Assert.InRange(map.GetHeight(0, 32), 0f, 0.05f);
            Assert.InRange(map.GetHeight(63, 32), 0.95f, 1f);
            Assert.True(map.GetElevationBilinear(0.75f, 0.5f) > map.GetElevationBilinear(0.25f, 0.5f));

            // 2000 m is less than one tile's 32 map pixels: one tile all the same
            done = false;
            _runner.StartCoroutine(TerrainEditPlugin.TerrainEdit.CreateInstance().LoadHeightMapFromBingMap(BingMapHelper.ElevationKey, new Vector2(10, 20), 11, Vector3.one * 2000f,
                m => { map = m; done = true; }));
            RunFramesUntil(() => done);
            Assert.Equal(new[] { 32, 32 }, new[] { map.Width(), map.Depth() });
        }
    }
}
