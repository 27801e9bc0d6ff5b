/*
 * Implements TerrainMap for the voxel terrain. Loading and saving are handed to the file methods
 * of this partial class, and the texture queries scan every block of every chunk. Many height-map
 * members answer with fixed values: no height, a zero UV, a precision of 1, no change of precision
 * and no XZ range limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelTerrainCore.AutoCreateTerrain;

namespace VoxelTerrainCore
{
    /// <summary>
    /// The voxel terrain: a VoxelMap of chunks of iso values; each changed chunk builds its mesh from the voxels.
    /// </summary>
    public partial class VoxelTerrain : TerrainMap
    {
        /// <summary>
        /// The ground material settings come with the prefab in the editor; a prefab without them gets one plain
        /// material set of eight texture slots (the most a chunk blends).
        /// </summary>
        protected override void Init()
        {
            // Missing or empty settings are replaced before base.Init, so at least one material
            // set always exists.
            if (materialInfo == null || materialInfo.Count == 0)
            {
                var slots = new string[8];
                // The slot names run from "_Texture0" to "_Texture7".
                for (int i = 0; i < slots.Length; i++) slots[i] = "_Texture" + i;
                materialInfo = new List<MatInfo> { new MatInfo { textureSlots = slots, normalSlots = new string[0], tillingOffsets = new string[0], rotations = new string[0] } };
            }
            m_terrainType = TerrainType.Voxel_Terrain;
            base.Init();
        }

        public override Vector3? GetFireTarget_ByDecorationPos(Vector3 pos) { return null; }
        /// <summary>
        /// Counts the distinct texture indices, so it costs a scan of every block of every chunk.
        /// </summary>
        public override int GetCountAllTexId() { return GetAllTexList().Count; }
        internal override bool LoadMapFile(Stream stream, string extension, RuntimeMode mode, Action<Action> onMeshCreated = null,
            OceanConfig oceanConfig = null, List<AreaWaterConfig> listAreaConfig = null)
        {
            // The extension and the water settings are ignored; the stream is always read as a
            // voxel map.
            return LoadVoxelMap(stream, mode, onMeshCreated);
        }

        internal override void SaveToFile(string strMapFileName, string strConfigFileName, string strRootPath)
        {
            SaveVoxelMap(strMapFileName, strConfigFileName, strRootPath);
        }
        public override int GetMaxCY() { return MaxCY; }
        /// <summary>The texture indices the map's blocks use, in increasing order.</summary>
        public override List<int> GetAllTexList()
        {
            // SortedSet drops duplicates and keeps the indices ascending. Blocks using 3, 0 and 3
            // give [0, 3]; a map with no chunks gives an empty list.
            var set = new SortedSet<int>();
            // Each chunk costs n³ reads, one per block.
            const int n = VoxelMap.BlockNumPerAxisInAChunk;
            foreach (var chunk in voxelMap.Chunks)
                for (int x = 0; x < n; x++)
                    for (int y = 0; y < n; y++)
                        for (int z = 0; z < n; z++)
                            set.Add(chunk.chunkData.GetTextureIndex(new Vector3i(x, y, z)));
            return new List<int>(set);
        }
        public override float GetBlendUpperLimit() { return Block.BlendUpperLimit; }
        public override void SetBlendUpperLimit(float upperLimit) { Block.BlendUpperLimit = upperLimit; }
        public override void SetConfigFileMapFileGuid(string strConfigFile, string strMapFileGuid, string strRootPath) { }
        public override bool IsOutOfXZRange(Vector3i pos) { return false; }
        /// <summary>
        /// One terrain unit is one block's edge length.
        /// </summary>
        public override float GetUnit() { return VoxelMap.BlockSize; }
        public override float GetCurPrecison() { return 1; }
        public override bool CalculateVertices(ref Vector3 Vertices) { return false; }
        public override bool TryGetHeight(Vector2 xz, out float height) { height = 0; return false; }
        public override void ChangeFromHeightMap(AutoCreatedTerrainData autoCreatedTerrainData, bool resetUnusedBlocks = false,
            ChangeFromHeightMapFinsih FinsihCallBack = null) { }
        public override void CreateTerraMapByFillMap(int longSize, int wideSize, int heightSize, List<FillAreaInfo> m_list, uint uTerraTextureID) { }
        /// <summary>
        /// The size reported is the map size in blocks that loading or SetExtent gave.
        /// </summary>
        public override Vector3i GetAutoCreateDataSize() { return _mapSize; }
        public override Vector3 TransPosInTerrain(Vector3 worldPos) { return worldPos; }
        public override Vector2 TryGetUVInHeightMap(Vector3 worldPos) { return Vector2.zero; }
        internal override void SetUseAllCollider(bool flag) { IsUseAllCollider = flag; }
        public override bool ChangePrecision(int precison) { return false; }
    }
}
