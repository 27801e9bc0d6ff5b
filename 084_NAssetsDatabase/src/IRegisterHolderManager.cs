/*
 * Dictionary-style contract mapping an asset description to its IAssetRegisterHolder, with add,
 * try-get and remove.
 */
namespace NAssetsDatabase
{
    /// <summary>
    /// Just a mgr
    /// </summary>
    internal interface IRegisterHolderManager
    {
        void Add(IAssetDescription description, IAssetRegisterHolder registHolder);

        bool TryGetValue(IAssetDescription description, out IAssetRegisterHolder value);

        void Remove(IAssetDescription description);
    }
}
