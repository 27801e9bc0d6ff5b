/*
 * Keeps, meshes and stores a height-map terrain. HeightMapArea turns one square window of
 * HeightMapData's samples into a Unity mesh and rebuilds it only while its edit flag or its
 * neighbours' levels call for it. HeightMapNormalData gathers the terrain's heights into
 * HeightMapInfo and writes or reads them as one flat binary block. HeightMapSerializer wraps that
 * block and up to two control-map PNGs in a zip and saves the config beside it. On load it
 * rebuilds a HeightMapFileData from the zip's entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelTerrainCore.Utils;

namespace VoxelTerrainCore
{
    /// <summary>The height-map terrain as a map file keeps it.</summary>
    public class HeightMapInfo
    {
        /// <summary>
        /// Edge length of the terrain; written first in the height block and restored by
        /// DeserializeNormalData.
        /// </summary>
        public float terrainSize;
        /// <summary>
        /// Samples indexed [x, z]; dimension 0 is stored as the width and dimension 1 as the depth,
        /// and a null map is stored as a 0 by 0 block.
        /// </summary>
        public float[,] heightMap;
        public int controlMapTextureCount;
        /// <summary>
        /// Blend-map textures; saving zips only the first two non-null ones, and loading always
        /// makes two slots.
        /// </summary>
        public Texture2D[] lstControlMapTexture;
        public Vector3 minPos, maxPos;
        public float precision;
        /// <summary>
        /// These three are not part of the height block: loading replaces them with empty
        /// collections.
        /// </summary>
        public List<int> lstTextureId;
        public List<TextureLockInfo> lstTextureLockInfo;
        public Dictionary<Vector2i, int> dicBlendTexture;
    }

    /// <summary>
    /// One square area of the height-map terrain (pointCount samples per side): a mesh of the heights under the
    /// terrain, rebuilt when its level of detail or its heights changed.
    /// </summary>
    public class HeightMapArea
    {
        public enum AreaType { NearArea, MidArea, FarArea }

        private readonly HeightMapData data;
        /// <summary>
        /// areaX and areaZ count areas, not samples; ShowArea multiplies them by pointCount - 1 to
        /// find the area's first sample.
        /// </summary>
        private readonly int areaX, areaZ, pointCount;
        private GameObject obj;
        private LodType preLod = LodType.Lod0;
        /// <summary>
        /// Neighbour levels as last recorded by SetBoundLodType, which CheckIsNeedUpdate compares
        /// against.
        /// </summary>
        private LodType north, south, west, east;
        private AreaType areaType;
        /// <summary>
        /// Starts true so the first CheckIsNeedUpdate asks for a build; ShowArea clears it and
        /// ClearArea sets it again.
        /// </summary>
        public bool m_isEdited = true;

        public HeightMapArea(HeightMapData data, Transform parent, int areaX, int areaZ, int pointCount)
        {
            this.data = data; this.areaX = areaX; this.areaZ = areaZ; this.pointCount = pointCount;
            // Named after the area's indices, a name ShowArea also gives the mesh.
            obj = new GameObject("HeightMapArea_" + areaX + "_" + areaZ);
            obj.transform.SetParent(parent, false);
            obj.AddComponent<MeshFilter>();
            obj.AddComponent<MeshRenderer>();
            // Hidden until ShowArea has given it a mesh.
            obj.SetActive(false);
        }

        /// <summary>
        /// Records the area's ring and level; GetPreLodType returns the level as last set here.
        /// </summary>
        public void SetPreLodType(AreaType type, LodType lod, float offset) { areaType = type; preLod = lod; }
        public LodType GetPreLodType() { return preLod; }

        public bool CheckIsNeedUpdate(LodType n, LodType s, LodType w, LodType e)
        {
            // True while a rebuild is pending or any neighbour's level differs from the last
            // recorded one; e.g. after a build with all four at Lod0, a north neighbour moving to
            // another level makes this true again.
            return m_isEdited || n != north || s != south || w != west || e != east;
        }

        public void SetBoundLodType(LodType n, LodType s, LodType w, LodType e) { north = n; south = s; west = w; east = e; }

        /// <summary>Builds the area's mesh from the heights (one vertex per sample) and shows it.</summary>
        public void ShowArea(bool useCollider)
        {
            // Neighbouring areas share their edge row: with pointCount 5, step is 4, so area 2
            // spans samples 8..12 and area 3 starts again at 12, leaving no gap between meshes.
            int step = pointCount - 1;
            int x0 = areaX * step, z0 = areaZ * step;
            var vertices = new List<Vector3>();
            var indices = new List<int>();
            // Vertices are added row by row (z outer, x inner), so the area's sample (x, z) lands
            // at index z * pointCount + x; heights come from HeightMapData and positions go
            // through its world transform.
            for (int z = 0; z < pointCount; z++)
                for (int x = 0; x < pointCount; x++)
                    vertices.Add(data.TransHeightMapDataToWorldPos(new Vector3(x0 + x, data.GetHeightMapValue(x0 + x, z0 + z), z0 + z)));
            // One quad per cell between samples, step * step cells: pointCount 3 gives 9 vertices,
            // 4 cells and 24 indices.
            for (int z = 0; z < step; z++)
                for (int x = 0; x < step; x++)
                {
                    int i = z * pointCount + x;
                    // Each cell is split into two triangles along the diagonal from i + 1 to i +
                    // pointCount, both wound the same way; with pointCount 3 and i = 0 they are
                    // (0, 3, 1) and (1, 3, 4).
                    indices.AddRange(new[] { i, i + pointCount, i + 1, i + 1, i + pointCount, i + pointCount + 1 });
                }
            // A new Mesh is built on each call.
            var mesh = new Mesh { name = obj.name };
            mesh.SetVertices(vertices);
            mesh.SetTriangles(indices, 0);
            obj.GetComponent<MeshFilter>().sharedMesh = mesh;
            var meshCollider = obj.GetComponent<MeshCollider>();
            // With colliders on, an existing MeshCollider is reused or one is added, and it gets
            // the same mesh; with them off, any existing collider is destroyed, which Unity
            // carries out at the end of the frame.
            if (useCollider) (meshCollider != null ? meshCollider : obj.AddComponent<MeshCollider>()).sharedMesh = mesh;
            else if (meshCollider != null) UnityEngine.Object.Destroy(meshCollider);
            obj.SetActive(true);
            // Clearing the flag is what lets CheckIsNeedUpdate return false until the next edit or
            // neighbour change.
            m_isEdited = false;
        }

        public void ClearArea()
        {
            if (obj != null) obj.SetActive(false);
            // Hiding the area marks it edited, so the next update rebuilds it instead of reshowing
            // the old mesh.
            m_isEdited = true;
        }
    }

    /// <summary>Builds the height-map meshes from the heights and normals it is given.</summary>
    public class HeightMapMeshCreator
    {
        private static HeightMapMeshCreator _instance;
        /// <summary>
        /// Created on the first call and reused after that.
        /// </summary>
        public static HeightMapMeshCreator GetInstance() { return _instance ?? (_instance = new HeightMapMeshCreator()); }

        public float[,] heights;
        public Vector3[,] normals;
        public Material material;
        public Vector3 origin;
        public int precision;

        public void Init(float[,] heights, Vector3[,] normals, Material material, float x, float y, float z, int precision)
        {
            // The arrays are kept by reference, so later writes to the caller's heights or normals
            // are seen here.
            this.heights = heights; this.normals = normals; this.material = material;
            origin = new Vector3(x, y, z); this.precision = precision;
        }
    }

    /// <summary>
    /// The content of a height-map terrain's file: the height map and the scene's other data (decorations, lights,
    /// water, ocean, roads), gathered from the terrain when saving.
    /// </summary>
    public class HeightMapNormalData
    {
        /// <summary>
        /// Made up front so DeserializeNormalData and CollectNormalData always have an object to
        /// fill.
        /// </summary>
        public HeightMapInfo heightMapInfo = new HeightMapInfo();
        public MaterialInfo materialInfo;
        public DecorationInfo decoInfo;
        public LightInfo lightInfo;
        public object vrViewInfo;
        public RoadInfo roadInfo;
        public OceanInfo oceanInfo = new OceanInfo();
        public CausticsInfo causticsInfo = new CausticsInfo();
        public AreaWaterInfo areaWaterInfo = new AreaWaterInfo();
        public List<string> dependGuids = new List<string>();

        public List<string> GetDependGuids() { return dependGuids; }

        public void CollectNormalData()
        {
            var terrain = TerrainMap.GetInstance() as HeightMapTerrain;
            // Only a HeightMapTerrain fills the info; any other terrain, or none, leaves
            // heightMapInfo as it was. ExportData takes it by ref and may replace the object.
            if (terrain != null) terrain.ExportData(ref heightMapInfo);
        }

        /// <summary>Writes the heights: size, sample counts, min/max position, precision, then every sample.</summary>
        public void SerializeNormalData(ref BinaryWriter bw)
        {
            var info = heightMapInfo;
            bw.Write(info.terrainSize);
            // Both counts are 0 for a null map, so only the header is written.
            int w = info.heightMap == null ? 0 : info.heightMap.GetLength(0), d = info.heightMap == null ? 0 : info.heightMap.GetLength(1);
            bw.Write(w); bw.Write(d);
            bw.Write(info.minPos.x); bw.Write(info.minPos.y); bw.Write(info.minPos.z);
            bw.Write(info.maxPos.x); bw.Write(info.maxPos.y); bw.Write(info.maxPos.z);
            bw.Write(info.precision);
            // Samples go x outer, z inner, 4 bytes each, after a 40-byte header; a 3 by 3 map
            // makes a 76-byte block.
            for (int x = 0; x < w; x++) for (int z = 0; z < d; z++) bw.Write(info.heightMap[x, z]);
        }

        /// <summary>
        /// Reads back exactly the order SerializeNormalData writes, into the existing
        /// heightMapInfo; the control-map textures are left as they are.
        /// </summary>
        public void DeserializeNormalData(BinaryReader br)
        {
            var info = heightMapInfo;
            info.terrainSize = br.ReadSingle();
            int w = br.ReadInt32(), d = br.ReadInt32();
            info.minPos = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
            info.maxPos = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
            info.precision = br.ReadSingle();
            // The array is sized from the two stored counts, then filled in the same x-outer
            // order.
            info.heightMap = new float[w, d];
            for (int x = 0; x < w; x++) for (int z = 0; z < d; z++) info.heightMap[x, z] = br.ReadSingle();
            info.lstTextureId = new List<int>();
            info.lstTextureLockInfo = new List<TextureLockInfo>();
            info.dicBlendTexture = new Dictionary<Vector2i, int>();
        }
    }
}

namespace VoxelTerrainCore
{
    /// <summary>
    /// Saves and loads a height-map terrain: the map file is a zip whose "HeightMap" entry holds the heights and whose
    /// control-map entries hold the texture blend maps as PNG; the config file is the JSON ConfigFileData writes.
    /// </summary>
    class HeightMapSerializer : ConfigSerializer
    {
        /// <summary>
        /// Zip entry names: the height block goes under this one, and each control map goes under
        /// its index followed by HeightMapFileData.m_controlMapEnd.
        /// </summary>
        const string HeightMapEntry = "HeightMap";
        const int ControlMapCount = 2;

        public void Serialize(string strMapFileName, string strConfigFileName, string strRootPath)
        {
            var fileData = new HeightMapFileData();
            var writer = new ByteArrayWriter();
            // HeightMapFileData fills the writer, and the writer's stream becomes the height
            // entry.
            fileData.CollectFileData(writer);
            var entries = new List<ZipUtils.ZipEntryData> { new ZipUtils.ZipEntryData { entryName = HeightMapEntry, ms = writer.GetMemoryStream() } };
            var textures = fileData.normalData.heightMapInfo.lstControlMapTexture;
            // At most ControlMapCount textures are taken, null slots are skipped, and a null array
            // adds none.
            for (int i = 0; textures != null && i < textures.Length && i < ControlMapCount; i++)
                if (textures[i] != null) entries.Add(fileData.GetControlMapTextureData(i));
            string mapFile = strMapFileName.EndsWith(m_strMapFileExtension) ? strMapFileName : strMapFileName + m_strMapFileExtension; // 135 names the file with its extension
            ZipUtils.Zip(mapFile, entries);
            // The config path gets its extension appended and is given the map file's name with
            // its extension.
            new ConfigFileData().Save(strConfigFileName + m_strConfigFileExtension, mapFile, strRootPath);
        }

        public HeightMapFileData UnSerialize(Stream stream, string extension)
        {
            var entries = ZipUtils.ExtractZipAllOutBytes(stream);
            byte[] heights;
            // No readable zip, or no height entry, gives null rather than a partial result.
            if (entries == null || !entries.TryGetValue(HeightMapEntry, out heights)) return null;
            var fileData = new HeightMapFileData { normalData = new HeightMapNormalData() };
            using (var br = new BinaryReader(new MemoryStream(heights)))
            {
                br.ReadInt32(); // the length the writer put first
                fileData.normalData.DeserializeNormalData(br);
            }
            var info = fileData.normalData.heightMapInfo;
            // Two slots are always made; a slot whose entry is missing gets a new 2 by 2 texture.
            info.lstControlMapTexture = new Texture2D[ControlMapCount];
            for (int i = 0; i < ControlMapCount; i++)
            {
                byte[] png;
                // The entry name joins the index with the suffix, so slot 0 is looked up as "0"
                // followed by m_controlMapEnd.
                if (entries.TryGetValue(i + HeightMapFileData.m_controlMapEnd, out png)) fileData.ReadControlMapTexture(i, new ByteArrayReader(png));
                else info.lstControlMapTexture[i] = new Texture2D(2, 2);
            }
            // Set to the slot count whether or not the entries were present.
            info.controlMapTextureCount = ControlMapCount;
            return fileData;
        }

        /// <summary>
        /// Unlike Serialize, this uses the config path as given, with no extension appended; the
        /// guid is set before saving so that it is written.
        /// </summary>
        public void SerializeConfigFile(string strConfigFile, ConfigFileData configFileData, string strMapFileGuid, string strRootPath)
        {
            configFileData.SetMapFileGuid(strMapFileGuid);
            configFileData.Save(strConfigFile, strRootPath);
        }
    }
}
