/*
 * Predicate contract deciding whether a given file counts as an asset bundle.
 */
namespace NAssetsDatabase.Editor
{
    public interface IAssetFilter
    {
        bool IsAssetBundle(string file);
    }
}
