using System.Collections.Generic;

namespace VoxelTerrainCore
{
    // The block and texture calls the terrain editor (155) makes on a voxel terrain.
    public partial class VoxelTerrain
    {
        /// <summary>The texture indices the blocks of a chunk use (none when the chunk does not exist).</summary>
        public List<int> GetTextureIndexListInChunk(Vector3i chunkPos)
        {
            var list = new List<int>();
            var chunk = voxelMap.GetChunk(chunkPos);
            if (chunk == null) return list;
            int n = VoxelMap.BlockNumPerAxisInAChunk;
            for (int x = 0; x < n; x++)
                for (int y = 0; y < n; y++)
                    for (int z = 0; z < n; z++)
                    {
                        int index = chunk.GetTextureIndex(new Vector3i(x, y, z));
                        if (!list.Contains(index)) list.Add(index);
                    }
            return list;
        }

        /// <summary>Sets a block's iso value and keeps its texture.</summary>
        public void SetBlockIsoValue(Vector3i chunkPos, Vector3i localPos, float isoValue)
        {
            SetBlockIsoValue(chunkPos, localPos, isoValue, GetTexIdex(chunkPos, localPos));
        }

        public void GetBlockTextureIndex(Vector3i chunkPos, Vector3i localPos, ref int textureIndex)
        {
            textureIndex = GetTexIdex(chunkPos, localPos);
        }

        /// <summary>The texture indices the whole map uses.</summary>
        public List<int> GetAllChunkTexList() { return GetAllTexList(); }

        /// <summary>Gives the listed blocks of a chunk whose texture is one of oldIndices the new texture; the meshes wait for UpdateVoxelMap.</summary>
        public void ReplaceTextureWithoutUpdate(Vector3i chunkPos, List<Vector3i> localBlocks, List<int> oldIndices, int newIndex)
        {
            foreach (var local in localBlocks)
                if (oldIndices.Contains(GetTexIdex(chunkPos, local)))
                    SetBlockMaterialMat(chunkPos, local, newIndex, true);
        }
    }
}
