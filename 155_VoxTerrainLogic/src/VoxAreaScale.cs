/*
 * Resizes an area by resampling its stored base blocks into the new bounds passed to ForceUpdate.
 * ForceUpdate calls RestoreEffectedBlock, compares each axis size of the original area (_areaMax
 * minus _areaMin) with the new one, and picks a pass: an unchanged copy, a single-axis pass, or a
 * pass that resamples all three axes. Each pass walks every cell of the new area, inclusive of
 * both corners, maps it back into the original area and copies the base block found at the floored
 * position. The class only reads _dictBaseBlockData, _areaMin and _areaMax. RebuildChunks follows
 * the writes, and the current bounds are stored last.
 */
using UnityEngine;
using VoxelTerrainCore;
using System.Collections.Generic;

namespace VoxTerrainLogic
{
    /// <summary>
    /// 缩放
    /// </summary>
    public class VoxAreaScale : VoxAreaHandle
    {
        public VoxAreaScale(Vector3i areaMin, Vector3i areaMax) : base(areaMin, areaMax)
        {
            CutArea();
        }

        public VoxAreaScale(Vector3i areaMin, Vector3i areaMax,
            Dictionary<Vector3i, BlockData> dictBaseBlockData,
            Dictionary<Vector3i, BlockData> dictPreEffectedData) : base(areaMin, areaMax, dictBaseBlockData, dictPreEffectedData)
        {
            CutArea();
        }

        public override void ForceUpdate(Vector3 value, Vector3i areaMin, Vector3i areaMax)
        {
            RestoreEffectedBlock();

            int baseXSize = _areaMax.x - _areaMin.x;
            int baseYSize = _areaMax.y - _areaMin.y;
            int baseZSize = _areaMax.z - _areaMin.z;

            int newXSize = areaMax.x - areaMin.x;
            int newYSize = areaMax.y - areaMin.y;
            int newZSize = areaMax.z - areaMin.z;

            // An axis counts as scaled whenever its extent differs, in either direction; a move
            // that keeps the size does not count.
            bool byX = (baseXSize == newXSize) ? false : true;
            bool byY = (baseYSize == newYSize) ? false : true;
            bool byZ = (baseZSize == newZSize) ? false : true;

            // With no axis changed, the base data is written back at its own keys. With two or
            // more changed, ScaleXYZ resamples every axis, even one whose size is the same; there
            // Resample reduces to p minus areaMin plus _areaMin.
            if (!byX && !byY && !byZ)
            {
                //不缩放
                RestoreBaseBlockData();
            }
            else if ((byX && byY) || (byX && byZ) || (byY && byZ))
            {
                //XYZ同时有改变的
                ScaleXYZ(areaMin, areaMax, baseXSize, newXSize, baseYSize, newYSize, baseZSize, newZSize);
            }
            else if (byX)
            {
                // Exactly one axis changed, so only that axis is resampled. The other two are
                // looked up at the new area's own coordinates, without any shift from areaMin to
                // _areaMin.
                ScaleX(areaMin, areaMax, baseXSize, newXSize);
            }
            else if (byY)
            {
                ScaleY(areaMin, areaMax, baseYSize, newYSize);
            }
            else if (byZ)
            {
                ScaleZ(areaMin, areaMax, baseZSize, newZSize);
            }

            // Runs after all SetBlockData calls of the pass. The new bounds are stored only
            // afterwards, so during the pass _curAreaMin and _curAreaMax still hold the previous
            // values.
            RebuildChunks();
            _curAreaMin = areaMin;
            _curAreaMax = areaMax;
        }

        /// <summary>
        /// Maps coordinate p of the new area (from newMin, size newSize) back onto the original
        /// axis (from baseMin, size baseSize). A new size of 0 maps every p to baseMin.
        /// </summary>
        static float Resample(int p, int newMin, int newSize, int baseSize, int baseMin)
        {
            // The guard matters because with a size of 0 the caller's inclusive loop visits only p
            // equal to newMin, which would otherwise compute 0 divided by 0 and give NaN.
            return (newSize == 0 ? 0f : (p - newMin) * 1.0f / newSize) * baseSize + baseMin;
        }

        void ScaleXYZ(Vector3i areaMin, Vector3i areaMax,
            int baseXSize, int newXSize,
            int baseYSize, int newYSize,
            int baseZSize, int newZSize)
        {
            Vector3 curPos = Vector3.zero;
            Vector3i targetPos = Vector3i.zero;
            Vector3i curPosI = Vector3i.zero;
            // Inverse mapping: every target cell pulls from a source cell, so enlarging repeats
            // source cells, shrinking skips some, and no target cell is left unvisited. For
            // example, with base X from 0 to 10 and new X from 0 to 20, x 5 gives 5 / 20 * 10 =
            // 2.5, floored to 2, and x 20 gives 10, so both end corners meet.
            for (int x = areaMin.x; x <= areaMax.x; x++)
            {
                for (int y = areaMin.y; y <= areaMax.y; y++)
                {
                    for (int z = areaMin.z; z <= areaMax.z; z++)
                    {
                        curPos.x = Resample(x, areaMin.x, newXSize, baseXSize, _areaMin.x);
                        curPos.y = Resample(y, areaMin.y, newYSize, baseYSize, _areaMin.y);
                        curPos.z = Resample(z, areaMin.z, newZSize, baseZSize, _areaMin.z);
                        targetPos.x = Mathf.FloorToInt(curPos.x);
                        targetPos.y = Mathf.FloorToInt(curPos.y);
                        targetPos.z = Mathf.FloorToInt(curPos.z);

                        curPosI.x = x;
                        curPosI.y = y;
                        curPosI.z = z;

                        // Cells whose floored source has no base entry get no write in this pass.
                        if (_dictBaseBlockData.ContainsKey(targetPos))
                        {
                            SetBlockData(curPosI, _dictBaseBlockData[targetPos], _dictBaseBlockData[targetPos].isoValue);
                        }
                    }
                }
            }
        }

        void ScaleX(Vector3i areaMin, Vector3i areaMax, int baseXSize, int newXSize)
        {
            Vector3 curPos = Vector3.zero;
            Vector3i targetPos = Vector3i.zero;
            Vector3i curPosI = Vector3i.zero;
            for (int x = areaMin.x; x <= areaMax.x; x++)
            {
                // Resampled once per x, outside the inner loops. Y and Z pass through as whole
                // numbers, so flooring leaves them unchanged.
                curPos.x = Resample(x, areaMin.x, newXSize, baseXSize, _areaMin.x);
                for (int y = areaMin.y; y <= areaMax.y; y++)
                {
                    for (int z = areaMin.z; z <= areaMax.z; z++)
                    {
                        curPos.y = y;
                        curPos.z = z;
                        targetPos.x = Mathf.FloorToInt(curPos.x);
                        targetPos.y = Mathf.FloorToInt(curPos.y);
                        targetPos.z = Mathf.FloorToInt(curPos.z);

                        curPosI.x = x;
                        curPosI.y = y;
                        curPosI.z = z;

                        if (_dictBaseBlockData.ContainsKey(targetPos))
                        {
                            SetBlockData(curPosI, _dictBaseBlockData[targetPos], _dictBaseBlockData[targetPos].isoValue);
                        }
                    }
                }
            }
        }

        void ScaleY(Vector3i areaMin, Vector3i areaMax, int baseYSize, int newYSize)
        {
            Vector3 curPos = Vector3.zero;
            Vector3i targetPos = Vector3i.zero;
            Vector3i curPosI = Vector3i.zero;
            // Y is the outer loop so that its resampled value is computed once per layer.
            for (int y = areaMin.y; y <= areaMax.y; y++)
            {
                // Only Y is resampled; X and Z are read unchanged.
                curPos.y = Resample(y, areaMin.y, newYSize, baseYSize, _areaMin.y);
                for (int x = areaMin.x; x <= areaMax.x; x++)
                {
                    for (int z = areaMin.z; z <= areaMax.z; z++)
                    {
                        curPos.x = x;
                        curPos.z = z;
                        targetPos.x = Mathf.FloorToInt(curPos.x);
                        targetPos.y = Mathf.FloorToInt(curPos.y);
                        targetPos.z = Mathf.FloorToInt(curPos.z);

                        curPosI.x = x;
                        curPosI.y = y;
                        curPosI.z = z;

                        if (_dictBaseBlockData.ContainsKey(targetPos))
                        {
                            SetBlockData(curPosI, _dictBaseBlockData[targetPos], _dictBaseBlockData[targetPos].isoValue);
                        }
                    }
                }
            }
        }

        void ScaleZ(Vector3i areaMin, Vector3i areaMax, int baseZSize, int newZSize)
        {
            Vector3 curPos = Vector3.zero;
            Vector3i targetPos = Vector3i.zero;
            Vector3i curPosI = Vector3i.zero;
            for (int z = areaMin.z; z <= areaMax.z; z++)
            {
                // Same shape as ScaleX, with Z resampled and X and Y read at their own
                // coordinates.
                curPos.z = Resample(z, areaMin.z, newZSize, baseZSize, _areaMin.z);
                for (int y = areaMin.y; y <= areaMax.y; y++)
                {
                    for (int x = areaMin.x; x <= areaMax.x; x++)
                    {
                        curPos.x = x;
                        curPos.y = y;
                        targetPos.x = Mathf.FloorToInt(curPos.x);
                        targetPos.y = Mathf.FloorToInt(curPos.y);
                        targetPos.z = Mathf.FloorToInt(curPos.z);

                        curPosI.x = x;
                        curPosI.y = y;
                        curPosI.z = z;

                        if (_dictBaseBlockData.ContainsKey(targetPos))
                        {
                            SetBlockData(curPosI, _dictBaseBlockData[targetPos], _dictBaseBlockData[targetPos].isoValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every base block back at its original key wherever areaMin now sits, so an area
        /// that moved without resizing is written at its original position.
        /// </summary>
        void RestoreBaseBlockData()
        {
            foreach (KeyValuePair<Vector3i, BlockData> kv in _dictBaseBlockData)
            {
                SetBlockData(kv.Key, kv.Value, kv.Value.isoValue);
            }
        }

    }
}
