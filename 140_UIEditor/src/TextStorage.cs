/*
 * IStorage over the local file system: url is used directly as a file path whose whole text is
 * read or overwritten.
 */
using System.IO;
using Autofac;
using Common.File;
using UIEditor.File;

namespace UIEditor
{
    [Register]
    public class TextStorage : IStorage
    {
        private IPathManager _pathManager;
        public TextStorage(IPathManager pathManager)
        {
            _pathManager = pathManager;
        }

        public string Read(string url)
        {
            return System.IO.File.ReadAllText(url);
        }

        public void Save(string url, string content)
        {
            System.IO.File.WriteAllText(url, content);
        }
    }    
}
