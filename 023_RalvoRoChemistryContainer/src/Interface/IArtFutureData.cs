/*
 * Read-only contract exposing an ArtID string and an IsUpdate flag, both supplied by
 * implementations.
 */
namespace RalvoRo.ChemistryContainer.Interface
{
    /// <summary>
    /// 过滤数据存在的数据结构
    /// </summary>
    public interface IArtFutureData
    {
        string ArtID { get; }

        bool IsUpdate { get; }
    }

}
