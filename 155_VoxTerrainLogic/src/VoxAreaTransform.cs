/*
 * Moves an area by writing each stored base block at its key plus the offset of the new areaMin
 * from the original _areaMin, then rebuilds chunks and shifts the area's decorations. Block
 * positions are therefore absolute on every call, while decorations move only by the change since
 * the previous call, tracked in _areaMinTemp and scaled by VoxelMap.BlockSize.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
	public class VoxAreaTransform : VoxAreaHandle
	{
		public VoxAreaTransform(Vector3i areaMin, Vector3i areaMax) : base(areaMin, areaMax)
		{
		}

		public VoxAreaTransform(Vector3i areaMin, Vector3i areaMax,
			Dictionary<Vector3i, BlockData> dictBaseBlockData,
			Dictionary<Vector3i, BlockData> dictPreEffectedData) : base(areaMin, areaMax, dictBaseBlockData, dictPreEffectedData)
		{
		}

		public override void ForceUpdate(Vector3 value, Vector3i areaMin, Vector3i areaMax)
		{
			Vector3i diff = areaMin - _areaMin;

			RestoreEffectedBlock();
			foreach (KeyValuePair<Vector3i, BlockData> kv in _dictBaseBlockData)
			{
				Vector3i curPos = kv.Key + diff;
				SetBlockData(curPos, kv.Value, kv.Value.isoValue);
			}

			RebuildChunks();

			//装饰物相关
			Vector3 diffF = (areaMin - _areaMinTemp) * VoxelMap.BlockSize;
			foreach (var deco in m_lDecoration)
			{
				Vector3 newPos = deco.PlaceInfo.Position + diffF;
				TerrainMap.GetInstance().ModifyDecorationPosition(deco, newPos);
			}

			_areaMinTemp = areaMin;
			_curAreaMin = areaMin;
			_curAreaMax = areaMax;
		}
	}
}
