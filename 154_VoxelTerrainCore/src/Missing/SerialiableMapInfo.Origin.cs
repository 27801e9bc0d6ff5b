using ProtoBuf;

namespace VoxelTerrainCore
{
    /// <summary>
    /// The map's first block (its extent's lower corner), which a map need not start at a chunk's edge for (a new
    /// voxel map starts 4 blocks below y 0): saved with the size so a loaded map has the extent it was saved with.
    /// A file without it starts at its lowest chunk.
    /// </summary>
    partial class SerialiableMapInfo
    {
        [ProtoMember(100)]
        public int? MinBlockX;
        [ProtoMember(101)]
        public int? MinBlockY;
        [ProtoMember(102)]
        public int? MinBlockZ;
    }
}
