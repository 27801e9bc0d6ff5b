/*
 * Applies an edit to a box of voxel blocks in the terrain while keeping enough data to undo it.
 * VoxAreaHandle snapshots the block data in the box and records each terrain block it overwrites
 * so RestoreEffectedBlock can put it back. It also keeps the newest data written per position, and
 * subclasses implement ForceUpdate. VoxAreaHandleControler holds one handle and builds it by
 * operation type; on a type change it rebuilds the handle from the old one's range, newest data,
 * saved blocks and decorations.
 */
using UnityEngine;
using VoxelTerrainCore;
using System.Collections.Generic;

namespace VoxTerrainLogic
{
    public abstract class VoxAreaHandle
    {
        protected Vector3i _areaMin;
        protected Vector3i _areaMax;
        /// <summary>
        /// The range last accepted by IsNeedUpdate and reported by GetAreaRange; it starts equal to
        /// the constructor range.
        /// </summary>
        protected Vector3i _curAreaMin;
        protected Vector3i _curAreaMax;
        protected Vector3i _areaMinTemp;

        /// <summary>
        /// Terrain data captured just before each write through SetBlockData, keyed by world block
        /// position; RestoreEffectedBlock writes these back and clears them.
        /// </summary>
        protected Dictionary<Vector3i, BlockData> _dictEffectedBlockData = new Dictionary<Vector3i, BlockData>();
        /// <summary>
        /// Block data of the box at creation, either read from the terrain or copied from the
        /// caller.
        /// </summary>
        protected Dictionary<Vector3i, BlockData> _dictBaseBlockData = new Dictionary<Vector3i, BlockData>();
        /// <summary>
        /// Starts as a copy of the base data; SetBlockData stores every requested write here, and
        /// RestoreEffectedBlock empties it.
        /// </summary>
        protected Dictionary<Vector3i, BlockData> _dictNewestBlockData = new Dictionary<Vector3i, BlockData>();
        /// <summary>
        /// Effected data handed over from an earlier handle; CutArea uses it instead of building a
        /// new set.
        /// </summary>
        private Dictionary<Vector3i, BlockData> _dictPreEffectedBlockData = new Dictionary<Vector3i, BlockData>();
        protected  List<DecorationObject> m_lDecoration = new List<DecorationObject>();

        /// <summary>
        /// These setters change only the stored bounds; the current range used by IsNeedUpdate and
        /// GetAreaRange is left as it was.
        /// </summary>
        public Vector3i AreaMin
        {
            set { _areaMin = value; }
        }
        public Vector3i AreaMax
        {
            set { _areaMax = value; }
        }

        public VoxAreaHandle(Vector3i areaMin, Vector3i areaMax)
        {
            _areaMin = areaMin;
            _areaMinTemp = areaMin;
            _areaMax = areaMax;
            _curAreaMin = areaMin;
            _curAreaMax = areaMax;

            CollectBaseBlock();
        }

        public List<DecorationObject> GetDecoration()
        {
            return m_lDecoration;
        }

        public void SetSelectedDecoration(List<DecorationObject> m_list) {
            // Copies the list so later changes to the caller's list do not reach this handle; the
            // DecorationObject instances themselves are shared.
            m_lDecoration = new List<DecorationObject>(m_list);
        }


        /// <summary>
        /// Builds from given data without reading the terrain; both dictionaries are copied, and a
        /// null pre-effected dictionary keeps the empty one, so CutArea then builds from the base
        /// data.
        /// </summary>
        public VoxAreaHandle(Vector3i areaMin, Vector3i areaMax, Dictionary<Vector3i, BlockData> dictBaseBlockData, Dictionary<Vector3i, BlockData> dictPreEffectedData)
        {
            this._areaMin = areaMin;
            this._areaMinTemp = areaMin;
            this._areaMax = areaMax;
            this._curAreaMin = areaMin;
            this._curAreaMax = areaMax;

            _dictBaseBlockData = new Dictionary<Vector3i, BlockData>(dictBaseBlockData);
            _dictNewestBlockData = new Dictionary<Vector3i, BlockData>(dictBaseBlockData);

            if (dictPreEffectedData != null)
            {
                _dictPreEffectedBlockData = new Dictionary<Vector3i, BlockData>(dictPreEffectedData);
            }
        }

        private void CollectBaseBlock()
        {
            // Bounds are inclusive on all three axes: min (0,0,0) and max (1,1,1) visit 8
            // positions, and a min above max on any axis visits none. Positions for which the
            // terrain returns no data are left out.
            for (int x = this._areaMin.x; x <= this._areaMax.x; x++)
            {
                for (int y = this._areaMin.y; y <= this._areaMax.y; y++)
                {
                    for (int z = this._areaMin.z; z <= this._areaMax.z; z++)
                    {
                        Vector3i current = new Vector3i(x, y, z);
                        Vector3i chunk = VoxelMap.BlockPosToChunkPos(current);
                        Vector3i block = VoxelMap.BlockPosToLocalBlockPos(current);
                        BlockData bidTemp = new BlockData();
                        if (TerrainMap.GetInstance<VoxelTerrain>().GetBlockData(chunk, block , ref bidTemp, false))
                        {
                            _dictBaseBlockData.Add(current, bidTemp);
                        }
                    }
                }
            }
            // A separate copy, so later writes to the newest data leave the base snapshot
            // unchanged.
            _dictNewestBlockData = new Dictionary<Vector3i, BlockData>(_dictBaseBlockData);
        }

        /// <summary>
        /// value plays no part in the check, so a new value with the same box does nothing;
        /// ForceUpdate covers that case.
        /// </summary>
        public virtual void Update(Vector3 value , Vector3i areaMin, Vector3i areaMax)
        {
            if (false == IsNeedUpdate(areaMin, areaMax))
            {
                return;
            }
            ForceUpdate(value, areaMin, areaMax);
        }

        public abstract void ForceUpdate(Vector3 value, Vector3i areaMin, Vector3i areaMax);

        /// <summary>
        /// Both getters return copies, so callers cannot alter the handle's dictionaries.
        /// </summary>
        public Dictionary<Vector3i, BlockData> GetAreaEffectedBlockData()
        {
            return new Dictionary<Vector3i, BlockData>(_dictEffectedBlockData);
        }

        public Dictionary<Vector3i, BlockData> GetAreaBlockData()
        {
            return new Dictionary<Vector3i, BlockData>(_dictNewestBlockData);
        }

        public void GetAreaRange(ref Vector3i areaMin , ref  Vector3i areaMax)
        {
            areaMin = this._curAreaMin;
            areaMax = this._curAreaMax;
        }
      
        protected void RebuildChunks()
        {
            // Asks the terrain singleton to update its voxel map with both flags false;
            // SetBlockData and RestoreEffectedBlock do not call this themselves.
            TerrainMap.GetInstance<VoxelTerrain>().UpdateVoxelMap(false, false);
        }

        protected void RestoreEffectedBlock()
        {
            // Each saved block goes back to its world position, split into chunk and local
            // coordinates; the newest data is cleared even when nothing was saved.
            if (_dictEffectedBlockData.Count > 0)
            {
                foreach (KeyValuePair<Vector3i, BlockData> kv in _dictEffectedBlockData)
                {
                    Vector3i pos = kv.Key;
                    Vector3i chunk = VoxelMap.BlockPosToChunkPos(pos);
                    Vector3i block = VoxelMap.BlockPosToLocalBlockPos(pos);
                    TerrainMap.GetInstance<VoxelTerrain>().SetBlockData(chunk, block, kv.Value);
                }
                _dictEffectedBlockData.Clear();
            }
            _dictNewestBlockData.Clear();
        }


        protected void SetBlockData(Vector3i current, BlockData data, float isoValue, bool keepOld = true)
        {
            Vector3i chunk = VoxelMap.BlockPosToChunkPos(current);
            Vector3i block = VoxelMap.BlockPosToLocalBlockPos(current);

            // Recorded before the check below, so the newest data holds every requested write even
            // when the terrain keeps its block.
            _dictNewestBlockData[current] = data;

            // With keepOld, a terrain block whose iso value is 0 or less is left as is, and no old
            // data is saved for it.
            if (keepOld == true && TerrainMap.GetInstance<VoxelTerrain>().GetBlockIsoValue(chunk, block) <= 0)
            {
                return;
            }

            // The old block is saved before the write so RestoreEffectedBlock can put it back.
            BlockData oldData = new BlockData();
            TerrainMap.GetInstance<VoxelTerrain>().GetBlockData(chunk, block, ref oldData , true);
            _dictEffectedBlockData[current] = oldData;

            // The given isoValue replaces the one in data before it reaches the terrain.
            data.isoValue = isoValue;
            TerrainMap.GetInstance<VoxelTerrain>().SetBlockData(chunk, block, data);
        }

        /// <summary>
        /// Has a side effect: a changed box becomes the current range, so a second call with the
        /// same box returns false.
        /// </summary>
        protected virtual bool IsNeedUpdate(Vector3i areaMin, Vector3i areaMax)
        {
            if (_curAreaMin == areaMin && _curAreaMax == areaMax)
            {
                return false;
            }
            _curAreaMin = areaMin;
            _curAreaMax = areaMax;
            return true;
        }




        public void CutArea()
        {
            if (_dictPreEffectedBlockData.Count > 0)
            {
                // Reuses the dictionary object handed over from an earlier handle rather than
                // copying it.
                _dictEffectedBlockData = _dictPreEffectedBlockData;
            }
            else
            {
                _dictEffectedBlockData.Clear();
                // Otherwise every base block is saved with isoValue 1, so a later restore writes
                // the base blocks back with that value rather than the captured one.
                foreach (KeyValuePair<Vector3i, BlockData> kv in _dictBaseBlockData)
                {
                    BlockData temp = kv.Value;
                    temp.isoValue = 1f;
                    _dictEffectedBlockData.Add(kv.Key, temp);
                }
            }
        }
    }


    //控制区域处理器
    public class VoxAreaHandleControler
    {
        /// <summary>
        /// The single active handle; it is null until CreateHandle runs, and again after an unknown
        /// type.
        /// </summary>
        private VoxAreaHandle _areaHandler;

        public VoxAreaHandleControler()
        {
        }


        public void GetCurHandleAreaRanage(ref Vector3i areaMin,  ref Vector3i areaMax)
        {
            // Requires a handle; there is no null check here.
            _areaHandler.GetAreaRange(ref areaMin , ref areaMax);
        }

        public void CreateHandle(VoxAreaHandleType handleType, Dictionary<Vector3i, BlockData> dictBlockData, Vector3i voxMin, Vector3i voxMax, List<DecorationObject> m_lDecorations, Dictionary<Vector3i, BlockData> effectedData = null)
        { 
           
            // Builds the handle from supplied data instead of reading the terrain. Scale is the
            // only type that gets no decorations, and CutTransform also runs CutArea, which reuses
            // effectedData when it holds entries.
            switch (handleType)
            {
                case VoxAreaHandleType.Transform:
                    _areaHandler = new VoxAreaTransform(voxMin, voxMax, dictBlockData, effectedData);
                    _areaHandler.SetSelectedDecoration(m_lDecorations);
                    break;
                case VoxAreaHandleType.Rotate:
                    _areaHandler = new VoxAreaRotate(voxMin, voxMax, dictBlockData, effectedData);
                    _areaHandler.SetSelectedDecoration(m_lDecorations);
                    break;
                case VoxAreaHandleType.Scale:
                    _areaHandler = new VoxAreaScale(voxMin, voxMax, dictBlockData, effectedData);
                    break;
                case VoxAreaHandleType.CutTransform:
                    _areaHandler = new VoxAreaTransform(voxMin, voxMax, dictBlockData, effectedData);
                    _areaHandler.SetSelectedDecoration(m_lDecorations);
                    _areaHandler.CutArea();
                    break;
                default:
                    Debug.LogError("VoxAreaHandleControler type unknow." + handleType);
                    _areaHandler = null;
                    break;
            }
        }

        public void CreateHandle(VoxAreaHandleType handleType, Vector3i voxMin, Vector3i voxMax, List<DecorationObject> m_lDecorations)
        {
            // Builds the handle by reading the terrain inside the box; for CutTransform, CutArea
            // then saves all collected blocks with isoValue 1.
            switch (handleType)
            {
                case VoxAreaHandleType.Transform:
                    _areaHandler = new VoxAreaTransform(voxMin, voxMax);
                    _areaHandler.SetSelectedDecoration(m_lDecorations);
                    break;
                case VoxAreaHandleType.Rotate:
                    _areaHandler = new VoxAreaRotate(voxMin, voxMax);
                    _areaHandler.SetSelectedDecoration(m_lDecorations);
                    break;
                case VoxAreaHandleType.Scale:
                    _areaHandler = new VoxAreaScale(voxMin, voxMax);
                    break;
                case VoxAreaHandleType.CutTransform:
                    _areaHandler = new VoxAreaTransform(voxMin, voxMax);
                    _areaHandler.SetSelectedDecoration(m_lDecorations);
                    _areaHandler.CutArea();
                    
                    break;
                default:
                    Debug.LogError("VoxAreaHandleControler type unknow." + handleType);
                    _areaHandler = null;
                    break;
            }
        }


        public void SetHandleType( VoxAreaHandleType handleType)
        {
            // Replaces the handle with one of the new type that carries over the current range,
            // the newest block data as its base, the saved old blocks and the decorations; the old
            // handle's terrain writes are not restored here.
            if (null == _areaHandler) { return; }

            Vector3i voxMin = Vector3i.zero;
            Vector3i voxMax = Vector3i.zero;
            _areaHandler.GetAreaRange(ref voxMin, ref voxMax);

            CreateHandle(handleType, _areaHandler.GetAreaBlockData(),
                voxMin, voxMax,_areaHandler.GetDecoration(), _areaHandler.GetAreaEffectedBlockData());
        }


        /// <summary>
        /// 仅当数据变化时update
        /// </summary>
        /// <param name="voxMin"></param>
        /// <param name="voxMax"></param>
        public void HandleUpdate(Vector3 value,  Vector3i voxMin, Vector3i voxMax)
        {
            if (null != _areaHandler)
            {
                _areaHandler.Update(value, voxMin, voxMax);
            }
        }

        /// <summary>
        /// 强制更新，不区分值是否变化
        /// </summary>
        /// <param name="voxMin"></param>
        /// <param name="voxMax"></param>
        public void ForceUpdate(Vector3 value, Vector3i voxMin , Vector3i voxMax)
        {
            if (null != _areaHandler)
            {
                _areaHandler.ForceUpdate(value,voxMin,voxMax);
            }
        }

        /// <summary>
        /// 获取选中区域的数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<Vector3i, BlockData> GetCurHandleAreaBlockData()
        {
            // Requires a handle; returns null instead of an empty dictionary when the handle holds
            // no block data.
            Dictionary<Vector3i, BlockData> dictBlockData = _areaHandler.GetAreaBlockData();
            if (dictBlockData.Count > 0)
            {
                return dictBlockData;
            }
            return null;
        }

        public Dictionary<Vector3i, BlockData> GetAreaDataForDelelte()
        {
            // Returns a copy of the blocks saved before they were overwritten, or of the base
            // blocks marked by CutArea.
            return _areaHandler.GetAreaEffectedBlockData();
        }
    }
}
