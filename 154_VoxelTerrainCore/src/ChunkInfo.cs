/*
 * Reads and writes a chunk's list of blocks in a fixed binary layout: an int count, then for each
 * block a float isoValue, an int texture index, and an int blend-colour byte count followed by
 * that many bytes. Read and Write mirror each other, so any change to field order must be made in
 * both. A count of zero stands for a null list. CopyDataToChunkData then places the decoded blocks
 * into a ChunkData by walking x, then y, then z.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.IO;
using VoxelTerrainCore.Utils;


namespace VoxelTerrainCore
{
    /*
        上层传入二进制数据，模块内部进行 反序列化，得到块体。
    */
    [ProtoContract(SkipConstructor = false)]
    public class ChunkInfo
    {
        // block层气泡的数组
        [ProtoMember(1)]
        public List<Block> blockInfos;

        /// <summary>
        /// The reader must be positioned at the block count. On return it sits just past the last
        /// block's blend bytes, so a caller can keep reading whatever follows.
        /// </summary>
        public virtual void Read(ByteArrayReader byteArrayBuilder)
        {
            int blockNum = byteArrayBuilder.ReadInt32();
            // block层无数据
            if (blockNum == 0)
            {
                // A zero count gives a null list rather than an empty one. Write emits 0 for both
                // null and empty lists, so either form round-trips to null.
                blockInfos = null;
                return;
            }

            blockInfos = new List<Block>();
            for (int i = 0; i < blockNum; i++)
            {
                Block block =  new Block();
                // 读取isovalue;
                block.isoValue = byteArrayBuilder.ReadSingle();
                
                // 读取TexturePartIndex;
                block.m_nTextureIndex = byteArrayBuilder.ReadInt32();

                // 读取blendcolor的值:byte数组；
                int num =  byteArrayBuilder.ReadInt32();
                // A zero length leaves blendColorList null, so an empty array written by Write is
                // read back as null.
                if (num != 0)
                {
                    block.blendColorList = new byte[num];
                    for (int k = 0; k < num; ++k)
                    {
                        byte value = byteArrayBuilder.ReadByte();
                        block.blendColorList[k] = value;
                    }
                }
                else
                {
                    block.blendColorList = null;
                }

                blockInfos.Add(block);
            }
        }

        // 知名block数据拷贝到输入块体数据中
        
        public virtual void CopyDataToChunkData(ChunkData chunkData)
        {
            // Nothing is copied when the list is null, which leaves chunkData as the caller
            // prepared it.
            if (blockInfos == null)
            {
                return;
            }

            Vector3i vPos = Vector3i.zero;
            int index = 0;
            // The z loop is innermost. With N blocks per axis and no null entries, list position
            // (x*N + y)*N + z holds block (x, y, z). For example, with N = 8, block (1, 2, 3)
            // comes from position 64 + 16 + 3 = 83. The list must hold an entry for each position
            // the loops reach.
            for (int x = 0; x < VoxelMap.BlockNumPerAxisInAChunk; ++x)
            {
                for (int y = 0; y < VoxelMap.BlockNumPerAxisInAChunk; ++y)
                {
                    for (int z = 0; z < VoxelMap.BlockNumPerAxisInAChunk; ++z)
                    {
                        Block block = blockInfos[index];
                        if (block != null)
                        {
                            vPos.x = x;
                            vPos.y = y;
                            vPos.z = z;

                            chunkData.SetBlock(vPos, block);

                            // next.
                            ++index;
                        }
                    }
                }
            }
        }

        // 序列化：
        public virtual void Write(BinaryWriter binaryWriter)
        {
            // Block的数量(int)
            int blockNum = 0;
            if (blockInfos != null)
            {
                blockNum = blockInfos.Count;
            }

            // The count is written even when it is zero, because Read always consumes this int
            // first and returns early on zero.
            binaryWriter.Write(blockNum);

            if (blockNum == 0)
            {
                return;
            }

            for (int i = 0; i < blockNum; ++i)
            {
                Block block = blockInfos[i];
                //Block的isovalue(float)
                binaryWriter.Write(block.isoValue);

                //Block的TexturePartIndex(int)
                binaryWriter.Write(block.m_nTextureIndex);

                //Block的_blendColor数组的元素个数
                int blendColorNum = 0;
                if (block.blendColorList != null)
                {
                    blendColorNum = block.blendColorList.Length;
                }

                // A null blend list is written as count 0, which Read turns back into null.
                binaryWriter.Write(blendColorNum);

                if (blendColorNum == 0)
                {
                    continue;
                }

                for (int j = 0; j < blendColorNum; ++j)
                {
                    byte value = block.blendColorList[j];
                    //Block的_blendColor数组的元素(byte)
                    binaryWriter.Write(value);
                }
            }
        }
    }
}
