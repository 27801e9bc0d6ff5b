/*
 * Protobuf contract for one material's texture settings: IDs, name, JSON GUID, tiling, offset and
 * rotation.
 */
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class MaterialConfigData
    {
        [ProtoMember(1)]
        public uint uTextureID; //贴图id

        [ProtoMember(2)]
        public string strName; // 贴图名称
	
        [ProtoMember(3)]
        public string strJsonGuid;// json 的guid, new struct 只有guid

    
        /// <summary>
        /// Wire tags, not declaration order, define the format. uBaseTextureID uses tag 9, and
        /// renumbering any field breaks reading existing data.
        /// </summary>
        [ProtoMember(9)]
        public uint uBaseTextureID; // 基于贴图id

        [ProtoMember(4)]
        public float tillingX;

        [ProtoMember(5)]
        public float tillingY;

        [ProtoMember(6)]
        public float offsetX;

        [ProtoMember(7)]
        public float offsetY;

        [ProtoMember(8)]
        public float rotation;
    }
}
