/*
 * Keeps one shared, lazily created store of locked areas: a list of bounds, a map from bounds to a
 * Transform, and a map from voxel positions to block data. Callers register bounds, test whether a
 * world point lies inside any of them or whether a new area overlaps one, and add or remove block
 * entries by position. The three collections are updated independently, so removing a bound leaves
 * its transform and block entries in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class AreaLockBoundsData
    {
        /// <summary>
        /// May hold equal bounds more than once; removal takes out only the first match.
        /// </summary>
        List<Bounds> lockAreaBoundsList = new List<Bounds>();
        Dictionary<Vector3i, BlockData> lockAreaBlockData = new Dictionary<Vector3i, BlockData>();
        Dictionary<Bounds, Transform> lockAreaTransformDic = new Dictionary<Bounds, Transform>();

        private static AreaLockBoundsData _instance;

        /// <summary>
        /// Created on first read and the same instance is returned after that.
        /// </summary>
        public static AreaLockBoundsData GetInatance {
            get
            {
                if (_instance == null) {
                    _instance = new AreaLockBoundsData();
                }
                return _instance;
            }
        }

        public void AddLockAreaBound(Bounds bound) {
            lockAreaBoundsList.Add(bound);
        }

        public void RemoveLockAreaBound(Bounds bound) {
            if (lockAreaBoundsList.Contains(bound)) {
                lockAreaBoundsList.Remove(bound);
            }
        }

        public List<Bounds> GetLockAreaBounds() {
            // Returns the live list, so changes made by the caller change the store.
            return lockAreaBoundsList;
        }

        /// <summary>
        /// 方块是否进入加锁区域
        /// </summary>
        public bool IsEnterBounds(Vector3 blockWroldPos)
        {
            // Linear scan that stops at the first containing bound; an empty list gives false.
            for (int i = 0; i < lockAreaBoundsList.Count; i++)
            {
                if (lockAreaBoundsList[i].Contains(blockWroldPos))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断要加锁区域是否和已有加锁区域冲突
        /// </summary>
        public bool HasConflictBounds(Bounds bound) {
            for (int i = 0; i < lockAreaBoundsList.Count; i++) {
                // With no registered bounds this returns false, so any area is accepted.
                if (bound.Intersects(lockAreaBoundsList[i])) {
                    return true;
                }
            }

            return false;
        }

        public void AddLockAreaTransform(Bounds bound, Transform transform) {
            // Bounds keys match by value, so an equal bound replaces the earlier transform.
            if (lockAreaTransformDic.ContainsKey(bound)) {
                lockAreaTransformDic[bound] = transform;
            }
            else {
                lockAreaTransformDic.Add(bound, transform);
            }
        }

        public Transform GetLockAreaTransform(Bounds bound) {
            if (lockAreaTransformDic.ContainsKey(bound)) {
                return lockAreaTransformDic[bound];
            }

            return null;
        }

        public Bounds GetLockAreaBound(Transform transform)
        {
            // Searches values by reference; if the transform is absent the result is a zero-size
            // bound at the origin.
            foreach (var kv in lockAreaTransformDic)
            {
                if (kv.Value == transform)
                {
                    return kv.Key;
                }
            }

            return new Bounds(Vector3.zero, Vector3.zero);
        }

        public void AddLockAreaBlockData(Dictionary<Vector3i,BlockData> data) {
            foreach (var kv in data) {
                // The first data stored for a position is kept; later entries for it are ignored.
                if (!lockAreaBlockData.ContainsKey(kv.Key))
                {
                    lockAreaBlockData.Add(kv.Key, kv.Value);
                }
            }
        }

        public void RemoveLockAreaBlockData(Dictionary<Vector3i, BlockData> data) {
            // Only the positions matter here; the block data in the argument is not compared.
            foreach (var v3iPos in data.Keys) {
                if (lockAreaBlockData.ContainsKey(v3iPos)) {
                    lockAreaBlockData.Remove(v3iPos);
                }
            }
        }

        public Dictionary<Vector3i, BlockData> GetLockAreaBlockData() {
            return lockAreaBlockData;
        }

        public bool HasSameBlock(Dictionary<Vector3i, BlockData> data) {
            foreach (var kv in data) {
                // True as soon as one position is already stored; empty input gives false.
                if (lockAreaBlockData.ContainsKey(kv.Key)) {
                    return true;
                }
            }

            return false;
        }
    }
}
