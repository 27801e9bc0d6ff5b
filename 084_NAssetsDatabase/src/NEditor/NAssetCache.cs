/*
 * Keeps a local cache of asset files under the path manager's root, each paired with a JSON .metax
 * file, and indexes the metas in memory by meta file path. InitCache loads every meta the
 * directory traversal yields and registers OnAssetImportHandler with the importer. Later imports
 * copy files into the root, write a fresh meta, and add or replace its entry. Update, Remove and
 * Clear change both the disk and the dictionary. Keys pass through ReplacePath, so lookups match
 * whichever slash style the caller uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using NAssetsDatabase.Cache;
using NAssetsDatabase.Helper;
using NAssetsDatabase.NAssets;
using NAssetsDatabase.Serialize;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// 资源缓存完成数据初始化，副本的增删改查。
    /// 检测脏文档
    /// </summary>
    [Register(Singleton = true)]
    class NAssetCache : INAssetsCache
    {
        private readonly ISerializer _serializer;
        private readonly IPathManager _pathManager;
        private readonly INAssetImporter _assetImporter;
        /// <summary>
        /// Keys are absolute meta file paths with forward slashes, and values are the deserialized
        /// metas.
        /// </summary>
        private readonly Dictionary<string, IAssetMeta> _dicts  = new Dictionary<string, IAssetMeta>();

        public NAssetCache(IPathManager pathManager, ISerializer serializer, INAssetImporter assetImporter)
        {
            _serializer = serializer;
            _pathManager = pathManager;
            _assetImporter = assetImporter;
        }

        /// <summary>
        /// 数据池根目录
        /// </summary>
        public virtual string Root => _pathManager.Root;

        public IAssetMeta GetMetax(string absolutePath)
        {
            IAssetMeta ret = null;
            // Slashes are normalized before the lookup, so a backslashed path finds the same
            // entry; a miss returns null.
            _dicts.TryGetValue(ReplacePath(absolutePath), out ret);
            return ret;
        }

        /// <summary>
        /// 初始化缓存信息
        /// </summary>
        public void InitCache()
        {
            DirectoryInfo info = new DirectoryInfo(Root);
            DirectoryTraverse.Traverse(info, metaInfo =>
            {
                //读取meta配置文件，内部有资源文件。
                var metaFile = ReplacePath(metaInfo.FullName);
                var meta = _serializer.Deserialize<AssetMeta>(File.ReadAllText(metaFile));
                // Absolute paths are not serialized, so they are rebuilt from Root plus the stored
                // relative paths.
                meta.AbsolutePath = ReplacePath(Path.Combine(Root, meta.RelactivePath));
                meta.Asset.AbsolutePath = ReplacePath(Path.Combine(Root, meta.Asset.RelactivePath));
                // Dictionary.Add throws on a duplicate key, so InitCache expects an empty index
                // and a single call.
                _dicts.Add(metaFile, meta);
            });
            // Imports are routed into this cache only after InitCache has run.
            _assetImporter.OnAssetImportHandler = OnAssetImportHandler;
        }
        public List<IAssetMeta> ListAssetMetas => _dicts.Values.ToList();

        #region 添加资源文件
        private string Copy(string targetDir, string file)
        {
            if (!Directory.Exists(targetDir)) throw new DirectoryNotFoundException("targetDir");
            if (!File.Exists(file)) throw new FileNotFoundException("file");
            return CopySingleFile(targetDir, file);
        }

        private List<IAssetMeta> OnAssetImportHandler(string[] files)
        {
            List<IAssetMeta> metas = new List<IAssetMeta>();
            // Null or empty input returns an empty list.
            if(files == null||files.Length == 0)return metas;
            foreach (var item in files)
            {
                bool flagNew = false;
                var meta = Add(item, ref flagNew);
                // Only metas whose file was not already indexed are returned; re-importing an
                // existing file rewrites its meta but is not reported.
                if(flagNew)
                {
                    metas.Add(meta);
                }
            }
            return metas;
        }

        /// <summary>
        /// 加入资源文件
        /// </summary>
        /// <param name="assetfile"></param>
        public IAssetMeta Add(string assetfile,ref bool flagNew)
        {
            /*======替换路径参数========*/
            string copyFile = ReplacePath(Copy(Root, assetfile));

            /*======绝对路径========*/
            string metaFile = copyFile + ".metax";
            // A fresh meta is always built and written, so any atlas data stored earlier for the
            // same file is replaced by a meta without it.
            AssetMeta meta = new AssetMeta()
            {
                AbsolutePath = metaFile,
                RelactivePath = RelactivePath(metaFile),
                Asset = new AssetResource()
                {
                    AbsolutePath = copyFile,
                    RelactivePath = RelactivePath(copyFile)
                }
            };
            /*======序列化写文件========*/
            string metaContent = _serializer.Serialize(meta);
            File.WriteAllText(metaFile, metaContent);
            if (_dicts.ContainsKey(metaFile))
            {
                _dicts[metaFile] = meta;
            }
            else
            {
                // flagNew is only ever set to true, so callers must pass it in as false.
                flagNew = true;
                _dicts.Add(metaFile, meta);
            }

            return meta;
        }

        public void Update(string metafile, AssetAtlas atls)
        {
            // A null or default atlas is ignored and the file is left untouched.
            if (atls == null || atls.IsDefault) return;
            if (!File.Exists(metafile)) throw new FileNotFoundException("metafile");
            // The existence check uses the path as given, while the dictionary key uses the
            // slash-normalized form.
            metafile = ReplacePath(metafile);
            // Only metas already in the cache can be updated.
            if (!_dicts.ContainsKey(metafile)) throw new NotSupportedException("metafile");
            _dicts[metafile].Asset.Atlas = atls;
            string metaContent = _serializer.Serialize(_dicts[metafile] as AssetMeta);
            File.WriteAllText(metafile, metaContent);
        }
        #endregion

        /// <summary>
        /// 资产资源被卸载
        /// </summary>
        /// <param name="relactivemetafile"></param>
        public void Remove(string relactivemetafile)
        {
            IAssetMeta meta = null;
            // The argument is relative to Root; for example "img.png.metax" becomes
            // "Root/img.png.metax" after normalization.
            string metaFile = ReplacePath(Path.Combine(Root, relactivemetafile));
            _dicts.TryGetValue(metaFile, out meta);
            if (meta == null) return;
            // Both the meta file and the copied resource are deleted before the entry is dropped;
            // an unknown path does nothing.
            if (File.Exists(meta.AbsolutePath)) File.Delete(meta.AbsolutePath);
            if (File.Exists(meta.Asset.AbsolutePath)) File.Delete(meta.Asset.AbsolutePath);
            _dicts.Remove(metaFile);
           
        }

        public void Clear()
        {
            // Empties the cache directory through DirectoryTraverse, then the whole index.
            DirectoryTraverse.TraverseClear(new DirectoryInfo(Root));
            _dicts.Clear();
        }

        /// <summary>
        /// 复制文件，去重
        /// </summary>
        /// <param name="targetDir"></param>
        /// <param name="file"></param>
        /// <returns>新的副本文件</returns>
        private string CopySingleFile(string targetDir, string file)
        {
            string name, fullname;
            string filename = Path.GetFileName(file);
            if (filename != null)
            {
                string filenameWithoutCompression = Path.GetFileNameWithoutExtension(file);
                string compression = Path.GetExtension(file);
                fullname = Path.Combine(targetDir, filename);
                if (File.Exists(fullname))
                {
                    // A file with the same name and the same MD5 reuses the existing copy;
                    // different content starts a search over numbered names.
                    if (!Md5.IsFileSame(file, fullname))
                    {
                        int i = 1;
                        while (true) /*保证无限循环,总安全路径*/
                        {
                            // Tries name-1, name-2 and so on, reusing the first identical file or
                            // copying into the first free name. For example, a new photo.png whose
                            // content differs from both photo.png and photo-1.png is copied to
                            // photo-2.png.
                            name = filenameWithoutCompression + "-" + i + compression;
                            fullname = Path.Combine(targetDir, name);
                            if (File.Exists(fullname) && Md5.IsFileSame(file, fullname))
                            {
                                break;
                            }
                            if (!File.Exists(fullname))
                            {
                                File.Copy(file, fullname);
                                break;
                            }
                            i++;
                        }
                    }
                }
                else
                {
                    File.Copy(file, fullname);
                }
            }
            else
            {
                throw new ArgumentException("AssetDatabase Cache copy assetfile, Path.GetFileName is null or empty!");
            }
            // The returned path points at the copy holding this file's content, whether it was
            // reused or newly made.
            return ReplacePath(fullname);
        }

        /// <summary>
        /// 替换字符路径
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private string ReplacePath(string file)
        {
            return string.IsNullOrEmpty(file) ? file : file.Replace('\\', '/');
        }

        private string RelactivePath(string file)
        {
            // Requires file to start with Root followed by one separator; for Root "/c/AssetCache"
            // and "/c/AssetCache/a.png" this gives "a.png".
            return file.Substring(Root.Length + 1);
        }
    }
}
