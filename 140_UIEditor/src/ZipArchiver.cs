using Autofac;
using Common;
using ICSharpCode.SharpZipLib.Zip;

namespace UIEditor
{
    /// <summary>
    /// The IZip that ZipStorage and ComponentZip work through (none is held in the tree): a folder's files and
    /// subfolders into one zip, and back, over SharpZipLib.
    /// </summary>
    [Register(Singleton = true)]
    public class ZipArchiver : IZip
    {
        public void Create(string zipFileName, string sourceDirectory)
        {
            new FastZip().CreateZip(zipFileName, sourceDirectory, true, null);
        }

        public void Extract(string zipFileName, string targetDirectory)
        {
            new FastZip().ExtractZip(zipFileName, targetDirectory, null);
        }
    }
}
