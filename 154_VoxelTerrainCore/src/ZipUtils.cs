/*
 * Wraps SharpZipLib to write in-memory buffers into a zip file and to read named entries back from
 * a stream or a file, as MemoryStreams or byte arrays. Entries are matched by exact name. The
 * writers and the MemoryStream readers catch every exception: writers return quietly and readers
 * return null. The byte-array readers first set ZipStrings.CodePage to UTF-8, a static setting, so
 * entry names are decoded as UTF-8 there, and all but one of them let exceptions propagate.
 * ReadInto fills a buffer across several partial reads for the readers that size their buffer from
 * the entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace VoxelTerrainCore
{
    internal class ZipUtils
    {
        /// <summary>
        /// Pairs an in-memory buffer with the name it gets inside the archive.
        /// </summary>
        public struct ZipEntryData
        {
            public MemoryStream ms;
            public string entryName;
        }

        /// <summary>
        /// 压缩归档文件
        /// </summary>
        /// <param name="zipFile">归档文件</param>
        /// <param name="entryDatas">要归档的内容集合</param>
        public static void Zip(string zipFile, List<ZipEntryData> entryDatas)
        {
            // File.Create overwrites any existing file. If an exception occurs, the method
            // returns, but the finally block still finishes and closes whatever was written so
            // far.
            ZipOutputStream zos = null;
            FileStream zipFileStream = null;
            ZipEntry entry = null;
            try
            {
                zipFileStream = File.Create(zipFile);
                zos = new ZipOutputStream(zipFileStream);
                foreach (var item in entryDatas)
                {
                    entry = new ZipEntry(item.entryName);
                    zos.PutNextEntry(entry);
                    // ToArray copies the whole buffer regardless of the stream's Position, and the
                    // length is cast to int.
                    zos.Write(item.ms.ToArray(), 0, (int)item.ms.Length);
                }
            }
            catch
            {
                return;
            }
            finally
            {
                if (zos != null)
                {
                    // Finish writes the archive's closing directory, so it has to come before
                    // Close.
                    zos.Finish();
                    zos.Close();
                }
                if (entry != null)
                {
                    entry = null;
                }
                if (zipFileStream != null)
                {
                    zipFileStream.Close();
                    zipFileStream.Dispose();
                }
            }
        }

        public static void Zip(MemoryStream ms, string zipFile, string entryName)
        {
            // Single-entry form of the writer above, with the same overwrite and exception
            // behavior.
            ZipOutputStream zos = null;
            FileStream zipFileStream = null;
            ZipEntry entry = null;
            try
            {
                zipFileStream = File.Create(zipFile);
                zos = new ZipOutputStream(zipFileStream);
                entry = new ZipEntry(entryName);
                zos.PutNextEntry(entry);
                zos.Write(ms.ToArray(), 0, (int)ms.Length);
            }
            catch
            {
                return;
            }
            finally
            {
                if (zos != null)
                {
                    zos.Finish();
                    zos.Close();
                }
                if (entry != null)
                {
                    entry = null;
                }
                if (zipFileStream != null)
                {
                    zipFileStream.Close();
                    zipFileStream.Dispose();
                }
            }
        }

        public static MemoryStream ExtractZip(Stream stream, string entryName)
        {
            // Every entry is scanned. If a name appears more than once, the last match replaces
            // the stream, and null is returned when there is no match or any exception occurs.
            ZipInputStream zis = null;
            ZipEntry entry = null;
            MemoryStream outPutStream = null;
            try
            {
                zis = new ZipInputStream(stream);
                while ((entry = zis.GetNextEntry()) != null)
                {
                    if (entry.Name == entryName)
                    {
                        outPutStream = new MemoryStream();
                        // Copying uses 2048-byte chunks. On a ZipInputStream, Read returns 0 at
                        // the end of the current entry, which ends the loop.
                        int buffSize = 2048;
                        byte[] buff = new byte[buffSize];
                        for (;;)
                        {
                            buffSize = zis.Read(buff, 0, buff.Length);
                            if (buffSize <= 0)
                            {
                                break;
                            }

                            // After these writes the stream's Position sits at its end, so a
                            // caller must seek to 0 before reading it.
                            outPutStream.Write(buff, 0, buffSize);
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                if (zis != null)
                {
                    zis.Close();
                    zis.Dispose();
                }
                if (entry != null)
                {
                    entry = null;
                }
            }
            return outPutStream;
        }

        /// <summary>
        /// Because the loop does not break, a duplicate name is read again and the last match wins.
        /// A missing entry yields null, and exceptions are not caught here.
        /// </summary>
        public static byte[] ExtractZipOutBytes(Stream stream, string entryName)
        {
            byte[] outPutBytes = null;
            ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;

            using (ZipInputStream zis = new ZipInputStream(stream))
            {
                ZipEntry entry = null;
                while ((entry = zis.GetNextEntry()) != null)
                {
                    if (entry.Name == entryName)
                    {
                        //内存流有限制 2^31-1，所以数据流的长度不能超过 2^31-1
                        outPutBytes = new byte[entry.Size];
                        // The array is sized from the entry's declared size, and ReadInto then
                        // fills it across as many reads as it takes.
                        ReadInto(zis, outPutBytes);
                    }
                }
            }
            return outPutBytes;
        }

        /// <summary>
        /// Each requested name that is found gets its own MemoryStream. Names not in the archive
        /// are simply absent from the dictionary, and any exception discards everything read so far
        /// and returns null.
        /// </summary>
        public static Dictionary<string, MemoryStream> ExtractZip(Stream stream, HashSet<string> entryName)
        {
            ZipInputStream zis = null;
            ZipEntry entry = null;
            Dictionary<string, MemoryStream> output = new Dictionary<string, MemoryStream>();
            MemoryStream outPutStream = null;

            try
            {
                zis = new ZipInputStream(stream);
                while ((entry = zis.GetNextEntry()) != null)
                {
                    if (entryName.Contains(entry.Name))
                    {
                        outPutStream = new MemoryStream();
                        int buffSize = 2048;
                        byte[] buff = new byte[buffSize];
                        for (;;)
                        {
                            buffSize = zis.Read(buff, 0, buff.Length);
                            if (buffSize <= 0)
                            {
                                break;
                            }

                            outPutStream.Write(buff, 0, buffSize);
                        }

                        output[entry.Name] = outPutStream;
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                if (zis != null)
                {
                    zis.Close();
                    zis.Dispose();
                }
                if (entry != null)
                {
                    entry = null;
                }
            }
            return output;
        }

        public static Dictionary<string, byte[]> ExtractZipAllOutBytes(Stream stream)
        {
            ZipInputStream zis = null;
            ZipEntry entry = null;
            Dictionary<string, byte[]> output = new Dictionary<string, byte[]>();
            byte[] outPutBytes = null;

            try
            {
                ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
                zis = new ZipInputStream(stream);
                while ((entry = zis.GetNextEntry()) != null)
                {
                    // 内存流inpStream有限制 2^31-1。也就是数据流的长度不能超过 2^31-1
                    outPutBytes = new byte[zis.Length];
                    int offset = 0;
                    int num = 0;
                    // Reads continue until Read returns 0, with offset counting how much of the
                    // buffer is filled.
                    do
                    {
                        num = zis.Read(outPutBytes, offset, outPutBytes.Length - offset);
                        offset += num;
                    }
                    while (num > 0);

                    // A duplicate entry name overwrites the earlier bytes under the same key.
                    output[entry.Name] = outPutBytes;
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                if (zis != null)
                {
                    zis.Close();
                    zis.Dispose();
                }
                if (entry != null)
                {
                    entry = null;
                }
            }
            return output;
        }

        /// <summary>
        /// Byte-array form of the set lookup. Unlike its MemoryStream counterpart it does not catch
        /// exceptions, so they reach the caller.
        /// </summary>
        public static Dictionary<string, byte[]> ExtractZipOutBytes(Stream stream, HashSet<string> entryName)
        {
            Dictionary<string, byte[]> output = new Dictionary<string, byte[]>();
            ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;

            using (ZipInputStream zis = new ZipInputStream(stream))
            {
                ZipEntry entry = null;
                while ((entry = zis.GetNextEntry()) != null)
                {
                    if (entryName.Contains(entry.Name))
                    {
                        // 内存流inpStream有限制 2^31-1。也就是数据流的长度不能超过 2^31-1
                        byte[] outPutBytes = new byte[zis.Length];
                        int offset = 0;
                        int num = 0;
                        do
                        {
                            num = zis.Read(outPutBytes, offset, outPutBytes.Length - offset);
                            offset += num;
                        }
                        while (num > 0);

                        output[entry.Name] = outPutBytes;
                    }
                }
            }
            return output;
        }

        public static MemoryStream ExtractZip(string zipFile, string entryName)
        {
            FileStream zis = null;
            ZipInputStream zipInput = null;
            ZipEntry entry = null;
            MemoryStream outPutStream = null;
            try
            {
                // The stream from File.OpenRead goes straight into the zip reader and is not held
                // in a separate variable.
                zipInput = new ZipInputStream(File.OpenRead(zipFile));
                while ((entry = zipInput.GetNextEntry()) != null)
                {
                    if (entry.Name == entryName)
                    {
                        outPutStream = new MemoryStream();
                        int buffSize = 2048;
                        byte[] buff = new byte[buffSize];
                        for (;;)
                        {
                            buffSize = zipInput.Read(buff, 0, buff.Length);
                            if (buffSize <= 0)
                            {
                                break;
                            }

                            outPutStream.Write(buff, 0, buffSize);
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                if (zis != null)
                {
                    zis.Close();
                    zis.Dispose();
                }
                if (zipInput != null)
                {
                    zipInput.Close();
                    zipInput.Dispose();
                }
                if (entry != null)
                {
                    entry = null;
                }
            }
            return outPutStream;
        }

        /// <summary>
        /// Stops at the first matching entry, unlike the stream overload, which keeps scanning and
        /// keeps the last match.
        /// </summary>
        public static byte[] ExtractZipOutBytes(string zipFile, string entryName)
        {
            byte[] outPutBytes = null;
            ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
            using (ZipInputStream zipInput = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry entry = null;
                while ((entry = zipInput.GetNextEntry()) != null)
                {
                    if (entry.Name == entryName)
                    {
                        //内存流有限制 2^31-1
                        outPutBytes = new byte[entry.Size];
                        ReadInto(zipInput, outPutBytes);
                        break;
                    }
                }
            }
            return outPutBytes;
        }

        /// <summary>
        /// Reads from s until buf is full or the stream ends; a single Read can return fewer bytes
        /// than asked.
        /// </summary>
        private static void ReadInto(Stream s, byte[] buf)
        {
            // For example, with a 5000-byte buffer, reads of 2048, 2048 and 904 bring offset to
            // 5000 and stop. If the stream ends early, the rest of the buffer stays zero.
            int offset = 0;
            int num;
            while (offset < buf.Length && (num = s.Read(buf, offset, buf.Length - offset)) > 0)
            {
                offset += num;
            }
        }
    }
}
