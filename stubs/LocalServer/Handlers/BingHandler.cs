// Stand-in for the Bing Maps REST service (dev.virtualearth.net) that 135's BingMapHelper calls, under /bing/ (135's
// StreamingAssets/TerrainUIPlugin/AutoCreateTerrain/BingMapHost.json names http://HOST/bing). Every call needs a key
// (any non-empty one: the shipped key file holds a placeholder), else 401.
//   GET REST/v1/Elevation/Bounds?bounds=S,W,N,E&rows=R&cols=C&heights=...&key=K
//       -> {"resourceSets":[{"resources":[{"elevations":[...],"zoomLevel":Z}]}]}: R*C heights from the south-west corner,
//          west to east, then south to north (the bounds' corners included), read from the 16-bit RAW height map
//          DATA/bing/heightmap.raw (square, little-endian, first row the northern edge), bilinear between its samples.
//          DATA/bing/heightmap.json {"bounds":[S,W,N,E],"min":M0,"max":M1} says where it lies (the whole world without
//          it) and the metres of raw 0 and 65535 (0 and 65535 without it); outside it, and without a RAW, 0 (sea level)
//   GET REST/v1/Locations/QUERY?o=json&key=K
//       -> {"resourceSets":[{"resources":[{"name","point":{"coordinates":[LAT,LON]}}]}]}: the first place of
//          DATA/bing/locations.json ([{"name":..., "coordinates":[LAT,LON]}]) whose name holds QUERY (case ignored);
//          no resources when none does
//   GET REST/v1/Imagery/Map/Aerial/LAT,LON/ZOOM?mapSize=W,H&key=K -> a blank (grey) PNG of W x H (350 x 350 without it)
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class BingHandler : IServiceHandler
    {
        public string Service => "bing";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            var call = new JsonCall(context, path, folder);
            if (string.IsNullOrEmpty(call.Query("key")))
            {
                call.Error(401, "BING/NO_KEY", "no key");
                return;
            }
            string p = call.Path;
            if (p.StartsWith("REST/v1/Elevation/Bounds", StringComparison.OrdinalIgnoreCase))
                Elevations(call);
            else if (p.StartsWith("REST/v1/Locations/", StringComparison.OrdinalIgnoreCase) && path.Length > 3)
                Location(call, path[3].Replace('+', ' '));
            else if (p.StartsWith("REST/v1/Imagery/Map/Aerial", StringComparison.OrdinalIgnoreCase))
                Image(call);
            else
                call.Error(404, "BING/NOT_FOUND", p + " is not served here");
        }

        private static void Elevations(JsonCall call)
        {
            double[] bounds = (call.Query("bounds") ?? "").Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            int rows = call.IntQuery("rows", 2), cols = call.IntQuery("cols", 2);
            if (bounds.Length != 4 || rows < 2 || cols < 2 || rows * cols > 1024)
            {
                call.Error(400, "BING/INVALID_ARGUMENT", "bounds=S,W,N,E and rows, cols from 2 (at most 1024 points)");
                return;
            }
            var map = new HeightMap(call.Folder);
            var elevations = new JArray();
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    elevations.Add((int)Math.Round(map.At(bounds[0] + (bounds[2] - bounds[0]) * r / (rows - 1), bounds[1] + (bounds[3] - bounds[1]) * c / (cols - 1))));
            call.Reply(ResourceSet(new JObject { ["elevations"] = elevations, ["zoomLevel"] = 12 }));
        }

        private static void Location(JsonCall call, string query)
        {
            var place = call.Load("locations").OfType<JObject>()
                .FirstOrDefault(l => ((string)l["name"] ?? "").IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
            call.Reply(place == null ? ResourceSet(null)
                : ResourceSet(new JObject { ["name"] = place["name"], ["point"] = new JObject { ["type"] = "Point", ["coordinates"] = place["coordinates"] } }));
        }

        private static void Image(JsonCall call)
        {
            int[] size = (call.Query("mapSize") ?? "350,350").Split(',').Select(int.Parse).ToArray();
            using (var bmp = new System.Drawing.Bitmap(Math.Max(1, size[0]), Math.Max(1, size[size.Length - 1])))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(System.Drawing.Color.Gray);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                Server.Send(call.Context, 200, "image/png", ms.ToArray());
            }
        }

        private static JObject ResourceSet(JObject resource)
        {
            var resources = resource != null ? new JArray(resource) : new JArray();
            return new JObject
            {
                ["statusCode"] = 200,
                ["resourceSets"] = new JArray(new JObject { ["estimatedTotal"] = resources.Count, ["resources"] = resources }),
            };
        }

        /// <summary>DATA/bing/heightmap.raw placed on the globe by heightmap.json.</summary>
        private sealed class HeightMap
        {
            private readonly ushort[] _samples;
            private readonly int _size;
            private readonly double _south = -90, _west = -180, _north = 90, _east = 180, _min = 0, _max = 65535;

            public HeightMap(string folder)
            {
                string raw = Path.Combine(folder, "heightmap.raw"), json = Path.Combine(folder, "heightmap.json");
                if (File.Exists(raw))
                {
                    byte[] bytes = File.ReadAllBytes(raw);
                    _size = (int)Math.Sqrt(bytes.Length / 2);
                    _samples = new ushort[_size * _size];
                    for (int i = 0; i < _samples.Length; i++) _samples[i] = (ushort)(bytes[2 * i] | bytes[2 * i + 1] << 8);
                }
                if (File.Exists(json))
                {
                    var settings = JObject.Parse(File.ReadAllText(json));
                    var bounds = settings["bounds"] as JArray;
                    if (bounds != null && bounds.Count == 4)
                    {
                        _south = (double)bounds[0]; _west = (double)bounds[1]; _north = (double)bounds[2]; _east = (double)bounds[3];
                    }
                    _min = (double?)settings["min"] ?? _min;
                    _max = (double?)settings["max"] ?? _max;
                }
            }

            /// <summary>Metres at a latitude and longitude.</summary>
            public double At(double latitude, double longitude)
            {
                if (_samples == null || _size < 2 || latitude < _south || latitude > _north || longitude < _west || longitude > _east)
                    return 0;
                double x = (longitude - _west) / (_east - _west) * (_size - 1), y = (_north - latitude) / (_north - _south) * (_size - 1);
                int x0 = Math.Min((int)x, _size - 2), y0 = Math.Min((int)y, _size - 2);
                double fx = x - x0, fy = y - y0;
                double top = Sample(x0, y0) * (1 - fx) + Sample(x0 + 1, y0) * fx;
                double bottom = Sample(x0, y0 + 1) * (1 - fx) + Sample(x0 + 1, y0 + 1) * fx;
                return _min + (top * (1 - fy) + bottom * fy) / 65535.0 * (_max - _min);
            }

            private double Sample(int x, int y) { return _samples[y * _size + x]; }
        }
    }
}
