/*
 * Protobuf record of the map's textures: a table from byte index to texture info, and one from
 * string ID to block index. The static SMaterialInfo isn't serialized.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class SerialiableMaterialInfo
    {
        public static SerialiableMaterialInfo SMaterialInfo;
        [ProtoMember(1)]
        public Dictionary<byte, SerialiableTextureInfo> dicIndexTextureInfo;

        [ProtoMember(2)]
        public Dictionary<string, byte> dicIdBlockIndex;
    }
}
