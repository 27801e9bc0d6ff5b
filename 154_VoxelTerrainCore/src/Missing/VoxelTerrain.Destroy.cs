namespace VoxelTerrainCore
{
    // As HeightMapTerrain does: TerrainMgr.DestroyTerrain's listeners (PostDestroyed) hear when the voxel terrain's object is gone.
    public partial class VoxelTerrain
    {
        private void OnDestroy()
        {
            if (PostDestroyed != null)
            {
                PostDestroyed();
            }
        }
    }
}
