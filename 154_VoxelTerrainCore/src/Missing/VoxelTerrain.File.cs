/*
 * Reads and writes the voxel terrain's map file. LoadVoxelMap parses a stream into a
 * SerialiableMap and resets the terrain. It then copies each stored chunk's blocks into voxelMap,
 * marks every chunk dirty, sets the extent, and builds meshes either at once or through the
 * caller's callback. SaveVoxelMap goes the other way: it fills a SerialiableMap from the map size,
 * origin, block size, used textures and every chunk's blocks. It writes a string header ahead of
 * the protobuf bytes, zips them under one entry and saves a config file that names the map file.
 * Both methods walk a chunk's blocks x, then y, then z, so position i in a block list always means
 * the same block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VoxelTerrainCore.Utils;

namespace VoxelTerrainCore
{
    /// <summary>
    /// The voxel map file (".NewVoxelTerra"): a zip whose "VoxelMap" entry holds a header of strings ("FileVersion",
    /// the version, "VoxelMap") and an int, then the protobuf SerialiableMap: the map's size and block size, and the
    /// blocks of every stored chunk (BlockNumPerAxisInAChunk cubed, x-major).
    /// </summary>
    public partial class VoxelTerrain
    {
        const string MapFileVersion = "1.0";

        internal bool LoadVoxelMap(Stream stream, RuntimeMode mode, Action<Action> onMeshCreated)
        {
            SerialiableMap map;
            // The stream is disposed whether parsing succeeds or throws. A parse error is logged
            // and the method returns false before any terrain state has been touched.
            try { map = new MapSerializer().Parse(stream); }
            catch (Exception e) { Debug.LogError("LoadMapFile: " + e); return false; }
            finally { if (stream != null) stream.Dispose(); }
            if (map == null) return false;
            LoadProgress?.Invoke(0.4f);

            SetMapRunTimeMode(mode);
            // Clearing comes only after a successful parse, so a file that fails to parse leaves
            // the current terrain as it was.
            Clear();
            Data.GetInstance().Clear();
            voxelMap.Clear();
            _dirtyChunks.Clear();
            var info = map.MapInfo;
            // A block size of zero or less in the file falls back to 1.
            VoxelMap.BlockSize = info.BlockSizeX > 0 ? info.BlockSizeX : 1f;
            // The start value of int.MaxValue on every axis is replaced by the first key. Min is
            // taken per axis, so keys (2,0,5) and (1,3,7) give (1,0,5), a corner that need not be
            // a stored chunk.
            var minChunk = new Vector3i(int.MaxValue, int.MaxValue, int.MaxValue);
            foreach (var kv in map.dicBlockDatas)
            {
                var chunk = voxelMap.GetOrCreateChunk(kv.Key);
                minChunk = Vector3i.Min(minChunk, kv.Key);
                int n = VoxelMap.BlockNumPerAxisInAChunk, i = 0;
                for (int x = 0; x < n; x++)
                    for (int y = 0; y < n; y++)
                        for (int z = 0; z < n; z++, i++)
                        {
                            // A short list fills only its first blocks in x-major order; the break
                            // leaves just the z loop, so later rows hit it at once. The remaining
                            // blocks keep what GetOrCreateChunk gave them, and entries past n³ are
                            // never read.
                            if (i >= kv.Value.Count) break;
                            var b = kv.Value[i];
                            chunk.chunkData.SetBlock(new Vector3i(x, y, z), new BlockData { isoValue = b.Isovalue, nTextureIndex = b.BlockIndex, blendColorList = b.BlendFactors });
                        }
                // Every loaded chunk is marked dirty so that UpdateVoxelMap builds its mesh.
                _dirtyChunks.Add(kv.Key);
            }
            // With no chunks the int.MaxValue start would remain, so the origin becomes zero
            // instead.
            if (map.dicBlockDatas.Count == 0) minChunk = Vector3i.zero;
            var minBlock = VoxelMap.ChunkPosToBlockPos(minChunk);
            // A stored minimum block replaces the one derived from chunks, but only when MinBlockY
            // has a value; a missing X or Z is then taken as 0.
            if (info.MinBlockY.HasValue) minBlock = new Vector3i(info.MinBlockX ?? 0, info.MinBlockY.Value, info.MinBlockZ ?? 0);
            // The extent's upper corner is inclusive: a map size of 64 from minimum block 0 ends
            // at block 63 on that axis.
            SetExtent(minBlock, minBlock + new Vector3i(info.MapSizeX, info.MapSizeY, info.MapSizeZ) - Vector3i.one);
            LoadProgress?.Invoke(0.6f);

            // When onMeshCreated is given, the caller decides when the build runs. LoadVoxelMap
            // then returns true before any mesh exists, and progress reaches 1 only once the build
            // has run.
            Action build = () =>
            {
                UpdateVoxelMap(false, true);
                LoadProgress?.Invoke(1f);
            };
            if (onMeshCreated == null) build(); else onMeshCreated(build);
            return true;
        }

        internal void SaveVoxelMap(string strMapFileName, string strConfigFileName, string strRootPath)
        {
            var map = new SerialiableMap();
            map.MapInfo.MapSizeX = _mapSize.x; map.MapInfo.MapSizeY = _mapSize.y; map.MapInfo.MapSizeZ = _mapSize.z;
            map.MapInfo.MinBlockX = MinBX; map.MapInfo.MinBlockY = MinBY; map.MapInfo.MinBlockZ = MinBZ;
            map.MapInfo.BlockSizeX = map.MapInfo.BlockSizeY = map.MapInfo.BlockSizeZ = VoxelMap.BlockSize;
            map.MapInfo.BlockXNumPerChunk = map.MapInfo.BlockYNumPerChunk = map.MapInfo.BlockZNumPerChunk = VoxelMap.BlockNumPerAxisInAChunk;
            // The textures the blocks use, by index (a map file always names at least one).
            map.Materials.dicIndexTextureInfo = new Dictionary<byte, SerialiableTextureInfo>();
            // DefaultIfEmpty(0) writes texture index 0 when no block uses any texture, for example
            // on a map with no chunks.
            foreach (int index in GetAllTexList().DefaultIfEmpty(0))
            {
                // With no MaterialMgr instance, or no info for the index, the texture ID is
                // written as "0".
                var info = MaterialMgr.Instance == null ? null : MaterialMgr.Instance.GetTextureInfoByIndex(index);
                map.Materials.dicIndexTextureInfo[(byte)index] = new SerialiableTextureInfo { textureIndex = (byte)index, textureID = info == null ? "0" : info.uTextureID.ToString() };
            }
            foreach (var chunk in voxelMap.Chunks)
            {
                var blocks = new List<SerialiableBlockData>();
                int n = VoxelMap.BlockNumPerAxisInAChunk;
                for (int x = 0; x < n; x++)
                    for (int y = 0; y < n; y++)
                        for (int z = 0; z < n; z++)
                        {
                            var data = new BlockData();
                            // Every block is saved, empty ones included, so each chunk's list
                            // holds exactly n³ entries in the order LoadVoxelMap reads them.
                            chunk.chunkData.CloneBlock(new Vector3i(x, y, z), ref data);
                            // A null blend list is replaced by Block's default list.
                            blocks.Add(new SerialiableBlockData { Isovalue = data.isoValue, BlockIndex = (byte)data.nTextureIndex, BlendFactors = data.blendColorList ?? Block.CreateDefaultBlendColorList() });
                        }
                map.dicBlockDatas[chunk.ChunkPosition] = blocks;
            }

            // Header order: "FileVersion", MapFileVersion, the entry name and the int 0, then the
            // serialized map bytes.
            var writer = new ByteArrayWriter();
            writer.Append("FileVersion");
            writer.Append(MapFileVersion);
            writer.Append(SerialiableMap.ZipEntryName);
            writer.Append(0);
            using (var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(ms, map);
                var bytes = ms.ToArray();
                writer.Append(bytes, true);
            }
            // The map extension is appended only when the name lacks it.
            string mapFile = strMapFileName.EndsWith(ConfigSerializer.m_strMapFileExtension) ? strMapFileName : strMapFileName + ConfigSerializer.m_strMapFileExtension; // 135 names the file with its extension
            var dir = Path.GetDirectoryName(mapFile);
            // The parent directory is created when the path has one.
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            ZipUtils.Zip(mapFile, new List<ZipUtils.ZipEntryData> { new ZipUtils.ZipEntryData { entryName = SerialiableMap.ZipEntryName, ms = writer.GetMemoryStream() } });
            // The config name always gets the config extension appended; the config records the
            // map file path and the root path.
            new ConfigFileData().Save(strConfigFileName + ConfigSerializer.m_strConfigFileExtension, mapFile, strRootPath);
        }
    }
}
