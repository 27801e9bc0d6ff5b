/*
 * Protobuf contract listing a material's textures by guid and by ID, together with blend and
 * repeat texture data; nTextureIDType is not a member, so deserialized objects keep its TextureID
 * initial value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RenderingPlugin;
using ProtoBuf;

namespace VoxelTerrainCore
{

    [ProtoContract]
    public class MaterialInfo
    {
        public enum TextureIDType
        {
            Guid = 0,
            JsonGuid = 1,
            TextureID = 2
        }

        public TextureIDType nTextureIDType = TextureIDType.TextureID;

        [ProtoMember(1)]
        public List<string> textureGuidList;

        [ProtoMember(2)]
        public List<BlendTextureData> listBlendTextureData;

        [ProtoMember(3)]
        public List<uint> listTextureID;

        [ProtoMember(4)]
        public List<RepeatTextureData> listRepeatTextureData;
    }
}
