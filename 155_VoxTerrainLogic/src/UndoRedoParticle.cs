/*
 * Undo command for an edit that sets iso values on individual voxel blocks. UnRedoBlock pairs a
 * global block position with an iso value, and ParticleInfo_UnRedo holds a snapshot list of them.
 * UndoRedoParticle keeps one snapshot from after the edit and one from before it: Execute writes
 * the first and UnExecute the second. For each block, the global position is split into a chunk
 * position and a local position for SetBlockIsoValue, and the voxel map is updated once after all
 * writes.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class UnRedoBlock
    {
        public Vector3i     curBlockPos;
        public float        blockIsoValue;
    }
    public class ParticleInfo_UnRedo
    {
        private List<UnRedoBlock> lstBlock = new List<UnRedoBlock>();
        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public List<UnRedoBlock> GetUnRedoBlock()
        {
            return lstBlock;
        }
        public void AddUnRedoBlock(List<UnRedoBlock> lstBlocks)
        {
            // Replaces the current list rather than appending to it. Each entry is copied into a
            // new UnRedoBlock, so later changes to the caller's objects do not reach the snapshot.
            lstBlock = new List<UnRedoBlock>();
            for (int i = 0; i < lstBlocks.Count; i++)
            {
                UnRedoBlock block = new UnRedoBlock();
                block.blockIsoValue = lstBlocks[i].blockIsoValue;
                block.curBlockPos = lstBlocks[i].curBlockPos;
                lstBlock.Add(block);
            }
        }
    }

    public class UndoRedoParticle : ICommand
    {
        private ParticleInfo_UnRedo curUnRedoData;
        private ParticleInfo_UnRedo preUnRedoData;
        public UndoRedoParticle(ParticleInfo_UnRedo cur,ParticleInfo_UnRedo pre)
        {
            curUnRedoData = cur;
            preUnRedoData = pre;
        }

        public override void Execute()
        {
            List<UnRedoBlock> lstBlock = curUnRedoData.GetUnRedoBlock();
            for (int i = 0; i < lstBlock.Count;i++)
            {
                // The chunk that holds the block and the block's position inside that chunk are
                // both derived from the one global position.
                Vector3i curChunkPos        = VoxelMap.BlockPosToChunkPos(lstBlock[i].curBlockPos);
                Vector3i curBlockPosLocal   = VoxelMap.BlockPosToLocalBlockPos(lstBlock[i].curBlockPos);
                TerrainMap.GetInstance<VoxelTerrain>().SetBlockIsoValue(curChunkPos, curBlockPosLocal, lstBlock[i].blockIsoValue);
            }
            // A single map update after the loop covers every block written. An empty snapshot
            // still triggers the update.
            TerrainMap.GetInstance<VoxelTerrain>().UpdateVoxelMap(false,false);
        }

        public override void UnExecute()
        {
            List<UnRedoBlock> lstBlock = preUnRedoData.GetUnRedoBlock();
            for (int i = 0; i < lstBlock.Count; i++)
            {
                Vector3i preChunkPos        = VoxelMap.BlockPosToChunkPos(lstBlock[i].curBlockPos);
                Vector3i preBlockPosLocal   = VoxelMap.BlockPosToLocalBlockPos(lstBlock[i].curBlockPos);
                // Writes the pre-edit iso values back at the same positions.
                TerrainMap.GetInstance<VoxelTerrain>().SetBlockIsoValue(preChunkPos, preBlockPosLocal, lstBlock[i].blockIsoValue);
            }
            TerrainMap.GetInstance<VoxelTerrain>().UpdateVoxelMap(false,false);
        }
    }
}
