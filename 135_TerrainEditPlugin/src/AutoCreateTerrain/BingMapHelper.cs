/*
 * Downloads a rectangular elevation grid from the Bing Maps REST services under Host, and builds
 * location and aerial-imagery request URLs for the same services. It also keeps a list of API keys
 * read from a JSON file in streaming assets. StartGetElevationHeightMap turns a centre point and a
 * real-world size into a longitude/latitude box using Web Mercator pixel maths. It splits that box
 * into split×split tiles, fetches each tile as 32×32 samples one after another through
 * GetElevationHeightMap, and stitches them into one grid before passing it and the height range to
 * the callback. The active key is shared static state: reading ElevationKey loads the keys lazily
 * through Init, and a failed tile request moves to the next key through ChangeKey.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.IO;
using UnityEngine;
using LitJson;
using VoxelTerrainCore;
using TerrainCommon;

namespace TerrainEditPlugin.AutoCreateTerrain
{
    public partial class BingMapHelper
    {
        /// <summary>
        /// Holds the raw text of the most recent successful elevation response; each tile download
        /// overwrites it.
        /// </summary>
        static string elevationJson = "";
        //hight map
        private static string elevationUrlBase { get { return Host + "/REST/v1/Elevation/Bounds"; } }
        #region keys
        /// <summary>
        /// Used until Init finds at least one key in the key file; after that it holds the key at
        /// keyInUsed.
        /// </summary>
        private static string elevationKey = "YOUR_BING_MAPS_KEY";

        #endregion
        private static string elevationMode = "ellipsoid";
        /// <summary>
        /// Overwritten with the zoomLevel field of each parsed elevation response that contains
        /// one.
        /// </summary>
        private static int elevationZoomLevel = 11;
        private static List<string> elevationKeys = new List<string>();
        /// <summary>
        /// Index into elevationKeys of the key currently copied into elevationKey.
        /// </summary>
        private static int keyInUsed = 0;
        private const float PI = 3.14159265358979323846f;
        private static string locationBaseUrl { get { return Host + "/REST/v1/Locations/"; } }
        private static string baseUrl { get { return Host + "/REST/v1/Imagery/Map/Aerial/"; } }

        /// <summary>
        /// realSize comes back with its y replaced by the elevation span (max minus min).
        /// elevationData is indexed [x, y] with 32 samples per tile along each axis.
        /// </summary>
        public delegate void ElevationCallBackHandler(Vector3 realSize, float[,] elevationData, float minElevation);

        public static string ElevationKey
        {
            // Reading the key triggers the lazy key load, so URL builders that go through this
            // property see file keys without an explicit Init call.
            get
            {
                //读取所有的key
                Init();
                return elevationKey;
            }
        }
        /// <summary>
        /// 初始化加载所有的key
        /// </summary>
        public static void Init()
        {
            // Loading happens only once while at least one key is stored; if the file yields no
            // keys, every later call reads the file again.
            if (elevationKeys.Count > 0)
            {
                return;
            }
            string path = Application.streamingAssetsPath + "/TerrainUIPlugin/AutoCreateTerrain/BingMapKey.json";
            // With no key file the default key stays in use and ChangeKey becomes a no-op.
            if (!File.Exists(path))
            {
                return;
            }
            JsonData jsonData = JsonUtils.ReadFromFile(path);
            if (jsonData != null)
            {
                JsonData keys = jsonData["keys"];
                for (int i = 0; i < keys.Count; i++)
                {
                    // Entries without a "key" field are skipped, so the list index need not match
                    // the entry's position in the file.
                    if (keys[i].ContainsKey("key"))
                    {
                        elevationKeys.Add(keys[i]["key"].AsString);
                    }
                }
            }
            if(elevationKeys.Count>0)
            {
                elevationKey = elevationKeys[0];
                keyInUsed = 0;
            }
        }
        /// <summary>
        /// 修改使用的key
        /// </summary>
        public static void ChangeKey()
        {
            if(elevationKeys.Count==0)
            {
                return;
            }
            // Steps forward and clamps rather than wrapping. With three keys, repeated failures go
            // 0→1→2→2, so the last key is reused once the list is exhausted.
            keyInUsed++;
            keyInUsed = Mathf.Clamp(keyInUsed, 0, elevationKeys.Count - 1);
            elevationKey = elevationKeys[keyInUsed];
        }
        private static string GetElevationParam(Vector4 box, int rows, int cols, string elevationMode, string elevationKey)
        {
            // Box components are written in x, y, z, w order; the tile loop fills them as south,
            // west, north, east.
            return "?bounds=" + box.x + "," + box.y + "," + box.z + "," + box.w +
                "&rows=" + rows + "&cols=" + cols +
                "&heights=" + elevationMode +
                "&key=" + elevationKey;
        }

        public static IEnumerator StartGetElevationHeightMap(Vector2 latlong, float zoomLevel, Vector3 realMapSize,
            System.Action<string, float> onDownloadingEvent,
            ElevationCallBackHandler callback)
        {
            // Passes the field directly instead of the ElevationKey property, so this path does
            // not trigger Init by itself.
            yield return StartGetElevationHeightMap(elevationKey, latlong, zoomLevel, realMapSize, onDownloadingEvent, callback);
        }

        /// <summary>
        /// The key passed here goes into each tile request; ChangeKey on a failed request
        /// changes the shared key, not this one, and the retried url carries the shared key.
        /// </summary>
        public static IEnumerator StartGetElevationHeightMap(string elevationKey, Vector2 longlat, float zoomLevel, Vector3 realMapSize,
            System.Action<string, float> onDownloadingEvent, ElevationCallBackHandler callback)
        {
            Vector2 upper_Right = Vector2.zero;
            Vector2 lower_Left = Vector2.zero;
            int split = 1;
            // Fills split, upper_Right and lower_Left from the centre and size; see the worked
            // example at the calculation method.
            calc_latlong_area_size(longlat, realMapSize, zoomLevel, ref split, ref upper_Right, ref lower_Left);
            Debug.Log("split:" + split);

            // Because pixel y grows southward, upper_Right holds the east longitude and the south
            // latitude. The packing below therefore yields latitude_min = south, latitude_max =
            // north, longitude_min = west and longitude_max = east.
            Vector4 box = new Vector4(upper_Right.x, lower_Left.y, lower_Left.x, upper_Right.y);

            yield return new WaitForFixedUpdate();

            #region 下载和拼接数据
            float latitude_min = box.w;
            float longitude_min = box.z;
            float latitude_max = box.y;
            float longitude_max = box.x;
            // Width and height of one tile in degrees; the box is divided evenly into split parts
            // on each axis.
            Vector2 oneBoxSize = new Vector2((longitude_max - longitude_min) / (split * 1f), (latitude_max - latitude_min) / (split * 1f));

            Vector2 offset = new Vector2(0, 0);
            int boxCount = split * split;
            Vector2[] offsets = new Vector2[boxCount];
            // The grid has 32 samples per tile per axis, e.g. split 6 gives 192×192, indexed
            // [column, row].
            float[,] heightData = new float[split * 32, split * 32];

            for (int i = 0; i < split; i++)
            {
                for (int j = 0; j < split; j++)
                {
                    // Offset x is the column (longitude step) and y is the row (latitude step from
                    // the south). With split 2, index 3 maps to (1, 1).
                    offsets[i * split + j] = new Vector2(j, i);
                }
            }

            for (int index = 0; index < boxCount; ++index)
            {
                offset = offsets[index];

                Vector4 oneBox = new Vector4(latitude_min + offset.y * oneBoxSize.y, longitude_min + offset.x * oneBoxSize.x,
                                             latitude_min + (offset.y + 1) * oneBoxSize.y, longitude_min + (offset.x + 1) * oneBoxSize.x);

                // Progress is index/boxCount before each tile, so it runs from 0 up to
                // (boxCount-1)/boxCount and never reports 1 from here.
                if (onDownloadingEvent != null) onDownloadingEvent("正在下载高度数据: ", (index * 1.0f / boxCount));
                string param = GetElevationParam(oneBox, 32, 32, elevationMode, elevationKey);
                string url = elevationUrlBase + param;
                // Yielding the nested coroutine makes each tile finish, including its retries,
                // before the next one is requested.
                yield return GetElevationHeightMap(url, 32, 32, 0, offset, (offsetParam, data) =>
                {
                    // A tile that failed after all retries delivers null, leaving its 32×32 block
                    // of heightData at 0.
                    if (data == null)
                        return;

                    // Tile (1, 1) fills heightData[32..63, 32..63]; the samples are consumed with
                    // x varying fastest.
                    Vector2 startPos = new Vector2(32 * offsetParam.x, 32 * offsetParam.y);
                    Vector2 endPos = startPos + new Vector2(32, 32);

                    int currentDataIndex = 0;
                    for (int yIndex = (int)startPos.y; yIndex < endPos.y; ++yIndex)
                    {
                        for (int xIndex = (int)startPos.x; xIndex < endPos.x; ++xIndex)
                        {
                            // Guards against a response with fewer than rows*cols elevations;
                            // missing cells stay 0.
                            if (currentDataIndex < data.Length)
                                heightData[xIndex, yIndex] = data[currentDataIndex++];
                        }
                    }

                });

                yield return new WaitForEndOfFrame();
            }
            #endregion


            #region 将生成的数据填充到对应的地形块里
            // Because of these seeds the reported maximum is never below 0 and the minimum never
            // above 10000. Unfilled zero cells also take part in the scan.
            float maxElevation = 0f;
            float minElevation = 10000f;
            for (int i = 0; i < heightData.GetLength(0); i++)
            {
                for (int j = 0; j < heightData.GetLength(1); j++)
                {
                    if (heightData[i, j] > maxElevation) maxElevation = heightData[i, j];
                    if (heightData[i, j] < minElevation) minElevation = heightData[i, j];
                }
            }

            Vector2 map_longlat_1 = new Vector2(longitude_min, latitude_max);
            Vector2 map_longlat_2 = new Vector2(longitude_max, latitude_min);
            Vector2 map_box_center_longlat = map_longlat_2 + (map_longlat_1 - map_longlat_2) * (1f / 2f);
            calc_latlong_area_size(map_longlat_1, map_longlat_2, map_box_center_longlat, zoomLevel);
            float mapHeight = maxElevation - minElevation;
            // realMapSize is a struct copy, so setting y only changes the value handed to the
            // callback.
            realMapSize.y = mapHeight;
            Debug.Log("realMapSize: " + realMapSize);
            if (callback != null) callback(realMapSize, heightData, minElevation);

            #endregion
        }


        static IEnumerator GetElevationHeightMap(string url, int rows, int cols, int retry, 
            Vector2 offset, System.Action<Vector2, float[]> callback)
        {
            yield return new WaitForFixedUpdate();
            using (WWW www = WWWUtils.CreateRemoteRequest(url))
            {
                yield return www;

                if (www.isDone)
                {
                    if (www.error != null)
                    {
                        // retry counts from 0, so a request is attempted up to four times in total
                        // before giving up.
                        if (retry < 3)
                        {
                            Debug.Log("url : " + url + "加载错误！尝试重新加载！ ");
                            ChangeKey();
                            if (elevationKeys.Count > 0)
                                url = url.Substring(0, url.LastIndexOf("&key=") + 5) + elevationKey;
                            yield return GetElevationHeightMap(url, rows, cols, retry + 1, offset, callback);
                        }
                        else
                        {
                            Debug.Log("url : " + url + "加载错误！www.error: " + www.error);
                            if (callback != null) callback(offset, null);
                        }
                    }
                    else
                    {
                        elevationJson = www.text;
                        // Pre-sized so that a response without an elevations array still yields
                        // rows*cols zeros.
                        float[] elevations = new float[rows * cols];
                        GetHeightFromJsonData(elevationJson, ref elevations);
                        if (callback != null) callback(offset, elevations);
                    }
                }
            }
        }

        static void calc_latlong_area_size(Vector2 longlat_center, Vector3 size, float zoomLevel, ref int split, ref Vector2 upper_Right, ref Vector2 lower_Left)
        {
            // Ground metres per pixel at this latitude and zoom. At latitude 0 and zoom 15 it is
            // about 156543.05/32768 ≈ 4.78 m.
            float map_resolution = 156543.05f * Mathf.Cos((longlat_center.y * Mathf.Deg2Rad)) / Mathf.Pow(2, zoomLevel);
            // Number of 32-sample tiles per side from the width alone. For 1000 m at 4.78 m/px:
            // 209 px / 32 = 6, with a minimum of 1.
            split = Mathf.Max(1, (int)(size.x * 1.0f / map_resolution) / 32);
            // Size of the requested area in map pixels; the box is centred on the given point in
            // pixel space before being converted back to degrees.
            Vector2 map_size = new Vector2(size.x / (map_resolution * 1.0f), size.z / (map_resolution * 1.0f));
            Vector2 map_pixel_center = latlong_to_pixel2(longlat_center, zoomLevel);

            Vector2 map_pixel_1 = (map_pixel_center) - (map_size / 2.0f);
            Vector2 map_pixel_2 = (map_pixel_center) + (map_size / 2.0f);

            lower_Left = pixel2_to_latlong(map_pixel_1, zoomLevel);
            upper_Right = pixel2_to_latlong(map_pixel_2, zoomLevel);
        }

        static Vector2 calc_latlong_area_size(Vector2 longlat1, Vector2 longlat2, Vector2 latlong_center, float zoomLevel)
        {
            Vector2 map_p1 = latlong_to_pixel2(longlat1, zoomLevel);
            Vector2 map_p2 = latlong_to_pixel2(longlat2, zoomLevel);
            Debug.Log("map_p1: " + map_p1.x.ToString("f10") + ", " + map_p1.y.ToString("f10"));
            Debug.Log("map_p2: " + map_p2.x.ToString("f10") + ", " + map_p2.y.ToString("f10"));

            float map_resolution = 156543.05f * Mathf.Cos((latlong_center.y * Mathf.Deg2Rad)) / Mathf.Pow(2, zoomLevel);
            Debug.Log("map_resolution: " + map_resolution.ToString("f10"));
            Debug.Log("(map_p2.x - map_p1.x): " + (map_p2.x - map_p1.x).ToString("f10"));
            Debug.Log("(map_p2.y - map_p1.y): " + (map_p2.y - map_p1.y).ToString("f10"));

            // Converts the pixel extent between the two corners back to metres using the
            // resolution at the centre latitude.
            return new Vector2()
            {
                x = (map_p2.x - map_p1.x) * map_resolution,
                y = (map_p2.y - map_p1.y) * map_resolution
            };
        }

        static Vector2 pixel2_to_latlong(Vector2 map_pixel, float zoom)
        {
            map_pixel = clip_pixel(map_pixel, zoom);
            // World width in pixels at this zoom, e.g. 256·2^11 = 524288 at zoom 11.
            float map_size = 256f * Mathf.Pow(2f, zoom);

            float x = (map_pixel.x / map_size) - (1.0f / 2f);
            float y = (1.0f / 2f) - (map_pixel.y / map_size);

            // Inverse of latlong_to_pixel2. The pixel at map_size/2 gives x = y = 0, so longitude
            // 0 and latitude 90 − 360·atan(1)/π = 0.
            return new Vector2()
            {
                x = 360f * x,
                y = 90f - 360f * Mathf.Atan(Mathf.Exp(-y * 2f * PI)) / PI
            };
        }
        static Vector2 latlong_to_pixel2(Vector2 longlat, float zoom)
        {
            longlat = clip_latlong(longlat);
            float x = (longlat.x + 180f) / 360f;
            float sinLat = Mathf.Sin((longlat.y * PI) / (180f));
            // Mercator y in 0..1, with north at 0. At latitude 0 sinLat is 0, the log term is 0
            // and y is 0.5; at zoom 1 that scales to pixel (256, 256) for longitude 0.
            float y = (1.0f / 2f) - Mathf.Log((1 + sinLat) / (1 - sinLat)) * 1f / (4.0f * PI);


            x = x * 256f * Mathf.Pow(2f, zoom);
            y = y * 256f * Mathf.Pow(2f, zoom);
            return new Vector2
            {
                x = x,
                y = y,
            };
        }
        private static Vector2 clip_latlong(Vector2 longlat)
        {
            // 85.05113° is the Mercator latitude limit. Values past it are shifted once by
            // 170.10227, and longitudes past ±180 are shifted once by 360.
            if (longlat.y > 85.05113f)
            {
                longlat.y = longlat.y - 170.10227f;
            }
            else if (longlat.y < -85.05113f)
            {
                longlat.y = longlat.y + 170.10227f;
            }
            if (longlat.x > 180f)
            {
                longlat.x = longlat.x - 360;
            }
            else if (longlat.x < -180f)
            {
                longlat.x = longlat.x + 360f;
            }
            return longlat;
        }

        private static Vector2 clip_pixel(Vector2 map_pixel, float zoom)
        {
            float map_size = 256f * Mathf.Pow(2f, zoom);
            // Compares against map_size − 1, the last valid pixel index, on each axis separately.
            if (map_pixel.x > (map_size - 1f))
            {
                map_pixel.x = map_pixel.x - (map_size - 1f);
            }
            else if (map_pixel.x < 0f)
            {
                map_pixel.x = (map_size - 1f) - (map_pixel.x);
            }

            if (map_pixel.y > (map_size - 1f))
            {
                map_pixel.y = map_pixel.y - (map_size - 1f);
            }
            else if (map_pixel.y < 0f)
            {
                map_pixel.y = (map_size - 1f) - map_pixel.y;
            }
            return map_pixel;
        }

        /// <summary>
        /// 获取高度信息
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="elevations"></param>
        /// <returns></returns>
        static float[] GetHeightFromJsonData(string strContent, ref float[] elevations)
        {
            // Reads only the first resource set and its first resource; any others in the response
            // are ignored.
            JsonData jsonData = LitJson.JsonMapper.ToObject(strContent);
            if (jsonData != null)
            {
                if (jsonData.ContainsKey("resourceSets"))
                {
                    JsonData resourceSets = jsonData["resourceSets"][0];
                    if (resourceSets.ContainsKey("resources"))
                    {
                        JsonData resources = resourceSets["resources"][0];
                        if (resources.ContainsKey("elevations") && resources["elevations"].IsArray)
                        {
                            // Replaces the caller's array with one sized to the response, so the
                            // result can be shorter or longer than rows*cols.
                            elevations = new float[resources["elevations"].Count];
                            for (int i = 0; i < resources["elevations"].Count; i++)
                            {
                                elevations[i] = resources["elevations"][i].AsFloat;
                            }
                        }
                        if (resources.ContainsKey("zoomLevel"))
                        {
                            elevationZoomLevel = resources["zoomLevel"].AsInt;
                        }
                    }
                }
            }
            return elevations;
        }

        //获取地址
        public static string MakeLocationURL(string location)
        {
            return MakeLocationURL(ElevationKey, location);
        }


        public static string MakeLocationURL(string key, string location)
        {
            // The location text is URL-encoded into the path; the key is appended unencoded.
            return locationBaseUrl + HttpUtility.UrlEncode(location) + "?o=json&key=" + key;
        }

        //制作图片地址
        public static string MakeImageURL(Vector2 latLong, int zoomLevel, Vector2 mapSize, int bingGap)
        {
            // The centre goes into the path as latLong.x then latLong.y, and the requested height
            // is enlarged by bingGap.
            return string.Format("{0}{1},{2}/{3}?mapSize={4},{5}&key={6}",
                    baseUrl, latLong.x, latLong.y, zoomLevel, mapSize.x, (mapSize.y + bingGap), ElevationKey);
        }

        /// <summary>
        /// 通过地址信息测试key的有效性
        /// </summary>
        /// <param name="location"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static IEnumerator GetLatLongByLocation(string bingKey, string location, System.Action<bool, Vector2> callback)
        {
            string url = MakeLocationURL(bingKey, location);
            yield return new WaitForFixedUpdate();
            using (WWW www = WWWUtils.CreateRemoteRequest(url))
            {
                yield return www;
                // Success needs no error text and a non-empty body. Any other outcome reports
                // false with Vector2.zero.
                if (www.isDone && string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
                {
                    bool status = true;
                    var latLong = GetLalongtitudeFromJsonData(www.text, ref status);
                    if (callback != null)
                        callback(status, latLong);
                }
                else
                {
                    if (callback != null)
                        callback(false,Vector2.zero);
                }

            }
        }
        /// <summary>
        /// 获取经纬度
        /// </summary>
        /// <param name="data"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        static Vector2 GetLalongtitudeFromJsonData(string data, ref bool status)
        {
            if (string.Empty == data)
            {
                status = false;
                Debug.Log("data : " + data + "加载错误！");
            }
            Vector2 latLong = Vector2.zero;
            JsonData jsonData = LitJson.JsonMapper.ToObject(data);
            if (jsonData != null)
            {
                if (jsonData.ContainsKey("resourceSets"))
                {
                    JsonData resourceSets = jsonData["resourceSets"][0];
                    if (resourceSets.ContainsKey("resources") && resourceSets["resources"].IsArray)
                    {
                        // An empty resources array is the only case in which this parser returns
                        // false.
                        if (resourceSets["resources"].Count > 0)
                        {
                            JsonData resources = resourceSets["resources"][0];
                            if (resources.ContainsKey("name"))
                            {
                                Debug.Log(resources["name"].AsString);
                            }
                            if (resources.ContainsKey("point"))
                            {
                                JsonData point = resources["point"];
                                if (point.ContainsKey("coordinates") && point["coordinates"].IsArray)
                                {
                                    // The first coordinate goes into x and the second into y,
                                    // unchanged from the response order.
                                    latLong = new Vector2(point["coordinates"][0].AsFloat, point["coordinates"][1].AsFloat);
                                }
                            }
                        }
                        else
                        {
                            status = false;
                            return latLong;
                        }
                    }
                }
            }
            // Reached whenever resources were not an empty array, so a response without a point
            // still reports true with Vector2.zero.
            status = true;
            return latLong;
        }
    }
}
