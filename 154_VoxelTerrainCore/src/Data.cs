/*
 * Keeps a single, lazily created registry of ChunkData, keyed by chunk x and z and then by chunk
 * y. Chunks are created, looked up, listed and released through it. It also caches per-y template
 * chunks, filled by AddDefaultChunkData from a ChunkData and copied into live chunks by
 * CopyDefaultChunkData, together with a vertex flag. isNeedSaveChunkData asks VoxelTerrain about
 * the blocks bordering a chunk. The per-block accessors index the dictionaries directly, so they
 * require the chunk to be registered.
 */
using UnityEngine;
using System.Collections.Generic;
using GameResource;
using ResourceManagement;
using ICSharpCode.SharpZipLib.Zip;
using ServerModule;

namespace VoxelTerrainCore
{
    public class Data
    {
        /// <summary>
        /// Outer key is (chunk x, chunk z) in a Vector2i, whose y field holds the chunk z; inner
        /// key is chunk y.
        /// </summary>
        private Dictionary<Vector2i, Dictionary<int, ChunkData>> m_dicChunkData = new Dictionary<Vector2i, Dictionary<int, ChunkData>>();

        internal CChunkMashDataManager chunkHighResMeshDataMeanager = new CChunkMashDataManager(2);

        //破坏的静态chunkdata
        private Dictionary<int, Block[,,]> _defaultChunkData = new Dictionary<int, Block[,,]>();
        /// <summary>
        /// Keyed by the same chunk y as _defaultChunkData; the two are written together.
        /// </summary>
        private Dictionary<int, bool> _defaultChunkHasVertex = new Dictionary<int, bool>();

        static Data _instance;
        private Data()
        {
            Init();
        }

        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards.
        /// </summary>
        public static Data GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Data();
            }
            return _instance;
        }

        private void Init()
        {
        }

        /// <summary>
        /// Empties the chunk registry and both template caches; chunkHighResMeshDataMeanager is not
        /// touched.
        /// </summary>
        public void Clear()
        {
			_defaultChunkData.Clear();
			_defaultChunkHasVertex.Clear();
			m_dicChunkData.Clear();
		}

        /// <summary>
        /// Returns null when either the column or the y entry is missing.
        /// </summary>
        public ChunkData GetChunkData(Vector3i v3iPos)
        {
            Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
            if (!m_dicChunkData.ContainsKey(chunkXZ))
            {
                return null;
            }
            if (!m_dicChunkData[chunkXZ].ContainsKey(v3iPos.y))
            {
                return null;
            }
            return m_dicChunkData[chunkXZ][v3iPos.y];
        }

        /// <summary>
        /// 检测需要保存的个data
        /// 本质就是保存chunk，只需要验证chunk即可
        /// </summary>
        /// <returns></returns>
        public bool isNeedSaveChunkData(Vector3i chunkPos)
        {
            // Tests the one-block shell just outside the chunk: with N blocks per axis, the loops
            // cover N + 2 positions per axis from blockPos - 1, and only boundary cells are
            // checked. Returns true at the first negative iso value found, and false when none is
            // negative.
            Vector3i blockPos = VoxelMap.ChunkPosToBlockPos(chunkPos);

            int sx = blockPos.x - 1;
            int ex = blockPos.x + VoxelMap.BlockNumPerAxisInAChunk + 1;
            int sy = blockPos.y - 1;
            int ey = blockPos.y + VoxelMap.BlockNumPerAxisInAChunk + 1;
            int sz = blockPos.z - 1;
            int ez = blockPos.z + VoxelMap.BlockNumPerAxisInAChunk + 1;

            for (int x = sx; x < ex; x++)
            {
                for (int y = sy; y < ey; y++)
                {
                    for (int z = sz; z < ez; z++)
                    {
                        // Skips the interior of the box and keeps only its outer layer, which lies
                        // in neighbouring chunks.
                        if (x == sx || y == sy || z == sz || x == ex - 1 || y == ey - 1 || z == ez - 1)
                        {
                            Vector3i v3iPosBlock = new Vector3i(x, y, z);
                            Vector3i v3iPosChunk = VoxelMap.BlockPosToChunkPos(v3iPosBlock);
                            Vector3i v3iLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(v3iPosBlock);
                            if (TerrainMap.GetInstance<VoxelTerrain>().GetBlockIsoValueNotCreate(v3iPosChunk, v3iLocalBlockPos) < 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public Dictionary<int, ChunkData> GetChunkDataAndYByXZ(Vector2i vectXZ)
        {
            if (m_dicChunkData.ContainsKey(vectXZ))
            {
                return m_dicChunkData[vectXZ];
            }
            return null;
        }

        /// <summary>
        /// Both lists are built in the same order, so index i of one matches index i of the other.
        /// </summary>
        public void GetAllChunkData(out List<ChunkData> allChunkData, out List<Vector3i> allChunkPos)
        {
            allChunkData = new List<ChunkData>();
            allChunkPos = new List<Vector3i>();

            foreach (var kv in m_dicChunkData)
            {
                Vector2i fPos = kv.Key;
                foreach (var kv2 in kv.Value)
                {
                    allChunkData.Add(kv2.Value);
                    allChunkPos.Add(new Vector3i(fPos.x, kv2.Key, fPos.y));
                }
            }
        }

        public void GetAllChunkPos(out List<Vector3i> allChunkPos)
        {
            allChunkPos = new List<Vector3i>();

            foreach (var kv in m_dicChunkData)
            {
                var fPos = kv.Key;
                foreach (var kv2 in kv.Value)
                {
                    allChunkPos.Add(new Vector3i(fPos.x, kv2.Key, fPos.y));
                }
            }
        }
		public bool IsConatinChunkData(Vector3i v3iPos)
		{
			Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
			if (!m_dicChunkData.ContainsKey(chunkXZ))
			{
				return false;
			}
			if (!m_dicChunkData[chunkXZ].ContainsKey(v3iPos.y))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns a copy of the y keys, or null when the column has no entry.
		/// </summary>
		public List<int> GetChunkDataYPosByXZ(int x, int z)
        {
            Vector2i chunkXZ = new Vector2i(x, z);
            if (m_dicChunkData.ContainsKey(chunkXZ))
            {
                return new List<int>(m_dicChunkData[chunkXZ].Keys);
            }
            return null;
        }

        /// <summary>
        /// If a ChunkData already exists at this position, a new unregistered object is returned
        /// and the stored one is left in place.
        /// </summary>
        public ChunkData CreateChunkData(Vector3i v3iPos)
        {
            ChunkData chunkData = new ChunkData();
            Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
            if (!m_dicChunkData.ContainsKey(chunkXZ))
            {
                m_dicChunkData[chunkXZ] = new Dictionary<int, ChunkData>();
            }
            if (!m_dicChunkData[chunkXZ].ContainsKey(v3iPos.y))
            {
                m_dicChunkData[chunkXZ].Add(v3iPos.y, chunkData);
            }
            return chunkData;
        }
        /// <summary>
        /// Removes only the y entry; an emptied x-z column stays in the outer map.
        /// </summary>
        public void ReleaseChunkData(Vector3i v3iPos)
        {
            Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
            if (!m_dicChunkData.ContainsKey(chunkXZ))
            {
                return;
            }
            if (!m_dicChunkData[chunkXZ].ContainsKey(v3iPos.y))
            {
                return;
            }
            m_dicChunkData[chunkXZ].Remove(v3iPos.y);
        }

        /// <summary>
        /// v3iPosBlock is the local position inside chunkData, passed on to InitBlock.
        /// </summary>
        public void SetBlock(ChunkData chunkData, Vector3i v3iPosBlock, float isoValue, int nTextureIndex)
        {
            chunkData.InitBlock(v3iPosBlock, isoValue, nTextureIndex);
            return;
        }

        /// <summary>
        /// The chunk must be registered, or the lookup throws. Non-zero blend bytes are added by
        /// texture index, so the implicit default yields {0: 255}. Add throws if dicTextures
        /// already holds one of those indices.
        /// </summary>
        public void UpdateTextureDict(Vector3i v3iPos, Vector3i v3iPosBlock, Dictionary<byte, byte> dicTextures)
        {
            Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
            var chunk = m_dicChunkData[chunkXZ][v3iPos.y];
            int blendColorListLength = chunk.GetBlendColorListLength(v3iPosBlock);
            for (byte i = 0; i < blendColorListLength; i++)
            {
                byte blendColor = chunk.GetBlendColor(v3iPosBlock, i);
                if (blendColor != 0)
                {
                    dicTextures.Add(i, blendColor);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when the chunk is not registered.
        /// </summary>
        public float GetBlockIsoValue(Vector3i v3iPos, Vector3i v3iPosBlock)
        {
            Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
            var chunk = m_dicChunkData[chunkXZ][v3iPos.y];
            return chunk.GetIsoValue(v3iPosBlock);
        }
        public bool TryGetIsoValue(Vector3i v3iPos, Vector3i v3iPosBlock, out float isoValue)
        {
            Vector2i chunkXZ = new Vector2i(v3iPos.x, v3iPos.z);
            var chunk = m_dicChunkData[chunkXZ][v3iPos.y];
            return chunk.TryGetIsoValue(v3iPosBlock, out isoValue);
        }

        /// <summary>
        /// The first template for a given y is kept and later calls are ignored. Each block is
        /// cloned into a new Block, so later edits to chunkData do not reach the template.
        /// </summary>
        public void AddDefaultChunkData(int chunkPosY, ChunkData chunkData, bool hasVertex)
        {
			if (_defaultChunkData.ContainsKey(chunkPosY))
            {
                return;
            }
            Block[,,] block = new Block[VoxelMap.BlockNumPerAxisInAChunk, VoxelMap.BlockNumPerAxisInAChunk, VoxelMap.BlockNumPerAxisInAChunk];
            for (int i = 0; i < VoxelMap.BlockNumPerAxisInAChunk; i++)
            {
                for (int j = 0; j < VoxelMap.BlockNumPerAxisInAChunk; j++)
                {
                    for (int k = 0; k < VoxelMap.BlockNumPerAxisInAChunk; k++)
                    {
                        Block cblock = new Block();
                        chunkData.CloneBlock(i, j, k, cblock);
                        block[i, j, k] = cblock;
                    }
                }
            }
			_defaultChunkData[chunkPosY] = block;
			_defaultChunkHasVertex[chunkPosY] = hasVertex;
		}

		/// <summary>
		/// Returns false when no template exists for this y. Otherwise each template block is
		/// cloned again before SetBlock, so the live chunk never holds the template's own Block
		/// objects.
		/// </summary>
		internal bool CopyDefaultChunkData(int chunkPosY, Chunk chunk)
        {
			if (!_defaultChunkData.ContainsKey(chunkPosY))
			{
                return false;
            }
			Block[,,] defaultBlock = _defaultChunkData[chunkPosY];

			for (int i = 0; i < VoxelMap.BlockNumPerAxisInAChunk; i++)
            {
                for (int j = 0; j < VoxelMap.BlockNumPerAxisInAChunk; j++)
                {
                    for (int k = 0; k < VoxelMap.BlockNumPerAxisInAChunk; k++)
                    {
                        Block block = new Block();
                        defaultBlock[i, j, k].CloneTo(block);
                        chunk.chunkData.SetBlock(i, j, k, block);
                    }
                }
            }

			// The vertex flag stored with the template is carried over together with the blocks.
			chunk.isHasVertex = _defaultChunkHasVertex[chunkPosY];
			return true;
		}

	}
}
