/*
 * Keeps, for each asset description, the register holder it was bound through, in one dictionary
 * that Add, TryGetValue and Remove all share.
 */
using System.Collections.Generic;
using Autofac;

namespace NAssetsDatabase
{
    /// <summary>
    /// Which holder each description is bound through.
    /// </summary>
    [Register(Singleton = true)]
    internal class RegisterHolderManager : IRegisterHolderManager
    {
        private readonly Dictionary<IAssetDescription, IAssetRegisterHolder> _dict = new Dictionary<IAssetDescription, IAssetRegisterHolder>();

        public void Add(IAssetDescription description, IAssetRegisterHolder registHolder)
        {
            // The indexer overwrites, so adding a description twice keeps only the later holder; a
            // null description throws, as with any Dictionary key.
            _dict[description] = registHolder;
        }

        public bool TryGetValue(IAssetDescription description, out IAssetRegisterHolder value)
        {
            return _dict.TryGetValue(description, out value);
        }

        public void Remove(IAssetDescription description)
        {
            // Removing a description that was never added does nothing.
            _dict.Remove(description);
        }
    }
}
