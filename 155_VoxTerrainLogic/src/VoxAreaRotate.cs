/*
 * Rotates the stored base blocks of an area about a vertical axis through the area's XZ centre, by
 * the angle in value.y, and writes them back through SetBlockData. ForceUpdate first calls
 * RestoreEffectedBlock and then takes one of two paths. An angle that is a multiple of 90 degrees
 * maps each block to one rounded cell; any other angle spreads each block over the four cells
 * around its rotated point. RebuildChunks runs only after all writes, and block heights are kept,
 * so only X and Z move.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class VoxAreaRotate : VoxAreaHandle
    {
        /// <summary>
        /// Smallest XZ Manhattan distance from a rotated source point to each target cell seen so
        /// far in the current RotateByDegree pass; it is cleared at the start of that pass, and the
        /// 90-degree path does not use it.
        /// </summary>
        Dictionary<Vector3i, float> _dictMinDistance = new Dictionary<Vector3i, float>();

        public VoxAreaRotate(Vector3i areaMin, Vector3i areaMax) : base(areaMin, areaMax)
        {
            CutArea();
        }

        public VoxAreaRotate(Vector3i areaMin, Vector3i areaMax,
            Dictionary<Vector3i, BlockData> dictBaseBlockData,
            Dictionary<Vector3i, BlockData> dictPreEffectedData) : base(areaMin, areaMax, dictBaseBlockData, dictPreEffectedData)
        {
            CutArea();
        }

        /// <summary>
        /// Records the new area bounds before rotating, because ForceUpdate itself leaves
        /// _curAreaMin and _curAreaMax as they are and reads neither areaMin nor areaMax.
        /// </summary>
        public override void Update(Vector3 value, Vector3i areaMin, Vector3i areaMax)
        {
            _curAreaMin = areaMin;
            _curAreaMax = areaMax;

            ForceUpdate(value, areaMin, areaMax);
        }

        public override void ForceUpdate(Vector3 value, Vector3i areaMin, Vector3i areaMax)
        {
            // Only the Y component of value is used, as the rotation angle in degrees.
            float degree = value.y;

            RestoreEffectedBlock();

            // C# float % keeps the sign of the dividend, so -270 gives -0 and 45 gives 45. The
            // symmetric tolerance accepts both signs, so 0, 90, 180 and -270 take the rounded
            // path, while 45 or 89.9 take the four-cell path.
            if ((degree % 90) <= 0.0001f && (degree % 90) >= -0.0001f)
            {
                RotateBy90Degree(degree);
            }
            else
            {
                RotateByDegree(degree);
            }


            RebuildChunks();
        }

        void RotateByDegree(float curDegree)
        {
            // Integer division truncates toward zero, so for x from 0 to 5 the centre is 2, not
            // 2.5; the rotation pivots on this whole cell rather than the exact middle.
            Vector3i centerPos = new Vector3i((_areaMin.x + _areaMax.x) / 2, 0, (_areaMin.z + _areaMax.z) / 2);

            Vector3i target = Vector3i.zero;
            Vector3 targetFloat = Vector3.zero;

            _dictMinDistance.Clear();
            foreach (KeyValuePair<Vector3i, BlockData> kv in _dictBaseBlockData)
            {

                Vector3i pos = kv.Key;
                //去中心点
                Vector3 posRotateMain = new Vector3(pos.x - centerPos.x, 0, pos.z - centerPos.z);
                //旋转
                Quaternion qRotate = Quaternion.Euler(0, curDegree, 0);
                Vector3 newPos = qRotate * posRotateMain;
                //加中心点
                newPos = new Vector3(newPos.x + centerPos.x, 0, newPos.z + centerPos.z);

                //设置y轴
                newPos.y = pos.y;
                targetFloat = newPos;

                //向下取整，向下取整
                target.x = Mathf.FloorToInt(targetFloat.x);
                target.z = Mathf.FloorToInt(targetFloat.z);
                target.y = pos.y;
                float newISO = kv.Value.isoValue;
                // Each source tries the four cells around its rotated point, and a cell takes the
                // source only if it is nearer than every earlier claimant. For a point at x 2.3, z
                // 4.6 the distances are 0.9 to (2,4), 0.7 to (2,5), 1.3 to (3,4) and 1.1 to (3,5).
                // A later, nearer source leads to another SetBlockData call on the same cell.
                if (CheckCanSetISO(target, targetFloat))
                {
                    SetBlockData(target, kv.Value, newISO);
                }

                //向下取整，向上取整
                target.x = Mathf.FloorToInt(targetFloat.x);
                target.z = Mathf.CeilToInt(targetFloat.z);
                if (CheckCanSetISO(target, targetFloat))
                {
                    SetBlockData(target, kv.Value, newISO);
                }

                //向上取整，向下取整
                target.x = Mathf.CeilToInt(targetFloat.x);
                target.z = Mathf.FloorToInt(targetFloat.z);
                if (CheckCanSetISO(target, targetFloat))
                {
                    SetBlockData(target, kv.Value, newISO);
                }

                //向上取整，向上取整
                target.x = Mathf.CeilToInt(targetFloat.x);
                target.z = Mathf.CeilToInt(targetFloat.z);
                if (CheckCanSetISO(target, targetFloat))
                {
                    SetBlockData(target, kv.Value, newISO);
                }
            }

        }

        /// <summary>
        /// A multiple of 90 degrees maps whole-number offsets from the centre to whole-number
        /// offsets, so rounding only removes float error such as 2.9999998. Each source lands on
        /// exactly one cell, with no distance bookkeeping.
        /// </summary>
        void RotateBy90Degree(float curDegree)
        {
            Vector3i centerPos = new Vector3i((_areaMin.x + _areaMax.x) / 2, 0, (_areaMin.z + _areaMax.z) / 2);

            Vector3i target = Vector3i.zero;
            Vector3 targetFloat = Vector3.zero;

            foreach (KeyValuePair<Vector3i, BlockData> kv in _dictBaseBlockData)
            {

                Vector3i pos = kv.Key;
                //去中心点
                Vector3 posRotateMain = new Vector3(pos.x - centerPos.x, 0, pos.z - centerPos.z);
                //旋转
                Quaternion qRotate = Quaternion.Euler(0, curDegree, 0);
                Vector3 newPos = qRotate * posRotateMain;
                //加中心点
                newPos = new Vector3(newPos.x + centerPos.x, 0, newPos.z + centerPos.z);

                //设置y轴
                newPos.y = pos.y;
                targetFloat = newPos;


                //四舍五入取整
                target.x = Mathf.RoundToInt(targetFloat.x);
                target.z = Mathf.RoundToInt(targetFloat.z);
                target.y = pos.y;
                float newISO = kv.Value.isoValue;
                //设置数据
                SetBlockData(target, kv.Value, newISO);
            }

        }

        bool CheckCanSetISO(Vector3i cur,Vector3 cur3D)
        {
            Vector3 disV3 = cur3D - cur;
            // Manhattan distance in the XZ plane only; Y is left out because every target keeps
            // its source's height.
            float dis = Mathf.Abs(disV3.x) + Mathf.Abs(disV3.z);
            if (!_dictMinDistance.ContainsKey(cur))
            {
                _dictMinDistance.Add(cur, dis);
                return true;
            }
            else
            {
                float curDis = _dictMinDistance[cur];
                // Strictly less, so on equal distances the earlier claimant keeps the cell.
                if (dis < curDis)
                {
                    _dictMinDistance[cur] = dis;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
