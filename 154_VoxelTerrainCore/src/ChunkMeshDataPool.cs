/*
 * Caches one template mesh per chunk height, so another chunk at the same y can copy it instead of
 * rebuilding. AddDefault stores a pooled clone. CloneDefault copies that clone into a target mesh
 * and shifts the vertices to the target chunk. Access goes through the lazily created shared
 * instance.
 */
using System.Collections.Generic;
using CoroutineTool;
using ICSharpCode.SharpZipLib.Zip;
using ProtoBuf;
using UnityEngine;
using Debug = UnityEngine.Debug;


namespace VoxelTerrainCore
{
    internal class ChunkMeshDataPool
    {
        private static ChunkMeshDataPool _instance;

        public static ChunkMeshDataPool GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ChunkMeshDataPool();
            }

            return _instance;
        }

        private struct ChunMeshData
        {
            public ChunkMesh chunkMesh;
            public Vector3i chunkPos;
        }

        /// <summary>
        /// Keyed by chunk y alone; the stored chunkPos is where the template's vertices actually
        /// sit.
        /// </summary>
        private Dictionary<int, ChunMeshData> _dictDefaultChunkMesh = new Dictionary<int, ChunMeshData>();

        public void AddDefault(Vector3i chunkPos, ChunkMesh chunkMesh)
        {
            // The first mesh registered for a height wins; later ones for the same y are ignored.
            if (_dictDefaultChunkMesh.ContainsKey(chunkPos.y))
            {
                return;
            }

            var clone = chunkMesh.Clone();
            var data = new ChunMeshData();
            data.chunkPos = chunkPos;
            data.chunkMesh = clone;
            _dictDefaultChunkMesh[chunkPos.y] = data;
        }

        /// <summary>
        /// Returns false with chunkMesh untouched when no template exists for that y; otherwise
        /// chunkMesh should start empty, because CloneTo appends.
        /// </summary>
        public bool CloneDefault(Vector3i chunkPos, ChunkMesh chunkMesh)
        {
            if (!_dictDefaultChunkMesh.ContainsKey(chunkPos.y))
            {
                return false;
            }
            var originPos = _dictDefaultChunkMesh[chunkPos.y].chunkPos;
            _dictDefaultChunkMesh[chunkPos.y].chunkMesh.CloneTo(chunkMesh);
            // The offset is the chunk difference times ChunkSize per axis, and y is always 0 since
            // the key matched. Example: template (0,2,0) to target (3,2,-1) gives x =
            // 3·ChunkSize.x and z = -ChunkSize.z. Only vertices listed in block2VerticeIndex move.
            var offset = Vector3.zero;
            offset.x = (chunkPos - originPos).x * VoxelMap.ChunkSize.x;
            offset.y = (chunkPos - originPos).y * VoxelMap.ChunkSize.y;
            offset.z = (chunkPos - originPos).z * VoxelMap.ChunkSize.z;
            foreach (var pair in chunkMesh.block2VerticeIndex)
            {
                chunkMesh.vertices[pair.Value] += offset;
            }

            return true;
        }

        private Dictionary<Vector2i, Dictionary<int, ChunkMesh>> _dictChunkMesh = new Dictionary<Vector2i, Dictionary<int, ChunkMesh>>();
    }
}
