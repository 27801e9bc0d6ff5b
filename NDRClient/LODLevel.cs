namespace Com.SydeVia.NDR
{
    /// <summary>
    /// Level of detail of a resource on the NDR service (084 keeps a copy of it as NAssetsDatabase.LODLevel).
    /// </summary>
    public enum LODLevel
    {
        Lod0 = 0,
        Lod1 = 1,
        Lod2 = 2,
    }
}
