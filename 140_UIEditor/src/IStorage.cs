/*
 * Declares reading and saving text content by url, plus an identity string.
 */
namespace UIEditor
{
    public interface IStorage
    {
        string Read(string url);
        void Save(string url, string content);
    }

    public interface IStorageIdentity
    {
        string Identity { get; set; }
       
    }
}
