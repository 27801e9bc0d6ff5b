/*
 * A lazily created singleton that writes and finds files in ResFactory's server-or-local cache
 * directory, whose path is read once on first access.
 */
using GarreLor;
using UnityEngine;

namespace EpubFactory
{
    public class EpubVideoCacheManager
    {
        static EpubVideoCacheManager _instance;
        public static EpubVideoCacheManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EpubVideoCacheManager();
                    _instance.Init();
                }
                return _instance;
            }
        }

        string _cacheDir = string.Empty;

        void Init()
        {
            _cacheDir = ResFactory.Instance.GetCachePath(CachePath.SERVER_OR_LOCAL_CACHE);
        }

        public string GetFilePath(string fileName)
        {
            // The path is plain concatenation, so the cache path needs a trailing separator for
            // fileName to land inside it; the file does not have to exist.
            return _cacheDir + fileName;
        }

        //判断是否存在
        public bool IsExistFile(string fileName)
        {
            return System.IO.File.Exists(_cacheDir + fileName);
        }

        /// <summary>
        /// 将文件写入到电子书缓存目录中
        /// </summary>
        /// <param name="content"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string CreateFile(byte[] content, string fileName)
        {
            string path = _cacheDir + fileName;
            // The bytes are written under the cache path, and that full path is returned.
            ByteHelper.WriteByteToFile(content, path);
            return path;
        }

    }
}
