/*
 * Returns relative paths unchanged, leaving all other persistence behaviour to the
 * PathConvertDecorator base.
 */
namespace RallaTor.Scripts.Core.Persistence
{
    public class RootPathConvertDecorator : PathConvertDecorator, IRootPathConvertDecorator, IPersistence
    {
        public RootPathConvertDecorator(IPersistence persistence, IPersistenceDirectory persistenceDirectory) : 
            base(persistence, persistenceDirectory) { }

        protected override string ConvertRelativePath(string relativePath)
        {
            // No prefix is added, so "save/a.json" stays "save/a.json".
            return relativePath;
        }
    }
}
