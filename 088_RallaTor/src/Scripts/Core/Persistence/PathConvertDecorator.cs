using System.IO;

namespace RallaTor.Scripts.Core.Persistence
{
    /// <summary>Stores data by a path relative to the store's root.</summary>
    public interface IPersistence
    {
        byte[] Load(string relativePath);
        void Save(string relativePath, byte[] data);
    }

    /// <summary>The sub-folder of the store that a part's data goes to.</summary>
    public interface IPersistenceDirectory
    {
        string Directory { get; }
    }

    /// <summary>A persistence whose paths are the store root's own.</summary>
    public interface IRootPathConvertDecorator : IPersistence
    {
    }

    /// <summary>
    /// Lays a persistence over another, converting each relative path before it is passed on: by default into the
    /// sub-folder the directory names.
    /// </summary>
    public class PathConvertDecorator : IPersistence
    {
        private readonly IPersistence _persistence;
        private readonly IPersistenceDirectory _directory;

        public PathConvertDecorator(IPersistence persistence, IPersistenceDirectory persistenceDirectory)
        {
            _persistence = persistence;
            _directory = persistenceDirectory;
        }

        protected virtual string ConvertRelativePath(string relativePath)
        {
            return Path.Combine(_directory.Directory, relativePath);
        }

        public byte[] Load(string relativePath) { return _persistence.Load(ConvertRelativePath(relativePath)); }

        public void Save(string relativePath, byte[] data) { _persistence.Save(ConvertRelativePath(relativePath), data); }
    }
}
