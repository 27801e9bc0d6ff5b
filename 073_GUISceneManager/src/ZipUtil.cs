/*
 * Builds and extracts package zips on background threads for ZipController. StartCompress and
 * StartUnZipFile pack the paths into a FileData and run Compress or UnZipFile on a new background
 * thread; results come back only as flags set on zipController, so it must be assigned before
 * either call. Compression stores entries uncompressed with names relative to the source folder,
 * subfolders included; extraction writes each entry under the target folder and skips any entry
 * that resolves outside it.
 */
using System;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Checksum; // the served SharpZipLib (1.x) names it Checksum
using ICSharpCode.SharpZipLib.Zip;

using UnityEngine;
using UnityEngine.UI;

namespace GUISceneManager
{
    /// <summary>
    /// 压缩解压工具类 依赖ICSharpCode.SharpZipLib.dll
    /// </summary>
    class ZipUtil
    {
        /// <summary>
        /// 默认的压缩方式
        /// </summary>
        private const CompressionMethod DefaultCompression = CompressionMethod.Stored;

        /// <summary>
        /// The worker threads write the finished and failed flags on this object.
        /// </summary>
        internal ZipController zipController;

        internal struct FileData
        {
            /// <summary>
            /// FileDir is the source folder when compressing and the target folder when extracting;
            /// fileName is the zip path in both.
            /// </summary>
            public string FileDir;
            public string fileName;
        }

        internal void StartCompress(string dir, string targetFileName)
        {
            FileData fileData = new ZipUtil.FileData();
            fileData.FileDir = dir;
            fileData.fileName = targetFileName;

            // An exception thrown on this thread marks the job failed and finished.
            Thread th = new Thread(o => { try { Compress(o); } catch (Exception e) { Debug.LogException(e); zipController.IsSavePackageFinished = zipController.IsSavePackageFailed = true; } });
            // Background threads do not keep the process alive if it exits mid-job.
            th.IsBackground = true;
            th.Start(fileData);
        }

        internal void StartUnZipFile(string zipFilePath, string unZipDir)
        {
            FileData fileData = new ZipUtil.FileData();
            fileData.FileDir = unZipDir;
            fileData.fileName = zipFilePath;

            // An exception during extraction marks the load both finished and failed.
            Thread th = new Thread(o => { try { UnZipFile(o); } catch (Exception e) { Debug.LogException(e); zipController.IsLoadPackageFinished = zipController.IsLoadPackageFailed = true; } });
            th.IsBackground = true;
            th.Start(fileData);
        }


        /// <summary>
        /// 压缩复制文件夹
        /// </summary>
        /// <param name="obj"> FileData </param>
        private void Compress(object obj)
        {
            bool goon = true;
            if (goon)
            {
                FileData fileData = (FileData)obj;

                string targetFilePath = fileData.fileName;//压缩后文件路径
                // Forward slashes are used so CreateZipFile can trim the folder prefix from each
                // file path.
                string sourceDir = fileData.FileDir.Replace("\\", "/");//将\路径转换成/路径,压缩文件处理
                // "C:/x/temp/" becomes "C:/x/temp", so the "/" appended in CreateZipFile matches
                // exactly once.
                if (sourceDir.EndsWith("/"))//去掉最后的‘/’
                {
                    sourceDir = sourceDir.Substring(0, sourceDir.Length - 1);
                }

                // File.Create below overwrites an existing file; this only logs it.
                if (File.Exists(targetFilePath))
                {
                    Debug.Log("覆盖原来的文件");
                }

                //创建压缩包
                using (FileStream fsStream = File.Create(targetFilePath))
                {
                    using (ZipOutputStream outs = new ZipOutputStream(fsStream))
                    {
                        if (sourceDir != string.Empty)
                        {
                            // Subfolders are packed too: the resources exported from the cache sit in
                            // folders under temp (local/<id>/...), beside index.ui.
                            CompressFolder(sourceDir, outs, sourceDir, true);
                        }
                        // Finish writes the zip's central directory; without it the archive cannot
                        // be read.
                        outs.Finish();
                        outs.Close();
                    }
                }
                goon = false;
                // The finished flag is set only after the file stream is closed.
                zipController.IsSavePackageFinished = true;
            }
            
        }

        /// <summary>
        /// 压缩复制文件夹
        /// </summary>
        /// <param name="args"> fileDir packageDir </param>
        private bool ZipFileDictory(string[] args)
        {
            // Packs only the top-level files of args[0] into args[1], reading each file whole into
            // memory and using its full path as the entry name.
            ZipOutputStream zip = null;
            try
            {
                string[] filenames = Directory.GetFiles(args[0]);
                Crc32 crc = new Crc32();
                zip = new ZipOutputStream(File.Create(args[1]));
                zip.SetLevel(6); // 压缩等级 

                foreach (string file in filenames)
                {
                    // 打开压缩文件 
                    FileStream fs = File.OpenRead(file);

                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);

                    ZipEntry entry = new ZipEntry(file);
                    entry.CompressionMethod = CompressionMethod.Stored;
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;
                    entry.IsUnicodeText = true;
                    fs.Close();

                    // Size and Crc are filled in before PutNextEntry, as Stored entries carry them
                    // in the header.
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;
                    zip.PutNextEntry(entry); // 为压缩文件条目设置文件属性 
                    zip.Write(buffer, 0, buffer.Length);
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                zip.Finish();
                zip.Close();
            }

            return true;
        }


        /// <summary>
        /// 压缩复制文件夹
        /// </summary>
        /// <param name="basePath">文件夹（待压缩文件夹）</param>
        private void CompressFolder(string basePath, ZipOutputStream zips, string zipfolername,bool recursive = false)
        {
            // A file path is added directly; a folder adds its own files first, then its
            // subfolders when recursive.
            if (File.Exists(basePath))
            {
                AddFile(basePath, zips, zipfolername);
            }
            else
            {
                string[] files = Directory.GetFiles(basePath);
                foreach (string file in files)
                {
                    AddFile(file, zips, zipfolername);
                }
                if (recursive)
                {
                    files = Directory.GetDirectories(basePath);
                    foreach (string file in files)
                    {
                        // The top folder name is passed down unchanged, so names stay relative to
                        // it: "temp/local/7/a.png" becomes "local/7/a.png".
                        CompressFolder(file, zips, zipfolername,recursive);
                    }
                }
            }
        }

        private void AddFile(string fileName, ZipOutputStream zips, string zipfolername)
        {
            // Paths that no longer exist are skipped silently.
            if (File.Exists(fileName))
            {
                CreateZipFile(fileName, zips, zipfolername);
            }
        }


        private void CreateZipFile(string FileToZip, ZipOutputStream zips, string zipfolername)
        {
            try
            {
                FileStream FStream = new FileStream(FileToZip, FileMode.Open, FileAccess.Read);
                string OriginalFileName = FileToZip;
                string fileFoler = zipfolername;
                if (fileFoler.Length > 0)
                {
                    // Turns the absolute path into an entry name relative to the folder, whichever
                    // separator follows the prefix ("\\" on Windows, "/" on Mono).
                    OriginalFileName = OriginalFileName.Replace("\\", "/").Replace(zipfolername + "/", "");
                }

                var entry = new ZipEntry(OriginalFileName);
                entry.CompressionMethod = CompressionMethod.Stored;
                entry.IsUnicodeText = true;
                zips.PutNextEntry(entry);

                byte[] buffer = new byte[16384];
                // Copies in 16384-byte chunks until the running total reaches the file length: a
                // 40000-byte file reads 16384, 16384, then 7232.
                int sourceBytes = FStream.Read(buffer, 0, buffer.Length);
                zips.Write(buffer, 0, sourceBytes);
                try
                {
                    while (sourceBytes < FStream.Length)
                    {
                        int count = FStream.Read(buffer, 0, buffer.Length);
                        zips.Write(buffer, 0, count);
                        sourceBytes += count;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

                FStream.Close();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 解压指定压缩文件至指定文件夹
        /// </summary>
        /// <param name="obj">FileData: fileName（源压缩文件路径） FileDir（解压至的文件路径）</param>
        private void UnZipFile(object obj)
        {
            bool goon = true;
            if (goon)
            {
                FileData fileData = (FileData)obj;

                string zipfilePath = fileData.fileName;
                string unzipDir = fileData.FileDir;
                // These exceptions are caught in StartUnZipFile's thread and turned into the
                // failed flag.
                if (zipfilePath == string.Empty)
                {
                    throw new Exception("压缩文件不能为空！");
                }

                if (!File.Exists(zipfilePath))
                {
                    throw new Exception("压缩文件不存在！");
                }
                //解压文件夹为空时默认与压缩文件同路径同名文件夹
                if (unzipDir == string.Empty)
                {
                    // An empty target folder becomes the zip path minus its extension:
                    // "a/b/pack.zip" gives "a/b/pack".
                    unzipDir = zipfilePath.Replace(Path.GetFileName(zipfilePath), Path.GetFileNameWithoutExtension(zipfilePath));
                }

                // The trailing "/" lets later code join the folder and entry names by plain
                // concatenation.
                if (!unzipDir.EndsWith("/"))
                {
                    unzipDir += "/";
                }

                if (!Directory.Exists(unzipDir))
                {
                    Directory.CreateDirectory(unzipDir);
                }

                // The full root ends in a separator so the prefix check cannot match a sibling
                // such as "temp2".
                string unzipRoot = Path.GetFullPath(unzipDir);
                if (!unzipRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    unzipRoot += Path.DirectorySeparatorChar;
                }

                Debug.Log("unZipDir:    " + unzipDir);

                //压缩文件流处理
                using (ZipInputStream zipfileStream = new ZipInputStream(File.OpenRead(zipfilePath)))
                {
                    ZipEntry ent;
                    while ((ent = zipfileStream.GetNextEntry()) != null)
                    {
                        ent.CompressionMethod = CompressionMethod.Stored;

                        Debug.LogFormat("name:{0} Directory:{1} File:{2}",ent.Name, Path.GetDirectoryName(ent.Name),Path.GetFileName(ent.Name));

                        string unzippedFileName = string.Empty;
                        string EntryFileName = ent.Name.Replace('\\', '/');
                        string entryFullPath = Path.GetFullPath(Path.Combine(unzipDir, EntryFileName));
                        // Entries like "../x.ui" resolve outside the root and are skipped with a
                        // warning.
                        if (!entryFullPath.StartsWith(unzipRoot, StringComparison.Ordinal))
                        {
                            Debug.LogWarningFormat("skip entry outside unzip directory: {0}", ent.Name);
                            continue;
                        }
                        if (EntryFileName.Contains("/"))
                        {
                            // "local/7/a.png" creates folder "local/7" and writes to
                            // "local/7//a.png", which resolves to the same file.
                            int index = EntryFileName.LastIndexOf("/");

                            string folder = EntryFileName.Substring(0, index);
                            Directory.CreateDirectory(unzipDir + folder);
                            // ent.Name has the same length as EntryFileName, since the replace
                            // swaps one character for one.
                            unzippedFileName = folder + "//" + EntryFileName.Substring(index + 1, ent.Name.Length - index - 1);


                        }
                        else
                        {
                            unzippedFileName = EntryFileName;
                        }

                        // File.Create overwrites any file already at that path.
                        using (FileStream writeFileStream = File.Create(unzipDir + unzippedFileName))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // ZipInputStream.Read returns the current entry's bytes until 0
                                // marks its end.
                                size = zipfileStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    writeFileStream.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            writeFileStream.Close();
                        }
                    }
                    zipfileStream.Close();
                }
                goon = false;
                // The finished flag is set only after every entry has been written.
                zipController.IsLoadPackageFinished = true;
                
            }
            

        }
    }
}
