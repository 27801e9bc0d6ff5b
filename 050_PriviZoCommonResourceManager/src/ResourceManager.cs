/*
 * Keeps a process-wide, reference-counted registry of assets built from image files, ordinary
 * files, directories and byte arrays. Each Add* method calls the matching Get* method, which
 * derives a unique ID (usually a content hash plus lowercase extension). If that ID is already
 * registered, the Get* method returns the registered instance; otherwise it copies the source into
 * the temp directory under that ID and builds a new asset. AddResourceAsset then registers the
 * asset with a count of 1, or raises the existing count. ReduceResourceAsset lowers a count and,
 * at zero, disposes the asset, unregisters it and deletes its temp copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System;

namespace PriviZo.Common.ResourceManager
{
    /// <summary>
    /// 资源管理器
    /// </summary>
    public class ResourceManager
    {
        #region 属性
        private static ResourceManager instance = null;
        private static object locker = new object();
        public static ResourceManager Instance
        {
            get
            {
                // This is a lazily created singleton; the null check is repeated inside the lock
                // so two threads racing on first access still create only one instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ResourceManager();
                        }
                    }
                }

                return instance;
            }
        }

        //资源资产集合
        private List<ResourceAsset> listResourceAssets = new List<ResourceAsset>();

        //缓存目录路径
        private string tempDirectoryPath = string.Empty;
        /// <summary>
        /// This is the root where copies and converted images are written, and asset IDs become
        /// file names inside it. Changing it affects only assets created afterwards, because each
        /// asset is constructed with a full path already combined from it.
        /// </summary>
        public string TempDirectoryPath
        {
            get
            {
                return tempDirectoryPath;
            }
            set
            {
                tempDirectoryPath = value;
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        private ResourceManager()
        {
            // Builds LocalApplicationData\product name\temp. Nothing here creates the directory,
            // so it must exist before the Get* methods write into it; otherwise their copy or
            // write throws and the exception is logged.
            string companyDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.productName);
            tempDirectoryPath = Path.Combine(companyDirectoryPath, "temp");
        }
        #endregion

        #region 转换图片的格式
        /// <summary>
        /// 更改图片的格式
        /// </summary>
        /// <param name="filePath">原来的图片路径</param>
        /// <param name="destPath">更改后存放的图片路径</param>
        /// <param name="newFileExtension">新的文件后缀</param>
        /// <returns></returns>
        public bool ConvertImageExtension(string filePath, string destPath, string newFileExtension)
        {
            bool isSuccess = false;

            // All three strings must be non-empty and the source must exist; otherwise nothing is
            // written and false is returned. Exceptions from loading or saving are not caught
            // here.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath) && !string.IsNullOrEmpty(newFileExtension) && !string.IsNullOrEmpty(destPath))
            {
                Image image = Image.FromFile(filePath);
                ImageFormat newFormat = ImageFormat.Png;
                // Matching is exact and case-sensitive, so any other extension, such as ".jpeg" or
                // ".PNG", falls to the default and is saved as PNG.
                switch (newFileExtension)
                {
                    case ".png":
                        newFormat = ImageFormat.Png;
                        break;
                    case ".jpg":
                        newFormat = ImageFormat.Jpeg;
                        break;
                    case ".wmf":
                        newFormat = ImageFormat.Wmf;
                        break;
                    case ".bmp":
                        newFormat = ImageFormat.Bmp;
                        break;
                    case ".gif":
                        newFormat = ImageFormat.Gif;
                        break;
                    default:
                        break;
                }

                image.Save(destPath, newFormat);
                image.Dispose();
                // True means Save returned without throwing; it is set only after the image has
                // been written and disposed.
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 更改图片的格式
        /// </summary>
        /// <param name="imageBytes">原来的图片数据</param>
        /// <param name="newFileExtension">新的文件后缀</param>
        /// <returns></returns>
        public byte[] ConvertImageExtension(byte[] imageBytes, string newFileExtension)
        {
            byte[] newImageBytes = null;

            // Null or empty input returns null.
            if (imageBytes != null && imageBytes.Length > 0)
            {
                using (MemoryStream ms = new MemoryStream(imageBytes))
                {
                    // The source stream stays open until after the image is disposed, as GDI+
                    // images read from a stream require.
                    Image image = Image.FromStream(ms);
                    ImageFormat newFormat = ImageFormat.Png;
                    // This uses the same mapping as the file overload: unmatched or differently
                    // cased extensions are encoded as PNG.
                    switch (newFileExtension)
                    {
                        case ".png":
                            newFormat = ImageFormat.Png;
                            break;
                        case ".jpg":
                            newFormat = ImageFormat.Jpeg;
                            break;
                        case ".wmf":
                            newFormat = ImageFormat.Wmf;
                            break;
                        case ".bmp":
                            newFormat = ImageFormat.Bmp;
                            break;
                        case ".gif":
                            newFormat = ImageFormat.Gif;
                            break;
                        default:
                            break;
                    }

                    using (MemoryStream ms2 = new MemoryStream())
                    {
                        image.Save(ms2, newFormat);
                        newImageBytes = new byte[ms2.Length];
                        // ToArray copies the whole encoded stream, so the result's length equals
                        // ms2.Length.
                        newImageBytes = ms2.ToArray();
                    }
                    image.Dispose();
                }
            }

            return newImageBytes;
        }
        #endregion

        #region 添加资源资产
        //添加图片资源资产
        public ResourceAsset AddImageAsset(string resPath, string uniqueIdForce = "")
        {
            // Returns the already registered asset with its count raised, or a new one registered
            // at count 1. If the lookup failed it returns null and nothing is registered.
            ResourceAsset resAsset = GetImageAsset(resPath, uniqueIdForce);
            AddResourceAsset(resAsset);

            return resAsset;
        }

        //添加图片资源资产
        public ResourceAsset AddImageAsset(byte[] bytes, string extension, string uniqueIdForce = "")
        {
            // The ID comes from the bytes' hash and the extension, so identical content added
            // twice shares one asset.
            ResourceAsset resAsset = GetImageAsset(bytes, extension);
            AddResourceAsset(resAsset);

            return resAsset;
        }

        //添加文件资源资产
        public ResourceAsset AddFileAsset(string resPath, string uniqueIdForce = "")
        {
            // Uses the same register-or-increment flow as AddImageAsset, without format
            // conversion.
            ResourceAsset resAsset = GetFileAsset(resPath, uniqueIdForce);
            AddResourceAsset(resAsset);

            return resAsset;
        }

        //添加目录资源资产
        public ResourceAsset AddDirectoryAsset(string resPath, string uniqueIdForce = "")
        {
            // Directory IDs come from the path text, not the contents, so re-adding the same path
            // raises the count of one asset.
            ResourceAsset resAsset = GetDirectoryAsset(resPath, uniqueIdForce);
            AddResourceAsset(resAsset);

            return resAsset;
        }
        //添加内存资源资产
        public ResourceAsset AddMemoryAsset(byte[] bytes, string extension = "")
        {
            // Nothing is written to disk for memory assets; registration works the same way as for
            // the other kinds.
            ResourceAsset resAsset = GetMemoryAsset(bytes, extension);
            AddResourceAsset(resAsset);

            return resAsset;
        }
        #endregion

        #region 文件散列
        /// <summary>
        /// Hashes the file's contents with the default algorithm chosen by HashAlgorithm.Create()
        /// and returns uppercase hex without separators; for example, bytes 0A and FF become
        /// "0AFF". FileMode.Open throws if the file is missing, and nothing here catches it, so
        /// callers rely on their own try blocks.
        /// </summary>
        public string GetFileHashCode(string filePath)
        {
            string fileHash = string.Empty;

            using (HashAlgorithm hashService = HashAlgorithm.Create())
            {
                //FileMode.Open 若文件存在打开文件，文件不存在失败
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))//System.IO.FileShare 指定对File对象进行操作时用户具有的权限。
                {
                    byte[] bytesHash = hashService.ComputeHash(fs);//内存文件流
                    fileHash = BitConverter.ToString(bytesHash).Replace("-", string.Empty);//散列值 FF-FF-FF替换后为 FFFFFF
                }
            }

            return fileHash;
        }

        //字节散列
        public string GetBytesHashCode(byte[] bytes)
        {
            string hashValue = string.Empty;
            // Unlike GetFileHashCode, this method logs failures such as null input and returns an
            // empty string instead of throwing.
            try
            {
                //SHA = （Secure Hash Algorithm）安全散列算法
                //SHA1 - 返回 160 位的哈希值 SHA256 - 返回 256 位的哈希值 SHA384 - 返回 384 位的哈希值 SHA512 - 返回 512 位的哈希值
                using (HashAlgorithm sha = HashAlgorithm.Create())//用于创建默认的 SHA-1 实现的静态方法。HashAlgorithm 用于计算数据块的哈希值。可以根据 System.Security.Cryptography.SHA1.Create 方法实现的哈希算法提供哈希值。
                {
                    byte[] hashBytes = sha.ComputeHash(bytes);

                    //BitConverter 将基本数据类型转换为字节数组，以及将字节数组转换为基本数据类型
                    hashValue = BitConverter.ToString(hashBytes).Replace("-", string.Empty);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
            }

            return hashValue;
        }
        #endregion

        #region 遍历文件目录
        /// <summary>
        /// 获取文件夹下的文件列表
        /// </summary>
        /// <param name="directoryPath">文件目录路径</param>
        /// <param name="containChildDirectory">是否递归获取子目录的文件</param>
        public List<string> GetDirecotryFiles(string directoryPath, bool containChildDirectory = true)
        {
            // Never returns null: a null, empty or missing directory yields an empty list.
            List<string> files = new List<string>();
            if (!string.IsNullOrEmpty(directoryPath) && Directory.Exists(directoryPath))
            {
                //获取文件目录中的所有文件
                string[] currenDirFiles = Directory.GetFiles(directoryPath);
                // Files of this directory come first, then the files of each subdirectory,
                // depth-first, in the order GetDirectories returns them.
                if (currenDirFiles != null && currenDirFiles.Length > 0)
                {
                    for (int i = 0; i < currenDirFiles.Length; i++)
                    {
                        // Contains scans the whole list, so each insertion costs time linear in
                        // the result size; duplicate paths are skipped.
                        if (!files.Contains(currenDirFiles[i]))
                        {
                            files.Add(currenDirFiles[i]);
                        }
                    }
                }

                if (containChildDirectory)
                {
                    //获取文件目录中的所有子目录
                    string[] childrenDirectorys = Directory.GetDirectories(directoryPath);
                    if (childrenDirectorys != null && childrenDirectorys.Length > 0)
                    {
                        for (int i = 0; i < childrenDirectorys.Length; i++)
                        {
                            // The recursion passes containChildDirectory through, and it is true
                            // on this path, so the whole tree below is walked.
                            List<string> childrenFiles = GetDirecotryFiles(childrenDirectorys[i], containChildDirectory);//递归遍历子目录文件
                            if (childrenFiles != null && childrenFiles.Count > 0)
                            {
                                for (int j = 0; j < childrenFiles.Count; j++)
                                {
                                    if (!files.Contains(childrenFiles[j]))
                                    {
                                        files.Add(childrenFiles[j]);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return files;
        }
        #endregion

        #region 对资源的操作
        /// <summary>
        /// 是否包含资源资产
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <returns></returns>
        private bool ContainResourceAsset(string uniqueId)
        {
            bool isContain = false;

            // This is a linear scan by exact, case-sensitive ID; a null or empty ID is reported as
            // absent without taking the lock.
            if (!string.IsNullOrEmpty(uniqueId))
            {
                // Every method that touches the list locks this same object, so lookups never
                // interleave with additions or removals.
                lock (listResourceAssets)
                {
                    try
                    {
                        for (int i = 0; i < listResourceAssets.Count; i++)
                        {
                            if (listResourceAssets[i].UniqueId == uniqueId)
                            {
                                isContain = true;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                    }
                }
            }

            return isContain;
        }

        //添加资源资产
        private void AddResourceAsset(ResourceAsset resAsset)
        {
            // Null input, which comes from a failed Get* call, is ignored.
            if (resAsset != null)
            {
                lock (listResourceAssets)
                {
                    try
                    {
                        ResourceAsset foundResAsset = null;
                        // Duplicates are detected by ID, not by reference: a different instance
                        // with an already registered ID is not stored, and the registered one gets
                        // the increment instead.
                        for (int i = 0; i < listResourceAssets.Count; i++)
                        {
                            if (listResourceAssets[i].UniqueId == resAsset.UniqueId)
                            {
                                foundResAsset = listResourceAssets[i];
                                break;
                            }
                        }

                        if (foundResAsset == null)
                        {
                            // A new entry starts at 1, whatever count the instance carried before.
                            resAsset.RefCount = 1;
                            listResourceAssets.Add(resAsset);
                        }
                        else
                        {
                            // When a Get* method returned the registered instance itself, this
                            // increments that same object, so the count rises by one per Add call.
                            foundResAsset.RefCount++;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                    }
                }
            }
        }

        //添加资源资产
        public void AddResourceAsset(string uniqueId)
        {
            if (!string.IsNullOrEmpty(uniqueId))
            {
                lock (listResourceAssets)
                {
                    try
                    {
                        // Only an asset already in the list is incremented; an unknown ID is
                        // silently ignored, so this method never creates an entry.
                        for (int i = 0; i < listResourceAssets.Count; i++)
                        {
                            ResourceAsset resAsset = listResourceAssets[i];
                            if (resAsset != null && resAsset.UniqueId == uniqueId)
                            {
                                resAsset.RefCount++;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                    }
                }
            }
        }

        //减少资源资产
        public void ReduceResourceAsset(string uniqueId)
        {
            if (!string.IsNullOrEmpty(uniqueId))
            {
                lock (listResourceAssets)
                {
                    try
                    {
                        for (int i = 0; i < listResourceAssets.Count; i++)
                        {
                            ResourceAsset resAsset = listResourceAssets[i];
                            if (resAsset != null && resAsset.UniqueId == uniqueId)
                            {
                                // Each call undoes one Add. For example, after two AddFileAsset
                                // calls for the same content the count is 2; the first Reduce
                                // leaves 1, and the second reaches 0 and triggers cleanup.
                                resAsset.RefCount--;
                                if (resAsset.RefCount <= 0)
                                {
                                    //资源
                                    resAsset.Dispose();
                                    // Removal happens before file deletion, so the asset is
                                    // already unregistered even if deletion then fails; deletion
                                    // errors are swallowed without logging. The break right after
                                    // keeps the loop from continuing over the modified list.
                                    listResourceAssets.Remove(resAsset);

                                    //删除文件
                                    try
                                    {
                                        // FileAsset is checked before DirectoryAsset, so a
                                        // GifAsset, being a FileAsset, has its single file
                                        // deleted. Assets that are neither a FileAsset nor a
                                        // DirectoryAsset have nothing deleted.
                                        if (resAsset is EntityAsset)
                                        {
                                            if (resAsset is FileAsset)
                                            {
                                                string filePath = (resAsset as FileAsset).ResPath;
                                                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                                                {
                                                    // Deletes the file at ResPath, which for assets
                                                    // built by this class is the copy under the temp
                                                    // directory, not the caller's source.
                                                    File.Delete(filePath);
                                                }
                                            }
                                            else if (resAsset is DirectoryAsset)
                                            {
                                                string filePath = (resAsset as DirectoryAsset).ResPath;
                                                if (!string.IsNullOrEmpty(filePath) && Directory.Exists(filePath))
                                                {
                                                    // The recursive delete removes the entire copied
                                                    // tree.
                                                    Directory.Delete(filePath, true);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                    }
                }
            }
        }
        #endregion

        #region 获取资源资产
        //获取资源资产
        public ResourceAsset GetResourceAsset(string uniqueId)
        {
            ResourceAsset resAsset = null;

            // Returns the registered instance without changing its count, or null when the ID is
            // empty or unknown.
            if (!string.IsNullOrEmpty(uniqueId))
            {
                lock (listResourceAssets)
                {
                    try
                    {
                        for (int i = 0; i < listResourceAssets.Count; i++)
                        {
                            if (listResourceAssets[i].UniqueId == uniqueId)
                            {
                                resAsset = listResourceAssets[i];
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                    }
                }
            }

            return resAsset;
        }

        //获取资源资产
        public ResourceAsset GetResourceAssetByPath(string resPath)
        {
            ResourceAsset resAsset = null;

            if (!string.IsNullOrEmpty(resPath))
            {
                lock (listResourceAssets)
                {
                    try
                    {
                        for (int i = 0; i < listResourceAssets.Count; i++)
                        {
                            // Only EntityAsset entries are considered, compared by exact string on
                            // ResPath. For assets created here that is the temp path, so an
                            // original source path matches only if it already was that temp path.
                            if (listResourceAssets[i] is EntityAsset)
                            {
                                if ((listResourceAssets[i] as EntityAsset).ResPath == resPath)
                                {
                                    resAsset = listResourceAssets[i];
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                    }
                }
            }

            return resAsset;
        }

        //获取图片资源资产
        public ResourceAsset GetImageAsset(string resPath, string uniqueIdForce = "")
        {
            ResourceAsset resAsset = null;
            // A missing or empty path logs a message and returns null. Any exception below,
            // including a failed conversion, hash or copy, is logged and also leaves the result
            // null.
            if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                try
                {
                    string uniqueId = string.Empty;
                    string fileExtension = Path.GetExtension(resPath);
                    // WMF and BMP files are first re-encoded to PNG in the temp directory under
                    // the original base name, and the ID becomes the converted file's hash plus
                    // ".png"; on this branch the ID never comes from uniqueIdForce. For example,
                    // logo.BMP is written as temp\logo.png, then copied below to temp\<hash>.png.
                    if (!string.IsNullOrEmpty(fileExtension) && (fileExtension.ToLower() == ".wmf" || fileExtension.ToLower() == ".bmp"))//特殊图片先转为PNG
                    {
                        string destPath = Path.Combine(TempDirectoryPath, Path.GetFileNameWithoutExtension(resPath) + ".png");
                        bool isSuccess = ConvertImageExtension(resPath, destPath, ".png");
                        string convertFileHashCode = GetFileHashCode(destPath);

                        //使用新路径
                        resPath = destPath;

                        //更新唯一ID
                        uniqueId = convertFileHashCode + ".png";
                    }
                    else
                    {
                        // Other formats use the caller's ID when one is given, else the content
                        // hash plus the lowercased extension; for example, Photo.JPG becomes
                        // <hash>.jpg.
                        uniqueId = uniqueIdForce;//如果外部是参数直接复制
                        if (string.IsNullOrEmpty(uniqueId))
                        {
                            //唯一标示符采用文件Hash，外部也可指定
                            string fileHashCode = GetFileHashCode(resPath);
                            uniqueId = fileHashCode + Path.GetExtension(resPath).ToLower();
                        }
                    }


                    // An ID that is already registered short-circuits everything: no copy is made
                    // and the registered instance is returned as is.
                    if (ContainResourceAsset(uniqueId))
                    {
                        //获取资源
                        resAsset = GetResourceAsset(uniqueId);
                    }
                    else
                    {
                        // The ID doubles as the temp file name, so a forced ID must be a valid
                        // file name.
                        string desPath = Path.Combine(TempDirectoryPath, uniqueId);
                        // An existing file with that name is reused without comparing contents.
                        // The path check avoids copying a file onto itself when the source already
                        // is that temp file.
                        if (!File.Exists(desPath) && resPath != desPath)
                        {
                            File.Copy(resPath, desPath);//创建一个一样的文件，名字是 uniqueId
                        }

                        //资源
                        if (Path.GetExtension(resPath).ToLower() == ".gif")
                        {
                            // The asset type is chosen from the lowercased extension: ".gif" gives
                            // a GifAsset, and anything else gives a TextureAsset.
                            resAsset = new GifAsset(uniqueId, desPath);
                        }
                        else
                        {
                            resAsset = new TextureAsset(uniqueId, desPath);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                }
            }
            else
            {
                Debug.Log(string.Format("AddImageAsset fail resPath {0} not Exist", resPath));
            }

            return resAsset;
        }

        //获取图片资源资产
      public ResourceAsset GetImageAsset(byte[] bytes, string extension)
        {
            ResourceAsset resAsset = null;
            // Requires non-empty bytes and a non-empty extension; otherwise it logs a message and
            // returns null.
            if (bytes != null && bytes.Length > 0 && !string.IsNullOrEmpty(extension))
            {
                try
                {
                    string uniqueId = string.Empty;
                    string convertFileHashCode = string.Empty;
                    // Extensions are accepted with or without the dot, so "png" becomes ".png".
                    if (!extension.StartsWith("."))
                    {
                        extension = "." + extension;
                    }
                    // WMF and BMP bytes are converted to PNG before hashing, so the ID and the
                    // stored bytes both describe the PNG.
                    if (!string.IsNullOrEmpty(extension) && (extension.ToLower() == ".wmf" || extension.ToLower() == ".bmp"))//特殊图片先转为PNG
                    {
                        bytes = ConvertImageExtension(bytes, ".png");
                        convertFileHashCode = GetBytesHashCode(bytes);
                        uniqueId = convertFileHashCode + ".png";
                    }
                    else
                    {
                        convertFileHashCode = GetBytesHashCode(bytes);
                        // Here the extension keeps the caller's casing, so "GIF" and "gif" produce
                        // different IDs.
                        uniqueId = convertFileHashCode + extension;
                    }

                    if (ContainResourceAsset(uniqueId))
                    {
                        //获取资源
                        resAsset = GetResourceAsset(uniqueId);
                    }
                    else
                    {
                        string desPath = Path.Combine(TempDirectoryPath, uniqueId);
                        // Unlike the path overload, this writes every time, replacing any existing
                        // file with the same name.
                        File.WriteAllBytes(desPath, bytes);

                        //资源
                        if (extension == ".gif")
                        {
                            // Reached only for exactly ".gif", because the comparison is
                            // case-sensitive; ".GIF" produces a TextureAsset.
                            resAsset = new GifAsset(uniqueId, desPath);
                        }
                        else
                        {
                            resAsset = new TextureAsset(uniqueId, desPath);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                }
            }
            else
            {
                Debug.Log(string.Format("AddImageAsset fail bytes is null or empty"));
            }

            return resAsset;
        }

        //获取文件资源资产
        public ResourceAsset GetFileAsset(string resPath, string uniqueIdForce = "")
        {
            ResourceAsset resAsset = null;
            if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                try
                {
                    // Follows the same flow as the image path overload but without format
                    // conversion or type selection: every result is a FileAsset on a copy named by
                    // its ID.
                    string uniqueId = uniqueIdForce;//如果外部是参数直接复制
                    if (string.IsNullOrEmpty(uniqueId))
                    {
                        //唯一标示符采用文件Hash，外部也可指定
                        string fileHashCode = GetFileHashCode(resPath);
                        uniqueId = fileHashCode + Path.GetExtension(resPath).ToLower();
                    }


                    if (ContainResourceAsset(uniqueId))
                    {
                        //获取资源
                        resAsset = GetResourceAsset(uniqueId);
                    }
                    else
                    {
                        string desPath = Path.Combine(TempDirectoryPath, uniqueId);
                        // The same reuse rule applies: an existing temp file with this ID is kept
                        // as is.
                        if (!File.Exists(desPath) && resPath != desPath)
                        {
                            File.Copy(resPath, desPath);//创建一个一样的文件，名字是 uniqueId
                        }

                        //资源
                        resAsset = new FileAsset(uniqueId, desPath);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                }
            }
            else
            {
                Debug.Log(string.Format("AddFileAsset fail resPath {0} not Exist", resPath));
            }

            return resAsset;
        }

        //获取目录资源资产
        public ResourceAsset GetDirectoryAsset(string resPath, string uniqueIdForce = "")
        {
            ResourceAsset resAsset = null;
            if (!string.IsNullOrEmpty(resPath) && Directory.Exists(resPath))
            {
                try
                {
                    string uniqueId = uniqueIdForce;//如果外部是参数直接复制
                    if (string.IsNullOrEmpty(uniqueId))
                    {
                        //唯一标示符采用文件路径Hash获取，外部也可指定
                        Byte[] textByte = System.Text.Encoding.Default.GetBytes(resPath);
                        // The default ID is the hash of the path text encoded with the system
                        // default code page, with no extension. The same directory spelled
                        // differently, by case or a trailing separator, gets a different ID, and
                        // the contents are not considered.
                        string dirPathHashCode = GetBytesHashCode(textByte);
                        uniqueId = dirPathHashCode;
                    }

                    if (ContainResourceAsset(uniqueId))
                    {
                        //获取资源
                        resAsset = GetResourceAsset(uniqueId);
                    }
                    else
                    {
                        string desPath = Path.Combine(TempDirectoryPath, uniqueId);
                        // The copy runs even when the target directory exists; CopyFilesByDir then
                        // adds only the files missing there.
                        CopyFilesByDir(resPath, desPath);//创建一个一样的目录，名字是 uniqueId
                        //资源
                        resAsset = new DirectoryAsset(uniqueId, desPath);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                }
            }
            else
            {
                Debug.Log(string.Format("AddDirectoryAsset fail resPath {0} not Exist", resPath));
            }

            return resAsset;
        }

        //系统文件的复制不支持目录，此处递归复制目录
        private void CopyFilesByDir(string srcDir, string destDir)
        {
            // Nothing happens for empty arguments, identical paths or a missing source.
            if (!string.IsNullOrEmpty(srcDir) && !string.IsNullOrEmpty(destDir) && srcDir != destDir)
            {
                DirectoryInfo srcDirInfo = new DirectoryInfo(srcDir);
                DirectoryInfo destDirInfo = new DirectoryInfo(destDir);
                if (srcDirInfo.Exists)//源目录存在
                {
                    if (!destDirInfo.Exists)//目的目录不存在
                    {
                        destDirInfo.Create();//创建
                    }

                    //获取文件
                    FileInfo[] srcFiles = srcDirInfo.GetFiles();
                    if (srcFiles != null)
                    {
                        string destFileName = string.Empty;
                        for (int i = 0; i < srcFiles.Length; i++)
                        {
                            // Paths are joined with a backslash, which is the Windows separator.
                            destFileName = destDirInfo.FullName + @"\" + srcFiles[i].Name;//连接路径
                            // A file already present at the destination is left untouched, so an
                            // existing copy is never refreshed, even if its contents differ.
                            if (!File.Exists(destFileName) && (srcFiles[i].FullName != destFileName))
                            {
                                File.Copy(srcFiles[i].FullName, destFileName, true);//复制文件 
                            }
                        }
                    }

                    //获取目录
                    DirectoryInfo[] srcDirs = srcDirInfo.GetDirectories();
                    if (srcDirs != null)
                    {
                        for (int i = 0; i < srcDirs.Length; i++)
                        {
                            // Each recursive call builds the matching subdirectory, creating it on
                            // entry if it is absent.
                            CopyFilesByDir(srcDirs[i].FullName, destDirInfo.FullName + @"\" + srcDirs[i].Name);//递归调用创建目录
                        }
                    }
                }
            }
        }

        //获取内存资源资产
        public ResourceAsset GetMemoryAsset(byte[] bytes, string extension = "")
        {
            ResourceAsset resAsset = null;
            // Null or empty bytes return null without logging.
            if (bytes != null && bytes.Length > 0)
            {
                try
                {
                    //唯一标示符采用数据Hash
                    string byteHashCode = GetBytesHashCode(bytes);
                    string uniqueId = byteHashCode;
                    // Without an extension the ID is the bare hash; with one, the extension is
                    // lowercased and dotted, so "PNG" gives <hash>.png.
                    if (!string.IsNullOrEmpty(extension))
                    {
                        if (!extension.StartsWith("."))
                        {
                            extension = "." + extension;
                        }
                        uniqueId += extension.ToLower();
                    }

                    // Memory assets live only in the registry; nothing is written to the temp
                    // directory.
                    if (ContainResourceAsset(uniqueId))
                    {
                        //获取资源
                        resAsset = GetResourceAsset(uniqueId);
                    }
                    else
                    {
                        //资源
                        resAsset = new MemoryAsset(uniqueId, bytes);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", e.Source, e.Message, e.StackTrace));
                }
            }


            return resAsset;
        }
        #endregion
    }
}
