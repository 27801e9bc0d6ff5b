/*
 * Lends out and takes back Chunk objects through an ObjectPool of ChunkObject wrappers, each of
 * which creates one Chunk. The shared instance is built on first use with 512 initial objects and
 * a capacity of 65535.
 */
using System;

namespace VoxelTerrainCore
{
	internal class ChunkPool
	{
	    private static ChunkPool _instance;
		private ObjectPool _Chunks;
		public static ChunkPool getInstance()
		{
			if (_instance == null)
				_instance = new ChunkPool(new object(),512,65535);

			return _instance;
		}
		private class ChunkObject : IDynamicObject
		{
			private Chunk _chunk;
			public ChunkObject()
			{
				_chunk = null;
			}

			public void Create(object param)
			{
				_chunk = new Chunk();
			}

			public object GetInnerObject()
			{
				return _chunk;
			}

			/// <summary>
			/// Valid only when a chunk exists and its hash code is positive; a zero or negative
			/// hash code counts as invalid.
			/// </summary>
			public bool IsValidate()
			{
				if (_chunk != null)
				{
					if (_chunk.GetHashCode() > 0)
						return true;
					else
						return false;
				}
				else
					return false;
			}

			public void Release()
			{
			}
		}
		// initcount:物体池初始化时创建的对象数量
		// capacity:允许存在的最大物体数量
		public ChunkPool(object param, int initcount, int capacity)
		{
			// Throws before building the pool when initcount is negative or capacity is below 1.
			if ((initcount < 0) || (capacity < 1) )
				throw (new Exception("Invalid parameter!"));

			_Chunks = new ObjectPool(typeof(ChunkObject), param, initcount, capacity);
		}

        public Chunk GetChunk()
		{
			return (Chunk)_Chunks.GetOne();
		}

		public int GetChunkFreeCount()
		{
			return _Chunks.FreeCount;
		}

		public int GetChunkActiveCount()
		{
			return _Chunks.ActiveCount;
		}

		public void FreeChunk(Chunk trunk)
		{
			_Chunks.FreeObject(trunk);
		}
    }
}
