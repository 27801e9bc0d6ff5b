using UnityEngine;

namespace VoxelTerrainCore
{
    // What the terrain editor's tools (155) ask of a voxel terrain at the place the mouse's ray meets it: whether the
    // area-water tool may fill a hollow there, and the material-replace tool's texture there.
    public partial class VoxelTerrain
    {
        private bool IsGroundBlock(Vector3i block)
        {
            return GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block)) <= 0;
        }

        /// <summary>
        /// Whether the hit lies in a hollow that can hold water: pos is moved up out of the ground to the first air block,
        /// and along x and z, both ways, ground stands at that height before the map's edge.
        /// </summary>
        public override bool CheckIsGroove(Vector3 hitPos, ref Vector3i pos)
        {
            while (pos.y <= MaxBY && IsGroundBlock(pos)) pos.y++;
            if (pos.y > MaxBY) return false;
            foreach (var step in new[] { Vector3i.left, Vector3i.right, Vector3i.forward, Vector3i.back })
            {
                var p = pos + step;
                while (p.x >= MinBX && p.x <= MaxBX && p.z >= MinBZ && p.z <= MaxBZ && !IsGroundBlock(p)) p += step;
                if (p.x < MinBX || p.x > MaxBX || p.z < MinBZ || p.z > MaxBZ) return false;
            }
            return true;
        }

        /// <summary>The texture index of the ground block at a surface point (the block under it when that one is air).</summary>
        public override bool GetTextureIdByWorldPos(Vector3 worldPos, ref int texId)
        {
            Vector3i block = VoxelMap.WorldPosToBlockPosFloor(worldPos);
            if (!IsGroundBlock(block)) block.y--;
            if (block.y < MinBY || !IsGroundBlock(block)) return false;
            texId = GetTexIdex(VoxelMap.BlockPosToChunkPos(block), VoxelMap.BlockPosToLocalBlockPos(block));
            return true;
        }
    }
}
