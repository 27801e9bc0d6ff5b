/*
 * Digs a box-shaped region out of the voxel terrain and smooths its borders, and also forwards
 * undo, redo and directional-light calls. DigBuilFunForRect drives the dig. It opens a recorder
 * action and turns the world Bounds into block indices. It then clears the columns below the box,
 * rewrites every readable cell inside it through CutAreaByBlockData and BuildChuck, and lets
 * DealEdgeBlockData write fractional isoValues on the layers just outside each face. Every cell
 * write goes through _SetBlockData, which splits a world block position into chunk and local
 * coordinates. BuildChuck runs one UpdateVoxelMap per batch and brackets the batch with
 * WorldRecorder before and after snapshots. The class keeps no fields: all state lives in the
 * VoxelTerrain, WorldRecorder, UndoRedo and TerrainMap singletons it calls.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    /// <summary>
    /// Has no fields of its own, so each result depends only on the arguments and on what the
    /// singletons it calls hold at that moment.
    /// </summary>
    public class VoxAreaHandleHelper
    {
        /// 去除纹理信息，把区域内体素数据strength设置为1
        public static Dictionary<Vector3i, BlockData> CutAreaByBlockData(Dictionary<Vector3i, BlockData> m_Block)
        {
            Dictionary<Vector3i, BlockData> dictNewBlock = new Dictionary<Vector3i, BlockData>();
            dictNewBlock.Clear();
            // An empty input gives an empty result, and keys come from a dictionary, so Add never
            // meets a duplicate here.
            foreach (var blockData in m_Block)
            {
                BlockData newData = blockData.Value;

                // Every blend weight is set to 0 and isoValue to 1 whatever the input held, so all
                // output entries end with the same isoValue.
                int len = newData.blendColorList.Length;
                for (int i = 0; i < len; i++)
                {
                    newData.blendColorList[i] = 0;
                }

                newData.isoValue = 1;
                dictNewBlock.Add(blockData.Key, newData);
            }
            return dictNewBlock;
        }

        /**
         * 构建所有体素块
         */
        public static Dictionary<Vector3i, BlockData> BuildChuck(Dictionary<Vector3i, BlockData> m_Block, Vector3i transformPos, bool bKeepOld)
        {
            //保存clone
            Dictionary<Vector3i, BlockData> m_NewBlock = new Dictionary<Vector3i, BlockData>();
            // Shifts each key by transformPos into world block coordinates, writes the cell with
            // its own isoValue and files it under the shifted key. A call with exactly three
            // arguments resolves to this overload, because C# prefers the candidate that needs no
            // default arguments.
            foreach (var blockData in m_Block)
            {
                Vector3i wPos = blockData.Key + transformPos;
                // With bKeepOld true, _SetBlockData leaves a cell whose current isoValue is zero
                // or less unwritten, yet the entry is still added to the returned dictionary.
                _SetBlockData(wPos, blockData.Value, blockData.Value.isoValue, bKeepOld);
                m_NewBlock.Add(wPos, blockData.Value);
            }

            // _SetBlockData never calls UpdateVoxelMap itself, so it runs once here after the
            // whole batch.
            VoxelTerrain.GetInstance<VoxelTerrain>().UpdateVoxelMap(false, false);
            return m_NewBlock;
        }

        /// <summary>
        /// Same write loop as the overload above, with optional undo snapshots, and it fills
        /// m_NewBlock only when the caller passes one. Every call in this class uses this overload
        /// with isNeedUndoRedo true and no dictionary.
        /// </summary>
        public static void BuildChuck(Dictionary<Vector3i, BlockData> m_Block, Vector3i transformPos, bool bKeepOld, Dictionary<Vector3i, BlockData> m_NewBlock = null, bool isNeedUndoRedo = false)
        {
            foreach (var blockData in m_Block)
            {
                Vector3i wPos = blockData.Key + transformPos;
                // The snapshot is taken before this block is written. It runs once per block, so a
                // chunk holding several blocks of the batch reaches AddDigDataBefore once for each
                // of them.
                if (isNeedUndoRedo)
                {
                    Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(wPos);
                    WorldRecorder.Instance.AddDigDataBefore(chunkPos);
                }

                _SetBlockData(wPos, blockData.Value, blockData.Value.isoValue, bKeepOld);

                // The is test is false for null, so passing no dictionary just skips collection. A
                // dictionary that already holds a target position makes Add throw.
                if (m_NewBlock is Dictionary<Vector3i, BlockData>)
                {
                    m_NewBlock.Add(wPos, blockData.Value);
                }
            }

            // Sits between the two snapshot loops, so AddDigDataAfter runs only after every write
            // of the batch and the map update.
            BuiltChuck();

            if (isNeedUndoRedo)
            {
                // Recomputes the same world positions from m_Block and transformPos, so each chunk
                // given a before snapshot also gets an after snapshot.
                foreach (var blockData in m_Block)
                {
                    Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(blockData.Key + transformPos);
                    WorldRecorder.Instance.AddDigDataAfter(chunkPos);
                }
            }
        }

        /// <summary>
        /// Shared by the write overload and the undo/redo shortcuts, so each of them ends with the
        /// same UpdateVoxelMap(false, false) call.
        /// </summary>
        private static void BuiltChuck()
        {
            VoxelTerrain.GetInstance<VoxelTerrain>().UpdateVoxelMap(false, false);
        }

        /// 修改体素isovalue,存储修改前数据
        public static void _SetBlockData(Vector3i current, BlockData data, float isoValue, ref Dictionary<Vector3i, BlockData> _dictEffectedBlockData, bool keepOld = false)
        {
            // Splits the world block position into the chunk that holds it and the position inside
            // that chunk, the pair every VoxelTerrain read and write takes.
            Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(current);
            Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(current);

            // With keepOld set, a cell whose current isoValue is zero or less is neither recorded
            // nor written, so only cells that are now positive get overwritten.
            if (keepOld)
            {
                float curIsoValue = VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockIsoValue(curChunkPos, curBlockPos);
                if (curIsoValue <= 0.0f)
                {
                    return;
                }
            }

            // Reads the cell before it is overwritten. The indexer stores it instead of Add, so a
            // position written twice does not throw, but it ends up holding the state from just
            // before the later write rather than the first.
            BlockData oldData = new BlockData();
            VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref oldData, true);
            _dictEffectedBlockData[current] = oldData;

            // The isoValue argument replaces whatever isoValue data carries. The map is not
            // updated here.
            data.isoValue = isoValue;
            VoxelTerrain.GetInstance<VoxelTerrain>().SetBlockData(curChunkPos, curBlockPos, data);
        }

        /// <summary>
        /// Same as the overload above but does not capture the previous cell data. This is the
        /// overload BuildChuck uses.
        /// </summary>
        public static void _SetBlockData(Vector3i current, BlockData data, float isoValue, bool keepOld = false)
        {
            Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(current);
            Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(current);

            if (keepOld)
            {
                float curIsoValue = VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockIsoValue(curChunkPos, curBlockPos);
                if (curIsoValue <= 0.0f)
                {
                    return;
                }
            }

            // No map update here either: callers batch their writes and call UpdateVoxelMap once,
            // as both BuildChuck overloads do.
            data.isoValue = isoValue;
            VoxelTerrain.GetInstance<VoxelTerrain>().SetBlockData(curChunkPos, curBlockPos, data);
        }

        ///isovalue使用0.2， 2 ，5等无效值。。。。只接收范围是 -1 到 1
        private static bool isIosValueok(float iosvalue)
        {
            // The range is inclusive, so exactly -1 and 1 pass, and a NaN fails both comparisons
            // and returns false. DealEdgeBlockData uses it only to decide whether the inward
            // neighbour takes the computed value.
            if (iosvalue >= -1 && iosvalue <= 1f)
            {
                return true;
            }
            return false;
        }

        /// 将左右边缘体素土都减平。
        public static void FillBlockData(Vector3i _areaMin, Vector3i _areaMax)
        {
            // Holds the cells to set to -1, found column by column below the area. Each (x, y, z)
            // is visited once, so Add never meets a duplicate.
            Dictionary<Vector3i, BlockData> m_BuildData = new Dictionary<Vector3i, BlockData>();
            for (int x = _areaMin.x; x <= _areaMax.x; x ++)
            {
                for (int z = _areaMin.z; z <= _areaMax.z; z++)
                {
                    // i counts layers below _areaMin.y, starting one below it, and the walk may go
                    // down to MinBY inclusive. Example: _areaMin.y 10 and MinBY 0 allow y = 9 down
                    // to 0, at most 10 cells per column.
                    int i = 1;
                    while (_areaMin.y - i >= VoxelTerrain.GetInstance<VoxelTerrain>().MinBY)
                    {
                        int y = _areaMin.y - i;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData bData = new BlockData();
                        // When GetBlockData returns false the cell is skipped, but the walk still
                        // goes on downward, down to the terrain's bottom.
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref bData, false))
                        {
                            // Positive cells become -1 and are queued. The first readable cell
                            // already at zero or less ends the column, so only the unbroken run of
                            // positive cells right under the area is changed.
                            if (bData.isoValue > 0.0f)
                            {
                                bData.isoValue = -1;
                                m_BuildData.Add(curBase, bData);
                            }else
                            {
                                break;
                            }
                        }
                        i++;
                    }
                }
            }
            // Written with undo snapshots. When _areaMin.y is at or below MinBY the batch is
            // empty, but the map update still runs.
            BuildChuck(m_BuildData, Vector3i.zero, false, null, true);
        }

        /// <summary>
        /// For each face of the dug box, reads the layer just outside the area and measures how far
        /// the Bounds face rt sits into that block. It turns that distance into isoValues on the
        /// outside cell and, when needed, on its inward neighbour. All changes collect in
        /// m_BuildData and are written as one undo-recorded batch at the end.
        /// </summary>
        private static void DealEdgeBlockData(Vector3i _areaMin, Vector3i _areaMax, Bounds rt, Dictionary<Vector3i, BlockData> _dictBaseBlockData)
        {
            Dictionary<Vector3i, BlockData> m_BuildData = new Dictionary<Vector3i, BlockData>();

            // Shared by all six passes. Each branch assigns it before reading it, so no value
            // carries over from one cell to the next.
            float iosvalue = 0;
            // A pair of faces is processed only when the area's span on that axis, counted in
            // block indices, exceeds VoxelMap.BlockSize. A thinner area leaves both faces on that
            // axis unchanged.
            if (Mathf.Abs(_areaMax.y - _areaMin.y) > VoxelMap.BlockSize)
            {
                //挖之前，处理下边界体素夹缝
                for (int x = _areaMin.x; x <= _areaMax.x; x++)
                {
                    for (int z = _areaMin.z; z <= _areaMax.z; z++)
                    {
                        // Bottom face: the layer one below the area, measured against rt.min.y.
                        // FillBlockData, run earlier by DigBuilFunForRect, has already queued -1
                        // for the positive cells of this layer.
                        int y = _areaMin.y - 1;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData curBaseData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref curBaseData, false))
                        {
                            // Recorded before the positive check, so skipped cells are recorded
                            // too. Only the bottom, min-z and max-x passes record. Their layers
                            // lie outside the area and outside one another, so these Adds never
                            // collide with each other or with the caller's keys.
                            _dictBaseBlockData.Add(curBase, curBaseData);
                            if (curBaseData.isoValue > 0.0f)
                                continue;
                            // Distance along y from the cell's world position to the Bounds face.
                            // The loop below takes it modulo BlockSize by repeated subtraction,
                            // leaving only the offset within one block, in [0, BlockSize).
                            float length = Mathf.Abs((VoxelMap.BlockPosToWorldPos(curBase).y - rt.min.y));
                            while (length >= VoxelMap.BlockSize)
                            {
                                length -= VoxelMap.BlockSize;
                            }

                            // With BlockSize 2: a remainder of 1.5 lands here, giving the inward
                            // neighbour (2 - 1.5) / 1.5 ≈ 0.33 while the outside cell becomes -1.
                            // A remainder of 0.5 takes the next branch, giving the outside cell
                            // 0.5 / (0.5 - 2) ≈ -0.33. Exactly 1 takes the last branch and sets
                            // -1.
                            if (length > VoxelMap.BlockSize / 2)
                            {
                                iosvalue = (VoxelMap.BlockSize - length) / length;
                                // The inward neighbour (y + 1) is in the area's bottom layer.
                                // DigBuilFunForRect has already rewritten that layer through
                                // CutAreaByBlockData and BuildChuck before calling this method.
                                Vector3i posOffset = new Vector3i(x, y + 1, z);
                                Vector3i curOffsetChunkPos = VoxelMap.BlockPosToChunkPos(posOffset);
                                Vector3i curOffsetBlockPos = VoxelMap.BlockPosToLocalBlockPos(posOffset);
                                BlockData curOffsetBaseData = new BlockData();
                                // If the neighbour can't be read, neither it nor the outside cell
                                // is queued, even though the outside cell is already in
                                // _dictBaseBlockData.
                                if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curOffsetChunkPos, curOffsetBlockPos, ref curOffsetBaseData, false))
                                {
                                    // An out-of-range value leaves the neighbour's isoValue as it
                                    // was read, but the neighbour is still queued below.
                                    if (isIosValueok(iosvalue))
                                    {
                                        curOffsetBaseData.isoValue = iosvalue;
                                    }
                                    // In the y passes the first value queued for a neighbour is
                                    // kept. The z and x passes may replace it.
                                    if (!m_BuildData.ContainsKey(posOffset))
                                    {
                                        m_BuildData.Add(posOffset, curOffsetBaseData);
                                    }
                                    curBaseData.isoValue = -1;
                                    m_BuildData.Add(curBase, curBaseData);
                                }

                            }
                            else if (length < VoxelMap.BlockSize / 2)
                            {
                                // A remainder under half a block puts the value on the outside
                                // cell alone, and it lies in (-1, 0]. A remainder of 0 gives 0.
                                iosvalue = length / (length - VoxelMap.BlockSize);
                                curBaseData.isoValue = iosvalue;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                            else
                            {
                                // Exactly half a block: the outside cell becomes -1 and no
                                // neighbour is touched.
                                curBaseData.isoValue = -1;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                        }
                    }
                }


                //夹缝中新增体素的， 需要校正体素。 未添加的则全部补成固体
                for (int x = _areaMin.x; x <= _areaMax.x; x++)
                {
                    for (int z = _areaMin.z; z <= _areaMax.z; z++)
                    {
                        // Top face: the layer one above the area, measured against rt.max.y, with
                        // the inward neighbour at y - 1. Unlike the bottom pass, nothing is
                        // recorded in _dictBaseBlockData.
                        int y = _areaMax.y + 1;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData curBaseData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref curBaseData, false))
                        {
                            if (curBaseData.isoValue > 0.0f)
                                continue;
                            float length = Mathf.Abs((VoxelMap.BlockPosToWorldPos(curBase).y - rt.max.y));
                            while (length >= VoxelMap.BlockSize)
                            {
                                length -= VoxelMap.BlockSize;
                            }

                            if (length > VoxelMap.BlockSize / 2)
                            {
                                iosvalue = (VoxelMap.BlockSize - length) / length;
                                Debug.Log("****上****iosvalue_Up = " + iosvalue);
                                Vector3i posOffset = new Vector3i(x, y - 1, z);
                                Vector3i curOffsetChunkPos = VoxelMap.BlockPosToChunkPos(posOffset);
                                Vector3i curOffsetBlockPos = VoxelMap.BlockPosToLocalBlockPos(posOffset);
                                BlockData curOffsetBaseData = new BlockData();
                                if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curOffsetChunkPos, curOffsetBlockPos, ref curOffsetBaseData, false))
                                {
                                    if (isIosValueok(iosvalue))
                                    {
                                        curOffsetBaseData.isoValue = iosvalue;
                                    }
                                    if (!m_BuildData.ContainsKey(posOffset))
                                    {
                                        m_BuildData.Add(posOffset, curOffsetBaseData);
                                    }
                                    curBaseData.isoValue = -1;
                                    m_BuildData.Add(curBase, curBaseData);
                                }

                            }
                            else if (length < VoxelMap.BlockSize / 2)
                            {
                                iosvalue = length / (length - VoxelMap.BlockSize);

                                curBaseData.isoValue = iosvalue;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                            else
                            {
                                curBaseData.isoValue = -1;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                        }
                    }
                }
            }
            if (Mathf.Abs(_areaMax.z - _areaMin.z) > VoxelMap.BlockSize)
            {
                //挖之前，处理下边界体素夹缝
                for (int x = _areaMin.x; x <= _areaMax.x; x++)
                {
                    for (int y = _areaMin.y; y <= _areaMax.y; y++)
                    {
                        // Min-z face: the layer z = _areaMin.z - 1 across the area's x and y
                        // range, measured against rt.min.z, with the inward neighbour at z + 1.
                        int z = _areaMin.z - 1;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData curBaseData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref curBaseData, false))
                        {
                            _dictBaseBlockData.Add(curBase, curBaseData);
                            if (curBaseData.isoValue > 0.0f)
                                continue;
                            float length = Mathf.Abs((VoxelMap.BlockPosToWorldPos(curBase).z - rt.min.z));
                            while (length >= VoxelMap.BlockSize)
                            {
                                length -= VoxelMap.BlockSize;
                            }

                            if (length > VoxelMap.BlockSize / 2)
                            {
                                iosvalue = (VoxelMap.BlockSize - length) / length;

                                Vector3i posOffset = new Vector3i(x, y, z + 1);
                                Vector3i curOffsetChunkPos = VoxelMap.BlockPosToChunkPos(posOffset);
                                Vector3i curOffsetBlockPos = VoxelMap.BlockPosToLocalBlockPos(posOffset);
                                BlockData curOffsetBaseData = new BlockData();
                                if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curOffsetChunkPos, curOffsetBlockPos, ref curOffsetBaseData, false))
                                {
                                    if (isIosValueok(iosvalue))
                                    {
                                        curOffsetBaseData.isoValue = iosvalue;
                                    }
                                    // A neighbour on an edge of the box may already be queued by a
                                    // y pass. It is replaced only when the stored isoValue is
                                    // below the new one, and the replacing copy carries the new
                                    // value only if it passed isIosValueok.
                                    if (!m_BuildData.ContainsKey(posOffset))
                                    {
                                        m_BuildData.Add(posOffset, curOffsetBaseData);
                                    }
                                    else if (m_BuildData[posOffset].isoValue < iosvalue)
                                    {
                                        m_BuildData[posOffset] = curOffsetBaseData;
                                    }

                                    // Face cells lie outside the area and inward neighbours inside
                                    // it, and the six face layers do not overlap, so this Add
                                    // never meets a key that is already queued.
                                    curBaseData.isoValue = -1;
                                    m_BuildData.Add(curBase, curBaseData);
                                }

                            }
                            else if (length < VoxelMap.BlockSize / 2)
                            {
                                iosvalue = length / (length - VoxelMap.BlockSize);
                                curBaseData.isoValue = iosvalue;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                            else
                            {
                                curBaseData.isoValue = -1;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                        }
                    }
                }


                for (int x = _areaMin.x; x <= _areaMax.x; x++)
                {
                    for (int y = _areaMin.y; y <= _areaMax.y; y++)
                    {
                        // Max-z face: z = _areaMax.z + 1 measured against rt.max.z, with the
                        // inward neighbour at z - 1. Nothing is recorded in _dictBaseBlockData.
                        int z = _areaMax.z + 1;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData curBaseData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref curBaseData, false))
                        {
                            if (curBaseData.isoValue > 0.0f)
                                continue;
                            float length = Mathf.Abs((VoxelMap.BlockPosToWorldPos(curBase).z - rt.max.z));
                            while (length >= VoxelMap.BlockSize)
                            {
                                length -= VoxelMap.BlockSize;
                            }

                            if (length > VoxelMap.BlockSize / 2)
                            {
                                iosvalue = (VoxelMap.BlockSize - length) / length;
                                Vector3i posOffset = new Vector3i(x, y, z - 1);
                                Vector3i curOffsetChunkPos = VoxelMap.BlockPosToChunkPos(posOffset);
                                Vector3i curOffsetBlockPos = VoxelMap.BlockPosToLocalBlockPos(posOffset);
                                BlockData curOffsetBaseData = new BlockData();
                                if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curOffsetChunkPos, curOffsetBlockPos, ref curOffsetBaseData, false))
                                {
                                    if (isIosValueok(iosvalue))
                                    {
                                        curOffsetBaseData.isoValue = iosvalue;

                                    }
                                    if (!m_BuildData.ContainsKey(posOffset))
                                    {
                                        m_BuildData.Add(posOffset, curOffsetBaseData);
                                    }
                                    else if (m_BuildData[posOffset].isoValue < iosvalue)
                                    {
                                        m_BuildData[posOffset] = curOffsetBaseData;
                                    }

                                    curBaseData.isoValue = -1;
                                    m_BuildData.Add(curBase, curBaseData);
                                }
                            }
                            else if (length < VoxelMap.BlockSize / 2)
                            {
                                iosvalue = length / (length - VoxelMap.BlockSize);

                                curBaseData.isoValue = iosvalue;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                            else
                            {
                                curBaseData.isoValue = -1;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                        }
                    }
                }
            }
            if (Mathf.Abs(_areaMax.x - _areaMin.x) > VoxelMap.BlockSize)
            {
                //挖之前，处理下边界体素夹缝
                for (int z = _areaMin.z; z <= _areaMax.z; z++)
                {
                    for (int y = _areaMin.y; y <= _areaMax.y; y++)
                    {
                        // The x pair starts with the max face: x = _areaMax.x + 1 measured against
                        // rt.max.x, with the inward neighbour at x - 1. This layer is recorded in
                        // _dictBaseBlockData.
                        int x = _areaMax.x + 1;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData curBaseData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref curBaseData, false))
                        {
                            _dictBaseBlockData.Add(curBase, curBaseData);
                            if (curBaseData.isoValue > 0.0f)
                                continue;

                            float length = Mathf.Abs((VoxelMap.BlockPosToWorldPos(curBase).x - rt.max.x));
                            while (length >= VoxelMap.BlockSize)
                            {
                                length -= VoxelMap.BlockSize;
                            }
                            if (length > VoxelMap.BlockSize / 2)
                            {
                                iosvalue = (VoxelMap.BlockSize - length) / length;

                                Vector3i posOffset = new Vector3i(x - 1, y, z);
                                Vector3i curOffsetChunkPos = VoxelMap.BlockPosToChunkPos(posOffset);
                                Vector3i curOffsetBlockPos = VoxelMap.BlockPosToLocalBlockPos(posOffset);
                                BlockData curOffsetBaseData = new BlockData();
                                if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curOffsetChunkPos, curOffsetBlockPos, ref curOffsetBaseData, false))
                                {
                                    if (isIosValueok(iosvalue))
                                    {
                                        curOffsetBaseData.isoValue = iosvalue;
                                    }
                                    // At the edges this neighbour may already hold a value from a
                                    // y or z pass. The same larger-value rule as in the z passes
                                    // decides which copy stays.
                                    if (!m_BuildData.ContainsKey(posOffset))
                                    {
                                        m_BuildData.Add(posOffset, curOffsetBaseData);
                                    }
                                    else if (m_BuildData[posOffset].isoValue < iosvalue)
                                    {
                                        m_BuildData[posOffset] = curOffsetBaseData;
                                    }
                                    curBaseData.isoValue = -1;
                                    m_BuildData.Add(curBase, curBaseData);
                                }

                            }
                            else if (length < VoxelMap.BlockSize / 2)
                            {
                                iosvalue = length / (length - VoxelMap.BlockSize);

                                curBaseData.isoValue = iosvalue;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                            else
                            {
                                curBaseData.isoValue = -1;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                        }
                    }
                }


                //夹缝中新增体素的， 需要校正体素。 未添加的则全部补成固体
                for (int z = _areaMin.z; z <= _areaMax.z; z++)
                {
                    for (int y = _areaMin.y; y <= _areaMax.y; y++)
                    {
                        // Min-x face: x = _areaMin.x - 1 measured against rt.min.x, with the
                        // inward neighbour at x + 1. Nothing is recorded in _dictBaseBlockData.
                        int x = _areaMin.x - 1;
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData curBaseData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref curBaseData, false))
                        {
                            if (curBaseData.isoValue > 0.0f)
                                continue;
                            float length = Mathf.Abs((VoxelMap.BlockPosToWorldPos(curBase).x - rt.min.x));
                            while (length >= VoxelMap.BlockSize)
                            {
                                length -= VoxelMap.BlockSize;
                            }
                            if (length > VoxelMap.BlockSize / 2)
                            {
                                iosvalue = (VoxelMap.BlockSize - length) / length;
                                Vector3i posOffset = new Vector3i(x + 1, y, z);
                                Vector3i curOffsetChunkPos = VoxelMap.BlockPosToChunkPos(posOffset);
                                Vector3i curOffsetBlockPos = VoxelMap.BlockPosToLocalBlockPos(posOffset);
                                BlockData curOffsetBaseData = new BlockData();
                                if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curOffsetChunkPos, curOffsetBlockPos, ref curOffsetBaseData, false))
                                {
                                    if (isIosValueok(iosvalue))
                                    {
                                        curOffsetBaseData.isoValue = iosvalue;
                                    }
                                    if (!m_BuildData.ContainsKey(posOffset))
                                    {
                                        m_BuildData.Add(posOffset, curOffsetBaseData);
                                    }
                                    else if (m_BuildData[posOffset].isoValue < iosvalue)
                                    {
                                        m_BuildData[posOffset] = curOffsetBaseData;
                                    }
                                    curBaseData.isoValue = -1;
                                    m_BuildData.Add(curBase, curBaseData);
                                }
                            }
                            else if (length < VoxelMap.BlockSize / 2)
                            {
                                iosvalue = length / (length - VoxelMap.BlockSize);

                                curBaseData.isoValue = iosvalue;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                            else
                            {
                                curBaseData.isoValue = -1;
                                m_BuildData.Add(curBase, curBaseData);
                            }
                        }
                    }
                }
            }
            // All edge corrections are written as one batch with undo snapshots. If no axis span
            // exceeds BlockSize the batch is empty and only the map update runs.
            BuildChuck(m_BuildData, Vector3i.zero, false, null, true);
        }

        public static void DigBuilFunForRect(Bounds rt)
        {
            // Opened first so that every snapshot taken by the three undo-recorded BuildChuck
            // batches below falls inside this action. EndDragAction at the end closes it.
            WorldRecorder.Instance.BeginDragAction();

            // Turns the Bounds corners into block indices, which the loops below walk inclusively.
            // Example: indices (0,0,0) to (3,2,4) cover 4 × 3 × 5 = 60 cells.
            Vector3i _areaMin = VoxelMap.ToTerraVolPositionOuter(rt.min);
            Vector3i _areaMax = VoxelMap.ToTerraVolPositionOuter(rt.max);

            // The swap exchanges whole vectors, so x and z follow y. The loops assume min ≤ max on
            // every axis and run zero times on any axis where that fails.
            if (rt.min.y > rt.max.y)
            {
                Vector3i temp = _areaMin;
                _areaMin = _areaMax;
                _areaMax = temp;
            }



            /********************左右边缘挖平***********************/
            FillBlockData(_areaMin, _areaMax);
            /********************左右边缘挖平end***********************/




            Dictionary<Vector3i, BlockData> _dictBaseBlockData = new Dictionary<Vector3i, BlockData>();

            for (int x = _areaMin.x; x <= _areaMax.x; x++)
            {
                for (int y = _areaMin.y; y <= _areaMax.y; y++)
                {
                    for (int z = _areaMin.z; z <= _areaMax.z; z++)
                    {
                        Vector3i curBase = new Vector3i(x, y, z);
                        Vector3i curChunkPos = VoxelMap.BlockPosToChunkPos(curBase);
                        Vector3i curBlockPos = VoxelMap.BlockPosToLocalBlockPos(curBase);
                        BlockData bData = new BlockData();
                        if (VoxelTerrain.GetInstance<VoxelTerrain>().GetBlockData(curChunkPos, curBlockPos, ref bData, false))
                        {
                            // Only readable cells are collected. A cell GetBlockData can't read is
                            // neither cut nor handed on to DealEdgeBlockData.
                            _dictBaseBlockData.Add(curBase, bData);
                        }
                    }
                }
            }
            // Every collected cell gets isoValue 1 with its blend weights zeroed. Keys are already
            // world block positions, so BuildChuck gets a zero offset.
            Dictionary<Vector3i, BlockData> blockData = CutAreaByBlockData(_dictBaseBlockData);
            BuildChuck(blockData, Vector3i.zero, false, null, true);

            // Must follow the BuildChuck above, because the inward neighbours it reads are the box
            // layers just rewritten. blockData is handed in and gains the original data of the
            // bottom, min-z and max-x face cells.
            DealEdgeBlockData(_areaMin, _areaMax, rt, blockData);
            // Closes the action opened at the top, passing the vertical source and delete action
            // enum values.
            WorldRecorder.Instance.EndDragAction(EM_CommandSource.eCS_Vertical, EM_CommandAction.eCA_Delete, "test", false);
        }

        public static void SetDirectionalLight(Light dirLight)
        {
            // The call does nothing when no TerrainMap instance exists.
            if (TerrainMap.GetInstance() != null)
            {
                TerrainMap.GetInstance().UpdateDirLight(dirLight);
            }
        }







        /******************************Shortcuts********************************/
        public static void onVoxMapUndo()
        {
            // After one undo step, BuiltChuck runs the same UpdateVoxelMap(false, false) that ends
            // every write batch in this class.
            UndoRedo.singleton.Undo(1, false);
            BuiltChuck();
        }

        public static void onVoxMapRedo()
        {
            // Mirrors onVoxMapUndo: one redo step, then the same map update.
            UndoRedo.singleton.Redo(1, false);
            BuiltChuck();
        }

        public static void ClearRedoBuf()
        {
            // Forwards to UndoRedo without touching the voxel map.
            UndoRedo.singleton.ClearRedoBuf();
        }
    }
}
