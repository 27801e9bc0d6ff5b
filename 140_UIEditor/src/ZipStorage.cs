/*
 * IStorage that keeps the content as a ui.dat file inside a zipped directory, delegating the file
 * access to an inner storage. Save writes ui.dat into the given directory and archives the
 * directory next to it with a .ui suffix. Read extracts an archive into a folder named after it
 * and reads ui.dat back. Errors go to the fail callback rather than the caller, and the success
 * callback receives the archive path.
 */
using System;
using System.IO;
using Common;

namespace UIEditor
{
    public class ZipStorage : IStorage
    {
        private readonly Action<string> _successCallback;
        private readonly Action<string> _failCallback;
        private readonly IZip _zip;
        private readonly IStorage _storage;

        public ZipStorage(IZip zip
            , IStorage storage
            , Action<string> successCallback = null
            , Action<string> failCallback = null)
        {

            if (zip == null)
                throw new ArgumentNullException("zip");

            if (storage == null)
                throw new ArgumentNullException("storage");

            _zip = zip;
            _storage = storage;
            _successCallback = successCallback;
            _failCallback = failCallback;
        }

        public string Read(string zipFilePath)
        {
            try
            {
                // Example: "D:/p/win.ui" extracts into "D:/p/win", and "D:/p/win/ui.dat" is then
                // read.
                string dirPath = Path.Combine(Path.GetDirectoryName(zipFilePath),Path.GetFileNameWithoutExtension(zipFilePath));
                _zip.Extract(zipFilePath, dirPath);

                string uidataFilePath = Path.Combine(dirPath, "ui.dat");
                string text = _storage.Read(uidataFilePath);
                
                if (_successCallback != null)
                    _successCallback(zipFilePath);

                return text;

            }
            catch (Exception e)
            {
                if (_failCallback != null)
                    _failCallback(e.Message);

                // Returns null on any failure, which SerializeCenter.Deserialize treats as nothing
                // to load.
                return null;
            }
        }

        public void Save(string directory, string content)
        {
            try
            {
                if (!Directory.Exists(directory))
                    throw new ApplicationException("directory<" + directory + "> not exist.");

                string uidataFilePath = Path.Combine(directory, "ui.dat");
                _storage.Save(uidataFilePath, content);

                // Example: directory "D:/p/win" gives the archive "D:/p/win.ui".
                string zipFilePath = directory + ".ui";
                _zip.Create(zipFilePath, directory);

                if (_successCallback != null)
                    _successCallback(zipFilePath);

            }
            catch (Exception e)
            {
                if (_failCallback != null)
                    _failCallback(e.Message);
            }
        }
    }

    
}
