/*
 * Holds the voxel data of one chunk: for each block an iso value, a texture index, an optional
 * byte array of blend factors and a dirty flag, kept in flat arrays indexed by GetBlockIndex. A
 * chunk starts in a compact mode where the arrays are null and every block reads as
 * defaultIsoValue with texture 0 and the implicit blend list (texture 0 at 255). Writers that need
 * a per-block value first call CreateBlockArray, which expands the arrays and fills them from the
 * default. Readers branch on useDefaultIsoValue, and writers mark changed blocks dirty until
 * SetDirtyFalse clears them. ComputeBlendFactors lerps the blend lists of two blocks, possibly in
 * different chunks, into a normalized float array.
 */
using UnityEngine;
using System.Collections.Generic;
using GameResource;
using System;

namespace VoxelTerrainCore
{
	public class ChunkData
	{
		/// <summary>
		/// 体素化信息
		/// </summary>
		public const float DEFAULT_ISO_VALUE = 1f;
		/// <summary>
		/// Byte scale of blend factors: a stored byte divided by this gives a factor from 0 to 1,
		/// so 128 reads as about 0.502.
		/// </summary>
		private const byte MAX_BLEND_FACTOR = 255;
		/// <summary>
		/// Shared default blend list built once in the static constructor. It is cloned before
		/// being handed to callers that may change it and returned as-is only by GetBlendColorList
		/// with create false, which is for reading.
		/// </summary>
		private static readonly byte[] DEFAULT_BLEND_FACTOR_ARRAY;
		/// <summary>
		/// While true the four per-block arrays are null and every reader answers from
		/// defaultIsoValue.
		/// </summary>
		private bool useDefaultIsoValue = true;
		private float defaultIsoValue = DEFAULT_ISO_VALUE;
		private float[] isoValueCube;
		private int[] textureIndexCube;
		/// <summary>
		/// A null entry stands for the implicit default blend list. Entries stored by
		/// ReplaceBlendColorArray are the caller's own array, not a copy.
		/// </summary>
		private byte[][] blendColorsCube;
		private bool[] dirtyCube;

		static ChunkData()
		{
			DEFAULT_BLEND_FACTOR_ARRAY = Block.CreateDefaultBlendColorList();
		}

		public void Init()
		{
		}

		/// <summary>
		/// Returns the chunk to compact mode, dropping every per-block value, blend list and dirty
		/// flag.
		/// </summary>
		public void InitBlocksByDefault(float isoValue)
		{
			useDefaultIsoValue = true;
			defaultIsoValue = isoValue;
			isoValueCube = null;
			textureIndexCube = null;
			blendColorsCube = null;
			dirtyCube = null;
		}

		/// <summary>
		/// Allocates N*N*N entries, where N is BlockNumPerAxisInAChunk, copying the current default
		/// into every iso value and leaving all blend entries null. The default is then reset to
		/// DEFAULT_ISO_VALUE, which SetBlockNull compares against.
		/// </summary>
		private void CreateBlockArray()
		{
			int blockCount = VoxelMap.BlockNumPerAxisInAChunk * VoxelMap.BlockNumPerAxisInAChunk * VoxelMap.BlockNumPerAxisInAChunk;
			isoValueCube = new float[blockCount];
			textureIndexCube = new int[blockCount];
			blendColorsCube = new byte[blockCount][];
			dirtyCube = new bool[blockCount];

			for (int i = 0; i < blockCount; i++)
			{
				isoValueCube[i] = defaultIsoValue;
				textureIndexCube[i] = 0;
				dirtyCube[i] = false;
			}

			defaultIsoValue = DEFAULT_ISO_VALUE;
			useDefaultIsoValue = false;
		}

		/// <summary>
		/// X-major layout, (x*N + y)*N + z; with N = 4 the block (1,2,3) maps to 16 + 8 + 3 = 27.
		/// Coordinates must be local, 0 to N-1, since other values land on another block or past
		/// the array end.
		/// </summary>
		private int GetBlockIndex(int x, int y, int z)
		{
			return x * VoxelMap.BlockNumPerAxisInAChunk * VoxelMap.BlockNumPerAxisInAChunk + y * VoxelMap.BlockNumPerAxisInAChunk + z;
		}

		/// <summary>
		/// In compact mode nothing is appended, isoValue gets the default and its sign is returned.
		/// Otherwise one Block per entry is appended and the return is the sign shared by all iso
		/// values, or 0 when they differ: 0.5 and 0.2 give 1, while 0.5 and -0.1 give 0.
		/// </summary>
		public int CloneAllBlocks(List<Block> blockList, out float? isoValue)
		{
			if (useDefaultIsoValue)
			{
				isoValue = defaultIsoValue;
				return Math.Sign(defaultIsoValue);
			}
			else
			{
				int? firstIsoValueSign = null;
				for (int i = 0; i < isoValueCube.Length; i++)
				{
					Block block = new Block();
					if (blendColorsCube[i] == null)
					{
						block.Init(isoValueCube[i], textureIndexCube[i]);
					}
					else
					{
						block.Init(isoValueCube[i], textureIndexCube[i], blendColorsCube[i]);
					}
					blockList.Add(block);
					if (firstIsoValueSign == null)
					{
						firstIsoValueSign = Math.Sign(block.isoValue);
					}
					else
					{
						// 0我们不关心
						if (firstIsoValueSign != 0  && Math.Sign(block.isoValue) != firstIsoValueSign)
						{
							// Once the sign is 0 it stays 0 for the rest of the scan.
							firstIsoValueSign = 0;
						}
					}
				}
				// A null isoValue tells the caller that the list was filled instead of a single
				// value being returned.
				isoValue = null;
				return firstIsoValueSign.Value;
			}
		}

		/// <summary>
		/// 克隆block数据
		/// </summary>
		public void CloneBlock(int x, int y, int z, Block block)
		{
			int index = GetBlockIndex(x, y, z);
			if (useDefaultIsoValue)
			{
				// In compact mode the two-argument Init is used, the same overload as for a null
				// blend entry.
				block.Init(defaultIsoValue, 0);
			}
			else
			{
				if (blendColorsCube[index] == null)
				{
					block.Init(isoValueCube[index], textureIndexCube[index]);
				}
				else
				{
					block.Init(isoValueCube[index], textureIndexCube[index], blendColorsCube[index]);
				}
			}
		}

		/// <summary>
		/// Fills a caller-owned struct. The blend list is always a fresh copy, so edits to
		/// blockData touch neither the stored array nor the shared default.
		/// </summary>
		public void CloneBlock(Vector3i v3iPos, ref BlockData blockData)
		{
			if (useDefaultIsoValue)
			{
				blockData.isoValue = defaultIsoValue;
				blockData.nTextureIndex = 0;
				blockData.blendColorList = (byte[])DEFAULT_BLEND_FACTOR_ARRAY.Clone();
			}
			else
			{
				var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);

				blockData.isoValue = isoValueCube[index];
				blockData.nTextureIndex = textureIndexCube[index];
				if (blendColorsCube[index] == null)
				{
					blockData.blendColorList = (byte[])DEFAULT_BLEND_FACTOR_ARRAY.Clone();
				}
				else
				{
					blockData.blendColorList = (byte[])blendColorsCube[index].Clone();
				}
			}
		}

		/// <summary>
		/// Always succeeds; the value comes from GetIsoValue.
		/// </summary>
		public bool TryGetIsoValue(Vector3i v3iPos, out float isoValue)
		{
			isoValue = GetIsoValue(v3iPos);
			return true;
		}

		/// <summary>
		/// Looks only at block 0, not the whole chunk, unlike the full scan in CloneAllBlocks.
		/// </summary>
		public int GetFirstIsoValueSign()
		{
			if (useDefaultIsoValue)
			{
				return Math.Sign(defaultIsoValue);
			}
			else
			{
				return Math.Sign(isoValueCube[0]);
			}
		}

		public float GetIsoValue(Vector3i v3iPos)
		{
			if (useDefaultIsoValue)
			{
				return defaultIsoValue;
			}
			return isoValueCube[GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z)];
		}

		/// <summary>
		/// 合法返回true，否则false
		/// </summary>
		public bool GetMaxBlendTextureIndex(Vector3i v3iPos, ref int textureIndex)
		{
			if (useDefaultIsoValue)
			{
				textureIndex = 0;
				return true;
			}

			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			if (blendColorsCube[index] == null)
			{
				textureIndex = 0;
				return true;
			}

			var blendFactorList = blendColorsCube[index];
			// Picks the strictly largest byte, and ties keep the lower index: for 0,200,200 the
			// result is 1. If every byte is 0, textureIndex keeps the caller's value and true is
			// still returned. An empty array returns false.
			if (blendFactorList.Length > 0)
			{
				float maxStrength = 0f;
				for (int j = 0; j < blendFactorList.Length; j++)
				{
					if (blendFactorList[j] > maxStrength)
					{
						textureIndex = j;
						maxStrength = blendFactorList[j];
					}
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The implicit default counts as length 1, matching GetBlendColor, which reports 255 at
		/// index 0 for it.
		/// </summary>
		public int GetBlendColorListLength(Vector3i v3iPos)
		{
			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			if (useDefaultIsoValue || blendColorsCube[index] == null)
			{
				return 1;
			}
			return blendColorsCube[index].Length;
		}

		/// <summary>
		/// Returns the raw byte. Indices past the stored length read as 0, and the implicit default
		/// is 255 at index 0 and 0 elsewhere.
		/// </summary>
		public byte GetBlendColor(Vector3i v3iPos, int textureIndex)
		{
			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			if (useDefaultIsoValue || blendColorsCube[index] == null)
			{
				if (textureIndex != 0)
				{
					return 0;
				}
				else
				{
					return MAX_BLEND_FACTOR;
				}
			}
			else
			{
				if (textureIndex >= blendColorsCube[index].Length)
				{
					return 0;
				}
				else
				{
					return blendColorsCube[index][textureIndex];
				}
			}
		}

		/// <summary>
		/// With create true the caller gets a copy it may change. With create false it gets the
		/// shared default or the stored array itself, which must only be read.
		/// </summary>
		private byte[] GetBlendColorList(Vector3i v3iPos, bool create = true)
		{
			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			if (useDefaultIsoValue || blendColorsCube[index] == null)
			{
				if (create)
				{
					return (byte[])DEFAULT_BLEND_FACTOR_ARRAY.Clone();
				}
				else
				{
					return DEFAULT_BLEND_FACTOR_ARRAY;
				}
			}
			else
			{
				return blendColorsCube[index];
			}
		}

		/// <summary>
		/// 默认返回0，代表fill
		/// 主贴图index是0
		/// </summary>
		public float GetBlendFactor(Vector3i v3iPos, int textureIndex)
		{
			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			if (useDefaultIsoValue || blendColorsCube[index] == null)
			{
				if (textureIndex != 0)
				{
					return 0;
				}
				else
				{
					return (float)1;
				}
			}
			else
			{
				if (textureIndex >= blendColorsCube[index].Length)
				{
					return 0;
				}
				else
				{
					// Normalizes the byte, so 255 gives 1 and 51 gives 0.2.
					return (float)blendColorsCube[index][textureIndex] / MAX_BLEND_FACTOR;
				}
			}
		}

		public int GetTextureIndex(Vector3i v3iPos)
		{
			if (useDefaultIsoValue)
			{
				return 0;
			}

			return textureIndexCube[GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z)];
		}

		/// <summary>
		/// Key is the iso value and Value is the dirty flag. Compact mode always reports not dirty.
		/// </summary>
		public KeyValuePair<float, bool> GetIsoValueDirtyPair(Vector3i v3iPos)
		{
			if (useDefaultIsoValue)
			{
				return new KeyValuePair<float, bool>(defaultIsoValue, false);
			}
			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			return new KeyValuePair<float, bool>(isoValueCube[index], dirtyCube[index]);
		}

		/// <summary>
		/// Leaves compact mode only when the value differs from the default, as judged by
		/// Mathf.Approximately; otherwise nothing is written because the block already reads that
		/// value. The existing blend entry is kept.
		/// </summary>
		public void InitBlock(Vector3i v3iPos, float isoValue, int textureIndex)
		{
			if (useDefaultIsoValue && !Mathf.Approximately(isoValue, defaultIsoValue))
			{
				CreateBlockArray();
			}

			if (!useDefaultIsoValue)
			{
				var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
				isoValueCube[index] = isoValue;
				textureIndexCube[index] = textureIndex;
				dirtyCube[index] = true;
			}
		}

		/// <summary>
		/// Same as InitBlock except that the blend entry is cleared back to the implicit default.
		/// </summary>
		public void UpdateBlock(Vector3i v3iPos, float isoValue, int textureIndex)
		{
			if (useDefaultIsoValue && !Mathf.Approximately(isoValue, defaultIsoValue))
			{
				CreateBlockArray();
			}

			if (!useDefaultIsoValue)
			{
				var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
				isoValueCube[index] = isoValue;
				textureIndexCube[index] = textureIndex;
				blendColorsCube[index] = null;
				dirtyCube[index] = true;
			}
		}
		/// <summary>
		/// 体素和贴图全部赋值,造terrain的时候才应该调用,不造terrain不应该调用
		/// </summary>
		public void UpdateBlock(Vector3i v3iPos, float isoValue, int textureIndex, byte[] blendColors)
		{
			// Always expands, even when the values match the default, because a blend list has to
			// be stored.
			if (useDefaultIsoValue)
			{
				CreateBlockArray();
			}

			int index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			isoValueCube[index] = isoValue;
			textureIndexCube[index] = textureIndex;
			ReplaceBlendColorArray(index, blendColors);
			dirtyCube[index] = true;
		}

		/// <summary>
		/// 给混合贴图加factor
		/// 返回加factor是否成功
		/// </summary>
		public bool AddBlendFactor(Vector3i v3iPos, int textureIndex, float strength)
		{
			if (textureIndex < 0)
			{
				return false;
			}

			if (useDefaultIsoValue)
			{
				CreateBlockArray();
			}

			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);

			byte[] blendFactorList = null;
			int totalValue = 0;

			// With no stored list the block starts from the implicit default, where texture 0 is
			// already at factor 1; if that meets the limit, the add is refused.
			if (blendColorsCube[index] == null)
			{
				var defaultValue = textureIndex == 0 ? 1f : 0f;
				if (defaultValue >= Block.BlendUpperLimit)
				{
					return false;
				}

				// Length is rounded up to a multiple of TexturePerDraw; if it were 4, textureIndex
				// 5 would give ceil(6/4)*4 = 8 entries.
				var newLength = Mathf.CeilToInt((float)(textureIndex + 1) / MaterialMgr.TexturePerDraw) * MaterialMgr.TexturePerDraw;
				blendFactorList = new byte[newLength];
				blendFactorList[0] = MAX_BLEND_FACTOR;
				for (int j = 1; j < newLength; j++)
				{
					blendFactorList[j] = 0;
				}
				totalValue = MAX_BLEND_FACTOR;
			}
			else
			{
				var oldFactorList = blendColorsCube[index];
				if (textureIndex >= oldFactorList.Length)
				{
					// A texture past the old list counts as factor 0 against the limit.
					if (0 >= Block.BlendUpperLimit)
					{
						return false;
					}
					var newLength = Mathf.CeilToInt((float)(textureIndex + 1) / MaterialMgr.TexturePerDraw) * MaterialMgr.TexturePerDraw;
					blendFactorList = new byte[newLength];
				}
				else
				{
					if (((float)oldFactorList[textureIndex] / MAX_BLEND_FACTOR) >= Block.BlendUpperLimit)
					{
						return false;
					}
					blendFactorList = new byte[oldFactorList.Length];
				}

				// Copies the old bytes into the new array and sums them into totalValue.
				for (int j = 0; j < oldFactorList.Length; j++)
				{
					blendFactorList[j] = oldFactorList[j];
					totalValue += blendFactorList[j];
				}
				for (int j = oldFactorList.Length; j < blendFactorList.Length; j++)
				{
					blendFactorList[j] = 0;
				}
			}

			// With every byte at 0 there is nothing to rescale, so the target is set directly from
			// the clamped strength, rounded up.
			if (totalValue == 0)
			{
				blendFactorList[textureIndex] = (byte)Mathf.CeilToInt(Mathf.Clamp(strength, 0, Block.BlendUpperLimit) * MAX_BLEND_FACTOR);
			}
			else
			{
				// Raises the target by strength times the total and caps it at BlendUpperLimit
				// times the total. The other entries are scaled to share what is left, and
				// everything is rescaled so it sums to about 255. For a stored list 255,0,0,0,
				// texture 1, strength 0.5 and a limit of 1: expect = 127.5 and the other
				// multiplier = 0.5, giving 127,127,0,0. Byte casts truncate, so the sum can fall a
				// little below 255.
				var expect = Mathf.Clamp(blendFactorList[textureIndex] + strength * totalValue, 0, Block.BlendUpperLimit * totalValue);
				var leftValue = totalValue - expect;
				var totalOtherValue = totalValue - blendFactorList[textureIndex];
				var otherMultipler = totalOtherValue == 0 ? 0 : leftValue / totalOtherValue;

				otherMultipler *= (float)MAX_BLEND_FACTOR / totalValue;
				for (int j = 0; j < blendFactorList.Length; j++)
				{
					blendFactorList[j] = (byte)(blendFactorList[j] * otherMultipler);
				}

				blendFactorList[textureIndex] = (byte)(expect * MAX_BLEND_FACTOR / totalValue);
			}

			// A new array always replaces the stored one, so arrays handed out earlier keep their
			// old contents.
			blendColorsCube[index] = blendFactorList;
			dirtyCube[index] = true;

			return true;
		}

		/// <summary>
		/// 增量体素
		/// 返回增量体素是否成功
		/// </summary>
		public bool AddIsoValue(Vector3i v3iPos, float addValue, int textureIndex)
		{
			if (useDefaultIsoValue)
			{
				CreateBlockArray();
			}

			var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
			var oldValue = isoValueCube[index];
			// Only moves toward a bound not yet reached, then clamps to -1..1: 0.8 plus 0.5 stores
			// 1, while 1 plus 0.5 returns false. The chunk is expanded even when false is
			// returned.
			if ((addValue < 0 && oldValue > -1f) || (addValue > 0 && oldValue < 1f))
			{
				isoValueCube[index] = Mathf.Clamp(oldValue + addValue, -1f, 1f);
				textureIndexCube[index] = textureIndex;
				dirtyCube[index] = true;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Compact mode has no flags to clear.
		/// </summary>
		public void SetDirtyFalse(Vector3i v3iPos)
		{
			if (useDefaultIsoValue)
			{
				return;
			}
			dirtyCube[GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z)] = false;
		}

		public void SetTextureIndex(Vector3i v3iPos, int textureIndex)
		{
			// In compact mode the call is ignored and every block still reads texture 0.
			if (useDefaultIsoValue)
			{
				return;
			}
			textureIndexCube[GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z)] = textureIndex;
		}

		/// <summary>
		/// 设置isoValue和textureIndex，既不改变引用，也不克隆blendColorList
		/// 返回是否改变了isoValue
		/// </summary>
		public bool SetBlock(Vector3i v3iPos, float isoValue, int textureIndex)
		{
			// A textureIndex of -1 keeps the stored texture. Only an iso change sets the dirty
			// flag or the return value.
			if (useDefaultIsoValue && !Mathf.Approximately(isoValue, defaultIsoValue))
			{
				CreateBlockArray();
			}

			if (!useDefaultIsoValue)
			{
				bool isoDirty = false;
				var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
				if (!Mathf.Approximately(isoValue, isoValueCube[index]))
				{
					isoValueCube[index] = isoValue;
					isoDirty = true;
				}

				if (textureIndex != -1)
				{
					textureIndexCube[index] = textureIndex;
				}

				if (isoDirty)
				{
					dirtyCube[index] = true;
				}
				return isoDirty;
			}
			return false;
		}
		/// <summary>
		/// 设置isoValue和textureIndex和blendColorList，克隆blendColorList
		/// 返回是否改变了isoValue或者blendColorList
		/// </summary>
		public bool SetBlock(Vector3i v3iPos, BlockData blockData)
		{
			if (useDefaultIsoValue)
			{
				CreateBlockArray();
			}

			if (!useDefaultIsoValue)
			{ 
				bool isDirty = false;
				var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
				// Exact comparison here, unlike the Mathf.Approximately test in the other
				// overload.
				if (isoValueCube[index] != blockData.isoValue)
				{
					isoValueCube[index] = blockData.isoValue;
					isDirty = true;
				}
				textureIndexCube[index] = blockData.nTextureIndex;
				// The texture index is written without affecting the result. For an existing list,
				// array Equals compares references, so a different array with identical bytes
				// still counts as a change and is cloned.
				if (CheckAndSetBlendColorArray(index, blockData.blendColorList))
				{
					isDirty = true;
				}
				if (isDirty)
				{
					dirtyCube[index] = true;
				}
				return isDirty;
			}
			return false;
		}

		/// <summary>
		/// 设置block为空，返回是否设置成功
		/// </summary>
		public bool SetBlockNull(Vector3i v3iPos)
		{
			// Resets the iso value to DEFAULT_ISO_VALUE and drops the blend list, leaving the
			// texture index unchanged. In compact mode the expanded chunk keeps the old default
			// everywhere except this block.
			if (useDefaultIsoValue)
			{
				if (!Mathf.Approximately(defaultIsoValue, DEFAULT_ISO_VALUE))
				{
					CreateBlockArray();
					var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
					isoValueCube[index] = DEFAULT_ISO_VALUE;
					dirtyCube[index] = true;
					return true;
				}
				return false;
			}
			else
			{
				var index = GetBlockIndex(v3iPos.x, v3iPos.y, v3iPos.z);
				bool isDirty = false;

				if (!Mathf.Approximately(isoValueCube[index], DEFAULT_ISO_VALUE))
				{
					isoValueCube[index] = DEFAULT_ISO_VALUE;
					isDirty = true;
				}
				if (blendColorsCube[index] != null)
				{
					blendColorsCube[index] = null;
					isDirty = true;
				}
				if (isDirty)
				{
					dirtyCube[index] = true;
				}
				return isDirty;
			}
		}

		public void SetBlock(Vector3i v3iPos, Block block)
		{
			SetBlock(v3iPos.x, v3iPos.y, v3iPos.z, block);
		}

		/// <summary>
		/// A null block resets the entry to DEFAULT_ISO_VALUE, texture 0, no blend list and not
		/// dirty; in compact mode that needs no expansion when the default already matches. A
		/// non-null block is copied in, including its Dirty flag.
		/// </summary>
		public void SetBlock(int x, int y, int z, Block block)
		{
			if (useDefaultIsoValue)
			{
				if (block == null && !Mathf.Approximately(defaultIsoValue, DEFAULT_ISO_VALUE) ||
					block != null)
				{
					CreateBlockArray();
				}
			}

			if (!useDefaultIsoValue)
			{
				var index = GetBlockIndex(x, y, z);
				isoValueCube[index] = block == null ? DEFAULT_ISO_VALUE : block.isoValue;
				textureIndexCube[index] = block == null ? 0 : block.m_nTextureIndex;
				if (block == null)
				{
					blendColorsCube[index] = null;
				}
				else
				{
					ReplaceBlendColorArray(index, block.blendColorList);
				}
				dirtyCube[index] = block == null ? false : block.Dirty;
			}
		}
		/// <summary>
		/// Stores the caller's array by reference unless it has the shape of the implicit default,
		/// a non-zero first byte and zeros after it, which becomes null: 255,0,0,0 and 200,0 both
		/// become null, while 0,255 is stored. The array needs at least one element.
		/// </summary>
		private void ReplaceBlendColorArray(int index, byte[] blendColors)
		{
			if (blendColors[0] == 0)
			{
				blendColorsCube[index] = blendColors;
				return;
			}
			else
			{
				for (int i = 1; i < blendColors.Length; i++)
				{
					if (blendColors[i] > 0)
					{
						blendColorsCube[index] = blendColors;
						return;
					}
				}
			}
			blendColorsCube[index] = null;
		}
		/// <summary>
		///红色的时候用自己的替换原来的
		///如果都为空返回false
		/// </summary>
		private bool CheckAndSetBlendColorArray(int index, byte[] blendColors)
		{
			// Same shape rule as ReplaceBlendColorArray, but stores a copy. Returns whether the
			// stored entry was replaced; an old null entry with a default-shaped input stays null
			// and returns false.
			var oldBlendColor = blendColorsCube[index];
			if (oldBlendColor == null)
			{
				if (blendColors[0] == 0)
				{
					blendColorsCube[index] = (byte[])blendColors.Clone();
					return true;
				}
				else
				{
					for (int i = 1; i < blendColors.Length; i++)
					{
						if (blendColors[i] > 0)
						{
							blendColorsCube[index] = (byte[])blendColors.Clone();
							return true;
						}
					}
				}
			}
			else
			{
				if (!oldBlendColor.Equals(blendColors))
				{
					blendColorsCube[index] = (byte[])blendColors.Clone();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A null chunk stands for the default list. Each index is lerped, with missing entries
		/// read as 0, and the result is divided by its sum. For 255,0 and 0,255 at t = 0.25 this
		/// gives 0.75,0.25. If the sum is under 0.01 the raw lerps are kept. The output array is
		/// reused when its length equals max(maxLength, MaxBlendCount), and entries past maxLength
		/// are zeroed.
		/// </summary>
		internal static void ComputeBlendFactors(KeyValuePair<Chunk, Vector3i> pair1, KeyValuePair<Chunk, Vector3i> pair2, float t, ref float[] blendFactors)
		{
			var blendColors1 = (pair1.Key == null ? DEFAULT_BLEND_FACTOR_ARRAY : pair1.Key.chunkData.GetBlendColorList(pair1.Value, false));
			var blendColors2 = (pair2.Key == null ? DEFAULT_BLEND_FACTOR_ARRAY : pair2.Key.chunkData.GetBlendColorList(pair2.Value, false));

			int len1 = blendColors1.Length;
			int len2 = blendColors2.Length;
			int minLength = Mathf.Min(len1, len2);
			int maxLength = Mathf.Max(len1, len2);
			int bfLength = Mathf.Max(maxLength, MaterialMgr.Instance.MaxBlendCount);
			if (blendFactors == null || blendFactors.Length != bfLength)
			{
				blendFactors = new float[bfLength];
			}

			float totalValue = 0;
			for (int i = 0; i < minLength; i++)
			{
				blendFactors[i] = Mathf.Lerp((float)(blendColors1[i]), (float)(blendColors2[i]), t);
				totalValue += blendFactors[i];
			}

			// At most one of this loop and the next runs, covering the tail of whichever list is
			// longer.
			for (int i = len2; i < len1; i++)
			{
				blendFactors[i] = Mathf.Lerp((float)(blendColors1[i]), 0f, t);
				totalValue += blendFactors[i];
			}

			for (int i = len1; i < len2; i++)
			{
				blendFactors[i] = Mathf.Lerp(0f, (float)(blendColors2[i]), t);
				totalValue += blendFactors[i];
			}

			float multipler = totalValue < 0.01f ? 1f : 1f / totalValue;
			for (int i = 0; i < maxLength; i++)
			{
				blendFactors[i] *= multipler;
			}

			for (int i = maxLength; i < blendFactors.Length; i++)
			{
				blendFactors[i] = 0f;
			}
		}
	}
}
