/*
 * Queue contract for asset descriptions: add, remove, membership test and an Update step.
 */
namespace NAssetsDatabase
{
    internal interface IAssetQueue
    {
        void Add(IAssetDescription description);

        void Remove(IAssetDescription description);

        bool Contains(IAssetDescription description);

        void Update();
    }
}
