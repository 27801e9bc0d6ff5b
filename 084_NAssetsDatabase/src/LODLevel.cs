/*
 * Three level-of-detail values with explicit numbers from 0 to 2.
 */
namespace NAssetsDatabase
{
    /// <summary>
    /// 资源LOD等级
    /// </summary>
    public enum LODLevel
    {
        Lod0 =0,
        Lod1 =1,
        Lod2 =2,
    }
}
