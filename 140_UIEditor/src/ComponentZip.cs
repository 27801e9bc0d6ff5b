/*
 * Packs a directory into a zip archive tagged with a marker file, and unpacks such archives into a
 * folder named after that tag. Zip first writes a file into the directory, named with the prefix
 * plus BindId and holding BindId as text. It then has the IZip create the archive in the parent
 * directory, named BindId plus the extension. UnZip reads the tag back from the archive's marker
 * entry with SharpZipLib, extracts into a sibling folder of that name and deletes the extracted
 * marker. BindId must be set before Zip, because it names both the marker and the archive.
 */
using System;
using System.IO;
using Common;
using UICommon;

namespace UIEditor
{
    public class ComponentZip
    {
        public string BindId { get; set; }

        public string ZipFileExtension
        {
            get { return ".zip"; }
        }

        private string BindPrefix { get; } = "temp_";

        private Action<string> _successCallback;
        private Action<string> _failCallback;
        private readonly IZip _zip;


        public ComponentZip(IZip zip
            , Action<string> successCallback = null
            , Action<string> failCallback = null)
        {
            
            if (zip == null)
                throw new ArgumentNullException("zip");

            _zip = zip;
            _successCallback = successCallback;
            _failCallback = failCallback;
        }

        public void Zip(string sourceDirectory)
        {
            if (!Directory.Exists(sourceDirectory))
                throw new ApplicationException("sourceDirectory<" + sourceDirectory + "> not exist.");

            // The marker must exist before Create runs so that it is packed into the archive; Zip
            // leaves it in the source directory afterwards.
            Bind(sourceDirectory, BindId);

            string destFileFolder = GetZipFilePath(sourceDirectory);
            _zip.Create(destFileFolder, sourceDirectory);
        }

        public void UnZip(string sourceFilePath)
        {
            if (!System.IO.File.Exists(sourceFilePath))
                throw new ApplicationException("sourceFilePath<" + sourceFilePath + "> not exist.");

            var baseDir = Path.GetDirectoryName(sourceFilePath);
            if (string.IsNullOrEmpty(baseDir))
                throw new ArgumentNullException(baseDir);


            var bindDatum = GetBindData(sourceFilePath);
            // Example: "C:/work/abc.zip" holding "temp_abc" extracts into "C:/work/abc", and the
            // marker's copy there is then deleted.
            string destDirectory = Path.Combine(baseDir, bindDatum);

            _zip.Extract(sourceFilePath, destDirectory);

            var bindDataFile = Path.Combine(destDirectory, BindPrefix + bindDatum);
            if (System.IO.File.Exists(bindDataFile))
                System.IO.File.Delete(bindDataFile);
        }
        

        public string GetZipFilePath(string sourceDirectory)
        {
            var dirInfo = new DirectoryInfo(sourceDirectory);
            if (dirInfo.Parent == null)
                throw new ApplicationException("sourceDirectory has no parent.");

            // Cuts the last occurrence of the folder name out of the path to get the parent:
            // "C:/work/ui" with name "ui" leaves "C:/work/", and BindId "abc" then gives
            // "C:/work/abc.zip".
            string parentDir = sourceDirectory.Remove(sourceDirectory.LastIndexOf(dirInfo.Name, StringComparison.Ordinal), dirInfo.Name.Length);
            var zipFileName = BindId + ZipFileExtension;

            return Path.Combine(parentDir, zipFileName);
        }

        private void Bind(string sourceDirectory, string BindId)
        {
            string destFile = Path.Combine(sourceDirectory, BindPrefix + BindId);
            System.IO.File.WriteAllText(destFile, BindId);
        }

        /// <summary>
        /// The BindId that Zip wrote into the archive: the name of its marker entry without the prefix. An archive
        /// without a marker is not an editor file.
        /// </summary>
        public string GetBindData(string zipFileName)
        {
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipFileName))
            {
                foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
                {
                    // Only the file-name part of an entry is matched, so a marker inside a folder
                    // also counts; the first match wins.
                    var name = Path.GetFileName(entry.Name);
                    if (entry.IsFile && name.StartsWith(BindPrefix, StringComparison.Ordinal))
                        return name.Substring(BindPrefix.Length);
                }
            }
            throw new ArgumentException("zipFileName is not editor file.");
        }
    }

    
}
