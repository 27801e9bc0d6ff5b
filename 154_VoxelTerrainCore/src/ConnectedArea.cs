/*
 * Keeps regions of connected voxel blocks as lists of block positions and grows or merges them
 * from the batch in _currentBlocks. Updating keeps only batch blocks with a positive iso value and
 * finds which stored areas already hold any of them. It then merges those areas, extends the
 * single one, or stores the batch as a new area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 连通域结果
    /// _areas
    /// AddArea(List<Vector3i> blocks)
    /// GetAreas()
    /// Updating()
    /// IsInConnectedArea(Vector3i block, ref ConnectedAreaData area)
    /// 数据：_currentBlocks, maybeConnected
    /// </summary>
    /// <summary>
    /// 连通域
    /// </summary>
    public class ConnectedArea
    {
        private static ConnectedArea _instance;

        /// <summary>
        /// Stored regions; a block is looked up by a linear search through every region.
        /// </summary>
        private List<ConnectedAreaData> _areas = new List<ConnectedAreaData>();

        /// <summary>
        /// Input batch filled by callers; Updating reads it without clearing it.
        /// </summary>
        public List<Vector3i> _currentBlocks = new List<Vector3i>();

        #region  变量信息

        /// <summary>
        /// Areas that held a block of the batch in the latest Updating call.
        /// </summary>
        public List<ConnectedAreaData> maybeConnected = new List<ConnectedAreaData>();

        /// <summary>
        /// 实例化
        /// </summary>
        public static ConnectedArea _Instance
        {
            get
            {
                if(_instance == null )
                {
                    _instance = new ConnectedArea();
                }
                return _instance;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 增加区域
        /// </summary>
        /// <param name="blocks"></param>
        public void AddArea(List<Vector3i> blocks)
        {
            ConnectedAreaData data = new ConnectedAreaData();
            data._blocks = blocks;
            // Duplicate detection depends on ConnectedAreaData's equality, as data is always a new
            // instance.
            if(_areas != null && !_areas.Contains(data))
            {
                _areas.Add(data);
            }
        }

        /// <summary>
        /// 返回区域
        /// </summary>
        /// <returns></returns>
        public List<ConnectedAreaData> GetAreas()
        {
            if(_areas != null)
            {
                return _areas;
            }
            return null;
        }

        /// <summary>
        /// 判断是否联通
        /// </summary>
        public void Updating()
        {
            maybeConnected.Clear();

            // An empty batch leaves _areas unchanged.
            if (_currentBlocks.Count == 0) { return; }
            List<Vector3i> currentBlocks = new List<Vector3i>();
            foreach (var item in _currentBlocks)
            {
                Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(item);

                Vector3i blockpos = VoxelMap.BlockPosToLocalBlockPos(item);

                Vector3 blockVertexPos = Vector3.zero;

                // Only blocks whose iso value is above zero join an area.
                float isoValue = TerrainMap.GetInstance<VoxelTerrain>().GetBlockIsoValueNotCreate(chunkPos, blockpos);

                TerrainMap.GetInstance<VoxelTerrain>().GetBlockVertexPos(chunkPos, blockpos, ref blockVertexPos);

                ConnectedAreaData area = new ConnectedAreaData();

                if (isoValue > 0)
                {
                    currentBlocks.Add(item);

                    // Each block links to the first stored area that contains it.
                    if (IsInConnectedArea(item, ref area) && !maybeConnected.Contains(area))
                    {
                        maybeConnected.Add(area);
                    }
                }
            }
            //如果找到的联通块超过1个,那么需要将将他们合并
            if (maybeConnected.Count > 1)
            {
                // Example: areas A {a,b} and B {c} with batch {b,c,d} give one area {a,b,c,d}, and
                // A and B are removed.
                ConnectedAreaData data = new ConnectedAreaData();
                data._blocks = new List<Vector3i>();
                foreach (var item in maybeConnected)
                {
                    data._blocks.AddRange(item._blocks);
                    // The new blocks themselves are added to the merged area after this loop.
                    _areas.Remove(item);
                }
                AddMissingBlocks(data._blocks, currentBlocks);
                _areas.Add(data);
            }
            //如果只找到了一个联通块,那么只需要扩充一下
            else if (maybeConnected.Count == 1)
            {
                // curData shares the stored area's list, so the missing blocks are added to that
                // area in place.
                ConnectedAreaData curData = new ConnectedAreaData();
                curData._blocks = maybeConnected[0]._blocks;
                AddMissingBlocks(curData._blocks, currentBlocks);
            }
            //如果没有找到合法块,那么创建一个保存起来,避免重复计算
            else if (maybeConnected.Count == 0)
            {
                // Also reached when no batch block had a positive iso value, which stores an empty
                // area.
                ConnectedAreaData data = new ConnectedAreaData();
                data._blocks = new List<Vector3i>();
                data._blocks = currentBlocks;
                _areas.Add(data);
            }
        }

        /// <summary>
        /// Appends each of blocks that target does not already hold, keeping their order.
        /// </summary>
        private static void AddMissingBlocks(List<Vector3i> target, List<Vector3i> blocks)
        {
            // Each Contains is a linear search, so the cost grows with both list sizes.
            foreach (var item in blocks)
            {
                if (!target.Contains(item))
                {
                    target.Add(item);
                }
            }
        }

        /// <summary>
        /// 判断块是否在连通域中
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public bool IsInConnectedArea(Vector3i block, ref ConnectedAreaData area)
        {
            // Returns false and leaves area untouched when no region holds the block.
            foreach (var item in _areas)
            {
                if (item._blocks.Contains(block))
                {
                    area = item;
                    return true;
                }
            }
            return false;
        }

    }
    #endregion
}
