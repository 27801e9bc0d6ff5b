using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>The voxel terrain's map: block reads and writes by chunk and local block position, and mesh rebuilds.</summary>
    public partial class VoxelTerrain
    {
        public VoxelMap voxelMap = new VoxelMap();

        // The map's extent: chunks MinC..MaxC and blocks MinB..MaxB (inclusive) per axis.
        public int MinCX, MaxCX, MinCY, MaxCY, MinCZ, MaxCZ;
        public int MinBX, MaxBX, MinBY, MaxBY, MinBZ, MaxBZ;

        private readonly HashSet<Vector3i> _dirtyChunks = new HashSet<Vector3i>();

        /// <summary>
        /// A new map of sizeXZ by sizeXZ blocks and sizeY blocks up from minY, blocks of blockSize world units,
        /// ground (iso -1) below groundHeight and air above. Meshes are built by the next UpdateVoxelMap.
        /// </summary>
        public void CreateVoxelMapNoUpdate(int sizeXZ, int sizeY, float blockSize, int groundHeight, int minY)
        {
            VoxelMap.BlockSize = blockSize;
            Data.GetInstance().Clear();
            voxelMap.Clear();
            _dirtyChunks.Clear();
            SetExtent(new Vector3i(0, minY, 0), new Vector3i(sizeXZ - 1, minY + sizeY - 1, sizeXZ - 1));
            for (int bx = MinBX; bx <= MaxBX; bx++)
                for (int bz = MinBZ; bz <= MaxBZ; bz++)
                    for (int by = MinBY; by <= MaxBY; by++)
                    {
                        var blockPos = new Vector3i(bx, by, bz);
                        float iso = Mathf.Clamp(by - groundHeight + 0.5f, -1f, 1f);
                        if (iso > 0 && by > groundHeight) continue;
                        SetBlockIsoValue(VoxelMap.BlockPosToChunkPos(blockPos), VoxelMap.BlockPosToLocalBlockPos(blockPos), iso, 0);
                    }
        }

        internal void SetExtent(Vector3i minBlock, Vector3i maxBlock)
        {
            MinBX = minBlock.x; MinBY = minBlock.y; MinBZ = minBlock.z;
            MaxBX = maxBlock.x; MaxBY = maxBlock.y; MaxBZ = maxBlock.z;
            var minC = VoxelMap.BlockPosToChunkPos(minBlock);
            var maxC = VoxelMap.BlockPosToChunkPos(maxBlock);
            MinCX = minC.x; MinCY = minC.y; MinCZ = minC.z;
            MaxCX = maxC.x; MaxCY = maxC.y; MaxCZ = maxC.z;
            _mapSize = maxBlock - minBlock + Vector3i.one;
        }

        public void GetTerrainExtension(ref Vector3i worldMin, ref Vector3i worldMax)
        {
            worldMin = new Vector3i(MinBX, MinBY, MinBZ);
            worldMax = new Vector3i(MaxBX, MaxBY, MaxBZ);
        }

        public Chunk GetChunkEx(Vector3i chunkPos) { return voxelMap.GetChunk(chunkPos); }

        private Chunk Touch(Vector3i chunkPos, Vector3i localPos)
        {
            var chunk = voxelMap.GetOrCreateChunk(chunkPos);
            MarkDirty(chunkPos, localPos);
            return chunk;
        }

        // A change at a chunk's face also changes the neighbours' meshes, which read one block across.
        private void MarkDirty(Vector3i chunkPos, Vector3i localPos)
        {
            const int last = VoxelMap.BlockNumPerAxisInAChunk - 1;
            for (int dx = localPos.x == 0 ? -1 : 0; dx <= (localPos.x >= last - 1 ? 1 : 0); dx++)
                for (int dy = localPos.y == 0 ? -1 : 0; dy <= (localPos.y >= last - 1 ? 1 : 0); dy++)
                    for (int dz = localPos.z == 0 ? -1 : 0; dz <= (localPos.z >= last - 1 ? 1 : 0); dz++)
                        _dirtyChunks.Add(chunkPos + new Vector3i(dx, dy, dz));
        }

        public float GetBlockIsoValue(Vector3i chunkPos, Vector3i localPos)
        {
            return voxelMap.GetOrCreateChunk(chunkPos).chunkData.GetIsoValue(localPos);
        }

        /// <summary>The iso value, or air's default when the chunk does not exist (none is made).</summary>
        public float GetBlockIsoValueNotCreate(Vector3i chunkPos, Vector3i localPos)
        {
            var chunk = voxelMap.GetChunk(chunkPos);
            return chunk == null ? ChunkData.DEFAULT_ISO_VALUE : chunk.chunkData.GetIsoValue(localPos);
        }

        public void SetBlockIsoValue(Vector3i chunkPos, Vector3i localPos, float isoValue, int textureIndex)
        {
            Touch(chunkPos, localPos).chunkData.SetBlock(localPos, isoValue, textureIndex);
        }

        public void AddBlockIsoValue(Vector3i chunkPos, Vector3i localPos, float addValue, int textureIndex)
        {
            Touch(chunkPos, localPos).chunkData.AddIsoValue(localPos, addValue, textureIndex);
        }

        public int GetTexIdex(Vector3i chunkPos, Vector3i localPos)
        {
            var chunk = voxelMap.GetChunk(chunkPos);
            return chunk == null ? 0 : chunk.chunkData.GetTextureIndex(localPos);
        }

        public void SetBlockMaterialMat(Vector3i chunkPos, Vector3i localPos, int textureIndex, bool updateMesh)
        {
            var chunk = updateMesh ? Touch(chunkPos, localPos) : voxelMap.GetOrCreateChunk(chunkPos);
            chunk.chunkData.SetTextureIndex(localPos, textureIndex);
        }

        public void AddBlockBlendFactor(Vector3i chunkPos, Vector3i localPos, int textureIndex, float strength)
        {
            Touch(chunkPos, localPos).chunkData.AddBlendFactor(localPos, textureIndex, strength);
        }

        public float GetBlockBendFactorStrength(Vector3i chunkPos, Vector3i localPos, int textureIndex)
        {
            var chunk = voxelMap.GetChunk(chunkPos);
            return chunk == null ? (textureIndex == 0 ? 1f : 0f) : chunk.chunkData.GetBlendFactor(localPos, textureIndex);
        }

        /// <summary>The block's data; false when its chunk does not exist and create is false.</summary>
        public bool GetBlockData(Vector3i chunkPos, Vector3i localPos, ref BlockData blockData, bool create = true)
        {
            var chunk = create ? voxelMap.GetOrCreateChunk(chunkPos) : voxelMap.GetChunk(chunkPos);
            if (chunk == null) return false;
            chunk.chunkData.CloneBlock(localPos, ref blockData);
            return true;
        }

        public void SetBlockData(Vector3i chunkPos, Vector3i localPos, BlockData blockData)
        {
            Touch(chunkPos, localPos).chunkData.SetBlock(localPos, blockData);
        }

        /// <summary>The surface vertex (world space) in the block's cell; false when the cell has none.</summary>
        public bool GetBlockVertexPos(Vector3i chunkPos, Vector3i localPos, ref Vector3 vertexPos)
        {
            var chunk = voxelMap.GetChunk(chunkPos);
            int index;
            if (chunk == null || chunk.Mesh == null || !chunk.Mesh.block2VerticeIndex.TryGetValue(localPos, out index)) return false;
            vertexPos = chunk.ChunkWorldPosition + chunk.Mesh.vertices[index];
            return true;
        }

        /// <summary>The chunks changed since the last update that still wait for their meshes.</summary>
        public int DirtyChunkCount { get { return _dirtyChunks.Count; } }

        /// <summary>
        /// Rebuilds the mesh of every changed chunk from its voxels (all chunks when updateAll) and shows it on the
        /// chunk's object under the terrain. onlyMaterial keeps the geometry and refreshes the texture indices.
        /// </summary>
        public void UpdateVoxelMap(bool onlyMaterial, bool updateAll = false)
        {
            var positions = new List<Vector3i>();
            if (updateAll) foreach (var c in voxelMap.Chunks) positions.Add(c.ChunkPosition);
            else positions.AddRange(_dirtyChunks);
            _dirtyChunks.Clear();
            foreach (var pos in positions)
            {
                var chunk = voxelMap.GetChunk(pos);
                if (chunk == null) continue;
                BuildChunkMesh(chunk);
            }
        }

        private void BuildChunkMesh(Chunk chunk)
        {
            var builder = ChunkBuilder.GetInstance();
            var chunkMesh = chunk.Mesh ?? ChunkMesh.Pool.Get();
            chunkMesh.Free();
            if (builder.IsCanUseFlatBuild(chunk)) builder.FlatBuild(chunk, chunkMesh);
            else builder.Build(chunk, chunkMesh);
            builder.ComputeUnSmoothedNormals(chunkMesh);
            chunk.Mesh = chunkMesh;
            chunk.dirty = false;

            if (chunk.renderObject == null)
            {
                if (chunkMesh.vertices.Count == 0) return;
                chunk.renderObject = new GameObject("Chunk" + chunk.ChunkPosition);
                chunk.renderObject.transform.SetParent(transform, false);
                chunk.renderObject.transform.localPosition = chunk.ChunkWorldPosition;
                chunk.renderObject.layer = LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Map);
                chunk.renderObject.AddComponent<MeshFilter>();
                chunk.renderObject.AddComponent<MeshRenderer>();
                chunk.renderObject.AddComponent<MeshCollider>();
            }
            var mesh = new Mesh { name = chunk.renderObject.name };
            mesh.SetVertices(chunkMesh.vertices);
            mesh.SetTriangles(chunkMesh.indices, 0);
            mesh.SetNormals(chunkMesh.unsmoothedNormals);
            chunk.renderObject.GetComponent<MeshFilter>().sharedMesh = mesh;
            chunk.renderObject.GetComponent<MeshCollider>().sharedMesh = mesh;
        }
    }
}
