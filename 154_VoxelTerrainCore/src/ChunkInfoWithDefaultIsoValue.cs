/*
 * Extends the chunk block format with a leading bool. When it is true, only one float isoValue
 * follows and the whole chunk is filled uniformly from it. When it is false, the per-block format
 * of ChunkInfo follows unchanged. Read, CopyDataToChunkData and Write each branch on the same
 * flag.
 */
using ProtoBuf;
using System.IO;
using VoxelTerrainCore.Utils;

namespace VoxelTerrainCore
{
    //建造时使用：定义一个chunk内block的isoValue全部都是defaultIsoValue，不需要存储所有的blockInfo。
    //这种方式用于 建造时（快速） 所用
    public class ChunkInfoWithDefaultIsoValue : ChunkInfo
    {
        public bool useDefaultIsoValue;
        public float defaultIsoValue;

        public override void Read(ByteArrayReader byteArrayBuilder)
        {
            useDefaultIsoValue = byteArrayBuilder.ReadBoolean();
            if (useDefaultIsoValue)
            {
                defaultIsoValue = byteArrayBuilder.ReadSingle();
                // Clearing the list means a reused instance does not keep blocks from an earlier
                // read.
                blockInfos = null;
            }
            else
            {
                // In the per-block case this value is reset to 1. CopyDataToChunkData does not use
                // it on that branch.
                defaultIsoValue = 1f;
                base.Read(byteArrayBuilder);
            }
        }

        // 知名block数据拷贝到输入块体数据中
        public override void CopyDataToChunkData(ChunkData chunkData)
        {
            if (useDefaultIsoValue)
            {
                chunkData.InitBlocksByDefault(defaultIsoValue);
            }
            else
            {
                base.CopyDataToChunkData(chunkData);
            }
        }

        public override void Write(BinaryWriter binaryWriter)
        {
            // The flag is written first because Read reads it before deciding which layout
            // follows.
            binaryWriter.Write(useDefaultIsoValue);
            if (useDefaultIsoValue)
            {
                binaryWriter.Write(defaultIsoValue);
            }
            else
            {
                base.Write(binaryWriter);
            }
        }
    }
}
