/*
 * Exposes a single read-only root path.
 */
namespace NAssetsDatabase.NEditor
{
    public interface IPathManager
    {
        string Root
        {
            get;
        }
    }
}
