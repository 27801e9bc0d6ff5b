/*
 * Protobuf record of a map's decorations: placed objects grouped by a ushort key, a table from
 * template GUID to a ushort number, and a current template ID.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class SerialiableDecorations
    {
        [ProtoMember(1)]
        public Dictionary<ushort, List<SerialiableDecorationObject>> dicDecorations;

        [ProtoMember(2)]
        public Dictionary<string, ushort> dicTemplates; // guid-> unique number

        [ProtoMember(3)]
        public ushort curTemplateID;
    }
}
