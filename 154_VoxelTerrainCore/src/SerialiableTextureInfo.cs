/*
 * Protobuf record for one texture slot: its string ID, byte index, integer block type and the GUID
 * of its JSON data.
 */
using UnityEngine;
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class SerialiableTextureInfo
    {
        [ProtoMember(1)]
        public string textureID;

        [ProtoMember(2)]
        public byte textureIndex;

        [ProtoMember(3)]
        public int blockType; //方块类型

        [ProtoMember(4)]
        public string jsonGuid; //保存贴图数据guid
    }
}
