/*
 * Draws editor gizmos while its object is selected: a small sphere at every block of each chunk
 * listed in m_chunkPos, blue where the block's iso value is positive and red otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class DrawBlock : MonoBehaviour
    {
        [HideInInspector]
        public HashSet<Vector3i> m_chunkPos = new HashSet<Vector3i>();
        private void OnDrawGizmosSelected()
        {
            foreach (var value in m_chunkPos)
            {
                Gizmos.color = Color.blue;
                var chunk = TerrainMap.GetInstance<VoxelTerrain>().voxelMap.GetChunk(value);
                // Visits BlockNumPerAxisInAChunk cubed blocks per listed chunk, drawing one sphere
                // for each.
                for (int i = 0; i < VoxelMap.BlockNumPerAxisInAChunk; i++)
                {
                    for (int j = 0; j < VoxelMap.BlockNumPerAxisInAChunk; j++)
                    {
                        for (int k = 0; k < VoxelMap.BlockNumPerAxisInAChunk; k++)
                        {
                            var index = new Vector3i(i, j, k);
                            // The world position is the chunk's world origin plus the block's
                            // offset from VoxelMap.BlockPosToWorldPos.
                            var pos = chunk.ChunkWorldPosition + VoxelMap.BlockPosToWorldPos(index);
                            if (Data.GetInstance().GetBlockIsoValue(chunk.ChunkPosition, index) > 0)
                            {
                                Gizmos.color = Color.blue;
                            }
                            else
                            {
                                Gizmos.color = Color.red;
                            }
                            Gizmos.DrawSphere(pos, 0.1f);
                        }
                    }
                }
            }

        }
    }
}
