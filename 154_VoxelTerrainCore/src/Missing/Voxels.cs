using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// One voxel cell: its iso value (above 0 is air, 0 or below is ground), its texture and its blend weights
    /// (one byte per texture index, 255 = full weight).
    /// </summary>
    public class Block
    {
        /// <summary>The highest weight a texture may get from painting (0..1).</summary>
        public static float BlendUpperLimit = 1f;

        public float isoValue = ChunkData.DEFAULT_ISO_VALUE;
        public int m_nTextureIndex;
        public byte[] blendColorList;
        public bool Dirty;

        /// <summary>The default blend list: texture 0 at full weight.</summary>
        public static byte[] CreateDefaultBlendColorList() { return new byte[] { 255 }; }

        public void Init(float isoValue, int textureIndex) { Init(isoValue, textureIndex, null); }

        public void Init(float isoValue, int textureIndex, byte[] blendColors)
        {
            this.isoValue = isoValue;
            m_nTextureIndex = textureIndex;
            blendColorList = blendColors == null ? null : (byte[])blendColors.Clone();
            Dirty = false;
        }

        public void CloneTo(Block other)
        {
            other.Init(isoValue, m_nTextureIndex, blendColorList);
            other.Dirty = Dirty;
        }
    }

    /// <summary>
    /// The grid: blocks of BlockSize world units, chunks of BlockNumPerAxisInAChunk blocks per axis, and the map of
    /// the chunks that exist.
    /// </summary>
    public class VoxelMap
    {
        public const int BlockNumPerAxisInAChunk = 16;
        /// <summary>World size of one block; the terrain's precision sets it.</summary>
        public static float BlockSize = 1f;

        public static Vector3 ChunkSize { get { return Vector3.one * ChunkSizeX; } }
        public static float ChunkSizeX { get { return BlockNumPerAxisInAChunk * BlockSize; } }
        public static float ChunkSizeZ { get { return BlockNumPerAxisInAChunk * BlockSize; } }

        private static int FloorDiv(int a, int b) { return a >= 0 ? a / b : -((-a + b - 1) / b); }

        public static Vector3i BlockPosToChunkPos(Vector3i blockPos)
        {
            const int n = BlockNumPerAxisInAChunk;
            return new Vector3i(FloorDiv(blockPos.x, n), FloorDiv(blockPos.y, n), FloorDiv(blockPos.z, n));
        }

        public static Vector3i BlockPosToLocalBlockPos(Vector3i blockPos)
        {
            return blockPos - ChunkPosToBlockPos(BlockPosToChunkPos(blockPos));
        }

        public static Vector3i ChunkPosToBlockPos(Vector3i chunkPos) { return chunkPos * BlockNumPerAxisInAChunk; }
        public static Vector3 ChunkPosToWorldPos(Vector3i chunkPos) { return BlockPosToWorldPos(ChunkPosToBlockPos(chunkPos)); }
        public static Vector3 BlockPosToWorldPos(Vector3i blockPos) { return new Vector3(blockPos.x, blockPos.y, blockPos.z) * BlockSize; }

        public static Vector3i WorldPosToBlockPosFloor(Vector3 worldPos) { return Vector3i.FloorToInt(worldPos / BlockSize); }
        public static Vector3i WorldPosToBlockPosCeil(Vector3 worldPos) { return Vector3i.CeilToInt(worldPos / BlockSize); }

        /// <summary>The block whose cell holds the world position (nearest block corner).</summary>
        public static Vector3i ToTerraVolPositionOuter(Vector3 worldPos) { return Vector3i.RoundToInt(worldPos / BlockSize); }

        private readonly Dictionary<Vector3i, Chunk> _chunks = new Dictionary<Vector3i, Chunk>();

        public Chunk GetChunk(Vector3i chunkPos)
        {
            Chunk chunk;
            return _chunks.TryGetValue(chunkPos, out chunk) ? chunk : null;
        }

        /// <summary>The chunk at chunkPos, made (with its ChunkData from Data) when absent.</summary>
        public Chunk GetOrCreateChunk(Vector3i chunkPos)
        {
            var chunk = GetChunk(chunkPos);
            if (chunk != null) return chunk;
            chunk = new Chunk { map = this, ChunkPosition = chunkPos };
            chunk.chunkData = Data.GetInstance().GetChunkData(chunkPos) ?? Data.GetInstance().CreateChunkData(chunkPos);
            _chunks[chunkPos] = chunk;
            return chunk;
        }

        public IEnumerable<Chunk> Chunks { get { return _chunks.Values; } }

        public void Clear() { _chunks.Clear(); }
    }

    /// <summary>A chunk of the map: its voxel data, whether it changed since its mesh was built, and the mesh built.</summary>
    public class Chunk
    {
        internal VoxelMap map;
        public ChunkData chunkData;
        public Vector3i ChunkPosition;
        public bool dirty = true;
        public bool isHasVertex;
        internal ChunkMesh Mesh;
        /// <summary>The scene object showing the chunk's mesh (made on the first build).</summary>
        public GameObject renderObject;

        public Vector3 ChunkWorldPosition { get { return VoxelMap.ChunkPosToWorldPos(ChunkPosition); } }

        public Chunk GetNeighbour(Vector3i direction) { return map == null ? null : map.GetChunk(ChunkPosition + direction); }

        /// <summary>
        /// The iso value at a block position local to this chunk; positions outside (up to one chunk away) read the
        /// neighbour, absent chunks read as air.
        /// </summary>
        public float GetIsoValue(Vector3i localPos)
        {
            const int n = VoxelMap.BlockNumPerAxisInAChunk;
            if (localPos.x >= 0 && localPos.y >= 0 && localPos.z >= 0 && localPos.x < n && localPos.y < n && localPos.z < n)
                return chunkData.GetIsoValue(localPos);
            var blockPos = VoxelMap.ChunkPosToBlockPos(ChunkPosition) + localPos;
            var other = map == null ? null : map.GetChunk(VoxelMap.BlockPosToChunkPos(blockPos));
            if (other == null) return ChunkData.DEFAULT_ISO_VALUE;
            return other.chunkData.GetIsoValue(VoxelMap.BlockPosToLocalBlockPos(blockPos));
        }

        public int GetTextureIndex(Vector3i localPos)
        {
            const int n = VoxelMap.BlockNumPerAxisInAChunk;
            if (localPos.x >= 0 && localPos.y >= 0 && localPos.z >= 0 && localPos.x < n && localPos.y < n && localPos.z < n)
                return chunkData.GetTextureIndex(localPos);
            return 0;
        }

        public int GetBlendColorListLength(Vector3i localPos) { return chunkData.GetBlendColorListLength(localPos); }
        public byte GetBlendColor(Vector3i localPos, int textureIndex) { return chunkData.GetBlendColor(localPos, textureIndex); }

        /// <summary>
        /// The iso value of a world block position if it lies in this chunk; isVert tells whether the block's cell
        /// has a surface vertex in the built mesh.
        /// </summary>
        public void TryGetIsoValue(Vector3i blockPos, out float isoValue, out bool isVert)
        {
            var local = blockPos - VoxelMap.ChunkPosToBlockPos(ChunkPosition);
            isoValue = GetIsoValue(local);
            isVert = Mesh != null && Mesh.block2VerticeIndex.ContainsKey(local);
        }

        /// <summary>The surface vertex of a world block position's cell in world space, or the block's own position.</summary>
        public Vector3 TryGetRealPos(Vector3i blockPos)
        {
            var local = blockPos - VoxelMap.ChunkPosToBlockPos(ChunkPosition);
            int index;
            if (Mesh != null && Mesh.block2VerticeIndex.TryGetValue(local, out index) && index < Mesh.vertices.Count)
                return ChunkWorldPosition + Mesh.vertices[index];
            return VoxelMap.BlockPosToWorldPos(blockPos);
        }
    }

    /// <summary>
    /// The cell data dual contouring keeps per cell: which of the cell's edges the surface crosses.
    /// </summary>
    internal class DualContouringCell
    {
        public struct EdgeInfo
        {
            public bool crossed;
            public Vector3 point;
        }
    }

    /// <summary>
    /// Builds a chunk's surface from its iso values: a vertex in every cell the surface passes through (the mean of
    /// the crossings on the cell's edges), and a quad across every grid edge whose ends differ in sign, joining the
    /// four cells around that edge. Cells reach one block into the neighbours, so chunks join without gaps.
    /// Vertices are in chunk space.
    /// </summary>
    internal class DualContouring
    {
        private static readonly int[,] CornerOffsets = { { 0, 0, 0 }, { 1, 0, 0 }, { 0, 1, 0 }, { 1, 1, 0 }, { 0, 0, 1 }, { 1, 0, 1 }, { 0, 1, 1 }, { 1, 1, 1 } };
        private static readonly int[,] Edges = { { 0, 1 }, { 2, 3 }, { 4, 5 }, { 6, 7 }, { 0, 2 }, { 1, 3 }, { 4, 6 }, { 5, 7 }, { 0, 4 }, { 1, 5 }, { 2, 6 }, { 3, 7 } };

        private static bool Solid(float iso) { return iso <= 0; }

        public void Build(Chunk chunk, ChunkMesh mesh)
        {
            const int n = VoxelMap.BlockNumPerAxisInAChunk;
            float size = VoxelMap.BlockSize;
            int m = n + 2; // cells -1 .. n
            var iso = new float[m + 1, m + 1, m + 1];
            for (int x = 0; x <= m; x++)
                for (int y = 0; y <= m; y++)
                    for (int z = 0; z <= m; z++)
                        iso[x, y, z] = chunk.GetIsoValue(new Vector3i(x - 1, y - 1, z - 1));

            var cellVertex = new int[m, m, m];
            for (int x = 0; x < m; x++)
                for (int y = 0; y < m; y++)
                    for (int z = 0; z < m; z++)
                    {
                        cellVertex[x, y, z] = -1;
                        Vector3 sum = Vector3.zero;
                        int count = 0;
                        for (int e = 0; e < 12; e++)
                        {
                            int a = Edges[e, 0], b = Edges[e, 1];
                            float va = iso[x + CornerOffsets[a, 0], y + CornerOffsets[a, 1], z + CornerOffsets[a, 2]];
                            float vb = iso[x + CornerOffsets[b, 0], y + CornerOffsets[b, 1], z + CornerOffsets[b, 2]];
                            if (Solid(va) == Solid(vb)) continue;
                            float t = Mathf.Abs(va - vb) < 1e-6f ? 0.5f : Mathf.Clamp01(va / (va - vb));
                            var pa = new Vector3(CornerOffsets[a, 0], CornerOffsets[a, 1], CornerOffsets[a, 2]);
                            var pb = new Vector3(CornerOffsets[b, 0], CornerOffsets[b, 1], CornerOffsets[b, 2]);
                            sum += Vector3.Lerp(pa, pb, t);
                            count++;
                        }
                        if (count == 0) continue;
                        var local = new Vector3i(x - 1, y - 1, z - 1);
                        var p = (new Vector3(local.x, local.y, local.z) + sum / count) * size;
                        cellVertex[x, y, z] = mesh.vertices.Count;
                        if (local.x >= 0 && local.y >= 0 && local.z >= 0 && local.x < n && local.y < n && local.z < n)
                        {
                            mesh.block2VerticeIndex[local] = mesh.vertices.Count;
                            mesh.vertice2BlockIndex[mesh.vertices.Count] = local;
                        }
                        mesh.vertices.Add(p);
                        mesh.textureIndexList.Add(chunk.GetTextureIndex(local));
                    }

            // Quads for the grid edges whose lower corner lies in this chunk, so each edge belongs to one chunk.
            for (int x = 0; x < n; x++)
                for (int y = 0; y < n; y++)
                    for (int z = 0; z < n; z++)
                    {
                        float v0 = iso[x + 1, y + 1, z + 1];
                        Quad(mesh, cellVertex, v0, iso[x + 2, y + 1, z + 1], x + 1, y + 1, z + 1, 0);
                        Quad(mesh, cellVertex, v0, iso[x + 1, y + 2, z + 1], x + 1, y + 1, z + 1, 1);
                        Quad(mesh, cellVertex, v0, iso[x + 1, y + 1, z + 2], x + 1, y + 1, z + 1, 2);
                    }
            chunk.isHasVertex = mesh.vertices.Count > 0;
        }

        // The four cells around the grid edge from corner (gx,gy,gz) (array indices) along axis.
        private static void Quad(ChunkMesh mesh, int[,,] cell, float va, float vb, int gx, int gy, int gz, int axis)
        {
            if (Solid(va) == Solid(vb)) return;
            int c0, c1, c2, c3;
            if (axis == 0) { c0 = cell[gx, gy - 1, gz - 1]; c1 = cell[gx, gy, gz - 1]; c2 = cell[gx, gy, gz]; c3 = cell[gx, gy - 1, gz]; }
            else if (axis == 1) { c0 = cell[gx - 1, gy, gz - 1]; c1 = cell[gx - 1, gy, gz]; c2 = cell[gx, gy, gz]; c3 = cell[gx, gy, gz - 1]; }
            else { c0 = cell[gx - 1, gy - 1, gz]; c1 = cell[gx, gy - 1, gz]; c2 = cell[gx, gy, gz]; c3 = cell[gx - 1, gy, gz]; }
            if (c0 < 0 || c1 < 0 || c2 < 0 || c3 < 0) return;
            // The face points from the ground to the air.
            if (Solid(va)) { mesh.indices.AddRange(new[] { c0, c1, c2, c0, c2, c3 }); }
            else { mesh.indices.AddRange(new[] { c0, c2, c1, c0, c3, c2 }); }
        }
    }

    /// <summary>
    /// The flat-surface shortcut for chunks of one horizontal ground level. Chunks here always go through dual
    /// contouring, which builds a flat level the same way.
    /// </summary>
    internal class FlatSurface
    {
        public bool PreBuild(Chunk chunk) { return false; }
        public bool Build(Chunk chunk, ChunkMesh chunkMesh) { return false; }
    }
}
