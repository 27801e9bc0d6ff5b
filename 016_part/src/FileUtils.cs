/*
 * File and path helpers: folder creation from file or folder paths, flat and recursive copies,
 * deletion, whole-file reads and writes, an MD5 hex digest, and blocking WWW reads with a
 * five-second timeout. The copy and write helpers call CheckTargetPath or EnsureDirectoryExists,
 * or create the folder themselves, so the destination folder exists before anything is written.
 * Some methods report failure through a return value and a log, while others let IO exceptions
 * reach the caller. The class also holds small digit, time-string and field-splitting helpers.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System;

public class FileUtils
{
    // 检查文件夹，如果不存在则创建
    // 有“.”且“/”的位置在“.”之前，则认为基本上是带后缀名的文件名
    // 否则直接判定为文件夹
    public static void CheckTargetPath(string targetPath, bool bCheckDot = true)
    {
        // Separators are normalized first, so both the dot/slash test and the segment split below
        // see only '/'.
        targetPath = targetPath.Replace('\\', '/');

        // 如果是带有后缀名的，直接转化为cs风格文件夹
        int iDot = targetPath.LastIndexOf('.');
        int iSlash = targetPath.LastIndexOf('/');
        // iDot > 0 keeps a bare leading-dot name as a folder. "a/.cfg" (dot 2, slash 1) is cut to
        // "a", but ".cfg" stays ".cfg". "a/b/c.txt" becomes "a/b".
        if (bCheckDot && iDot > 0 && iSlash < iDot)
        {
            targetPath = iSlash >= 0 ? targetPath.Substring(0, iSlash) : ".";
        }

        if (!Directory.Exists(targetPath))
        {
            // Each prefix is created in turn with a trailing slash, so "a/b" gives "a/" then
            // "a/b/". A leading slash yields the root "/" first, which already exists.
            string[] names = targetPath.Split('/');
            string dir = string.Empty;
            int nCount = names.Length;
            for (int i = 0; i < nCount; ++i)
            {
                dir += names[i] + '/';
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
        }
    }
    // 根据文件路径来创建相应的文件夹
    // 一定是带后缀名的文件路径
    public static void EnsureDirectoryExists(string filePath)
    {
        filePath = filePath.Replace('\\', '/');

        // A path without a slash names a file in the current folder.
        int index = filePath.LastIndexOf('/');
        string folderPath = index >= 0 ? filePath.Substring(0, index) : ".";
        if (!Directory.Exists(folderPath))
        {
            // CreateDirectory also creates any missing parent folders, so one call covers nested
            // paths.
            Directory.CreateDirectory(folderPath);
        }
    }

    // 使用win32打开文件夹路径
    public static void OpenFolder(string folderPath)
    {
        System.Diagnostics.Process.Start(folderPath);
    }

    // 拷贝文件夹下面的资源，不会递归拷贝
    public static void CopyPathFile(string srcPath, string distPath)
    {
        if (Directory.Exists(srcPath))
        {
            CheckTargetPath(distPath);
            // Only files directly in srcPath are listed. Files of the same name at the destination
            // are overwritten.
            string[] array = Directory.GetFiles(srcPath);
            foreach (string filePath in array)
            {
                File.Copy(filePath, distPath + "/" + Path.GetFileName(filePath), true);
            }
        }
    }

    // 拷贝文件夹下面的资源，不会递归拷贝
    public static void CopyPathFileEx(string srcPath, string distPath)
    {
        if (Directory.Exists(srcPath))
        {
            // Dot checking is off here, so a destination folder whose name contains a dot, such as
            // "out/v1.2", is created as given rather than cut back to "out".
            CheckTargetPath(distPath, false);
            string[] array = Directory.GetFiles(srcPath);
            foreach (string filePath in array)
            {
                File.Copy(filePath, distPath + "/" + Path.GetFileName(filePath), true);
            }
        }
    }

    // 拷贝单个文件，有后缀名
    public static void CopyFile(string srcPath, string distPath)
    {
        if (File.Exists(srcPath))
        {
            // distPath must be a full file path: its folder part is created and an existing file
            // is overwritten. A missing source is ignored without any message.
            FileUtils.EnsureDirectoryExists(distPath);
            File.Copy(srcPath, distPath, true);
        }
    }

    // 删除整个文件夹
    public static void DeleteFolder(string path)
    {
        try
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                // The recursive flag removes all contents as well. Errors are logged rather than
                // thrown.
                Directory.Delete(path, true);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    // 尝试从文件中读取字符串，如果读取失败则返回"0"
    public static bool GetFileInt(string path, out int retInt)
    {
        try
        {
            if (!File.Exists(path))
            {
                retInt = 0;
                return false;
            }

            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader sr = new StreamReader(fs);
            string strFile = sr.ReadToEnd();
            sr.Close();
            fs.Close();

            // The result is false with retInt 0 when the file is missing, unreadable, or not an
            // integer. int.TryParse accepts surrounding whitespace, so a trailing newline still
            // parses.
            if (!int.TryParse(strFile, out retInt))
            {
                return false;
            }

            return true;
        }
        catch (Exception)
        {
            retInt = 0;
            return false;
        }
    }

    // 获得某位开始的n位数字
    public static int GetIntNumber(int src, int start, int len)
    {
        // start counts digit positions from the ones place (0 = ones). An int has at most 10
        // digits, so positions above 9 are rejected.
        if (start < 0 || start > 9)
        {
            return -1;
        }
        if (len < 1)
        {
            return -1;
        }

        int ret = 0;
        // Worked example: src 12345, start 1, len 2. At i=0 the loop takes (12345/10)%10 = 4. At
        // i=1 it takes (12345/100)%10 = 3, times 10. The result is 34.
        for (int i = 0; i < len; i++)
        {
            ret += ((src / ((int)Mathf.Pow(10, start + i)) % 10) * ((int)Mathf.Pow(10, i)));
        }

        return ret;
    }

    // 将一段时间转换为“00:00:00”的字符串
    public static string GetTimeDiffFormatString(int timeDiff)
    {
        if (timeDiff <= 0)
        {
            return "00:00:00";
        }

        // timeDiff is in seconds and hours do not wrap at 24. For example, 3725 gives "01:02:05"
        // and 90000 gives "25:00:00".
        return string.Format("{0,2:D2}:{1,2:D2}:{2,2:D2}", timeDiff / 3600, timeDiff % 3600 / 60, timeDiff % 60);
    }

    // 切割字符串
    public static string[] MySplit(string str, string[] nTypeList, string regix)
    {
        // Field i goes into slot i, so nTypeList needs at least as many entries as str has fields.
        // Slots with no matching field stay null.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        string[] rtn = new string[nTypeList.Length];
        int strIndex = 0;
        int nIndex = 0;
        // Example with separator "," and types string, int, int, int: "a,,3," gives "a", "--",
        // "3", "--". The empty second field and the empty tail after the last comma both have
        // non-string types, so each becomes "--".
        while (nIndex <= str.Length)
        {
            int findIndex = str.IndexOf(regix, nIndex);
            if (findIndex < 0)
            {
                string lastChStr = str.Substring(nIndex);
                if (string.IsNullOrEmpty(lastChStr) == true && nTypeList[strIndex].ToLower() != "string")
                {
                    rtn[strIndex++] = "--";
                    return rtn;
                }
                rtn[strIndex++] = lastChStr;
                return rtn;
            }
            else
            {
                if (nIndex == findIndex)        //空
                {
                    if (nTypeList[strIndex].ToLower() != "string")
                    {
                        rtn[strIndex++] = "--"; //正好为空且为数字类型
                    }
                    else
                    {
                        rtn[strIndex++] = string.Empty; //正好为空但是为字符串类型
                    }
                }
                else
                {           //非空字符串
                    rtn[strIndex++] = str.Substring(nIndex, findIndex - nIndex);
                }
                nIndex = findIndex + 1;
            }
        }
        return rtn;
    }

    //写文件
    public static bool WriteStringToFile(string path, string text)
    {
        string fullPath = "";
        try
        {
            // The folder comes from the absolute path, so a bare file name resolves to the working
            // folder, which already exists.
            fullPath = Path.GetFullPath(path);
            string dir = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // FileMode.Create replaces any existing content, and WriteLine adds a line terminator
            // after text.
            var pfileStream = new FileStream(path, FileMode.Create);
            var psw = new StreamWriter(pfileStream);
            psw.WriteLine(text);
            psw.Close();
            pfileStream.Close();
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("WriteStringToFile fail, file=[{0}]->[{1}], Exception msg:[{2}]", path, fullPath, e.ToString()));
            return false;
        }
    }

    /// <summary>
    /// 复制文件夹（及文件夹下所有子文件夹和文件）
    /// </summary>
    /// <param name="sourceDir"></param>
    /// <param name="destDir"></param>
    /// <param name="filterPattern">要过滤掉的文件扩展名，比如“.meta”</param>
    public static void CopyDirFiles(string sourceDir, string destDir, string filterPattern = ".meta")
    {
        try
        {
            // destDir must already exist; only the subfolders beneath it are created. The filter
            // compares the whole extension exactly and case-sensitively, so ".META" is still
            // copied.
            if (!Directory.Exists(sourceDir) || !Directory.Exists(destDir))
            {
                return;
            }

            string[] filePathes = Directory.GetFiles(sourceDir, "*.*", SearchOption.AllDirectories);
            // Trimming keeps the leading slash in the relative part. For source "Assets/Res/" the
            // length is 10, so "Assets/Res/ui/a.png" yields "/ui/a.png", and with destDir "Out"
            // the file is copied to "Out/ui/a.png".
            int subLen = sourceDir.TrimEnd('/', '\\').Length;  //local path begin pos 
            foreach (string filePath in filePathes)
            {
                string extName = Path.GetExtension(filePath);
                if (extName != null && extName.Equals(filterPattern))
                {
                    continue;
                }

                string subPath = filePath.Substring(subLen);    //get local path
                string destFullPath = destDir + subPath;        //get dest full path

                //replace first folder in sub path by destDir
                string filePathFolderPath = Path.GetDirectoryName(destFullPath);
                if (!Directory.Exists(filePathFolderPath))
                {
                    Directory.CreateDirectory(filePathFolderPath);
                }

                File.Copy(filePath, destFullPath, true);
            }
        }
        catch (System.Exception e)
        {
            VL.Common.VLAssert.LogError(string.Format("CopyDirFiles failed :{0}", e.ToString()));
        }
    }

    /// <summary>
    ///  获取文件md5值
    /// </summary>
    /// <param name="path">文件绝对路径</param>
    /// <returns>md5</returns>
    public static string GetFileMD5(string path)
    {
        byte[] retVal;
        // FileShare.ReadWrite lets the hash be taken while another writer holds the file open. The
        // 16-byte digest is written out as 32 lowercase hex characters.
        using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            retVal = md5.ComputeHash(file);
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < retVal.Length; i++)
        {
            sb.Append(retVal[i].ToString("x2"));
        }
        return sb.ToString();
    }

    //从文件读取文本
    public static string ReadFileToString(string filePath, Encoding encoding)
    {
        string ret = string.Empty;
        // There is no exception handling here, so a missing file throws to the caller.
        FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        var psr = new StreamReader(fs, encoding);
        ret = psr.ReadToEnd();
        psr.Close();
        fs.Close();
        return ret;
    }

    /// <summary>
    /// 读取www文件到字符串
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string ReadWWWFileToString(string filePath)
    {
        string ret = string.Empty;
        WWW www = new WWW(filePath);
        float fReadWWWFileTimeOut = 5.0f;
        float fCurrentTime = Time.realtimeSinceStartup;
        // Busy-waits on the calling thread. The timeout uses real time, which advances within a
        // frame.
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - fCurrentTime > fReadWWWFileTimeOut)
            {
                Debug.LogError("ReadWWWFileToString TimeOut! File:" + filePath);
                return null;
            }
        }

        // Both the five-second timeout and a load error return null.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogErrorFormat("Error:{0}; Path:{1}.", www.error, filePath);
            return null;
        }

        return www.text;
    }

    public static void WriteMsgToFile(string path, string msg)
    {
        // The bytes are UTF-8 with no byte-order mark and replace any existing file. The parent
        // folder must already exist, because nothing creates it here.
        FileStream fs = new FileStream(path, FileMode.Create);
        if (fs != null)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(msg);
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush();
            fs.Close();
            fs = null;
        }
    }

    //读取文件
    public static object ReadFileToObject(string filePath)
    {
        // The fallback is a plain object, not null. On an empty path or a read failure the caller
        // receives something that is not a byte[], so the type must be checked.
        object content = new object();
        filePath = filePath.Replace("\\", "/");
        if (string.IsNullOrEmpty(filePath))
        {
            Debug.LogFormat("ReadFileToObject: filePath is empty");
            return content;
        }

        try
        {
            FileInfo fileInfo = new FileInfo(filePath);

            MemoryStream stream = new MemoryStream();
            using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int bufferSize = 4096;
                int readSize = 0;
                byte[] byBuffer = new byte[bufferSize];

                while (true)
                {
                    readSize = fs.Read(byBuffer, 0, bufferSize);
                    if (readSize == 0)
                        break;
                    // After a short read, the buffer is shrunk to the bytes read, so the Write
                    // below copies only valid data, and later reads use the smaller size. A
                    // 10000-byte file reads 4096, 4096, then 1808, and the next read returns 0.
                    if (readSize != bufferSize)
                    {
                        Array.Resize<byte>(ref byBuffer, readSize);
                        bufferSize = readSize;
                    }

                    stream.Write(byBuffer, 0, byBuffer.Length);
                }

                content = stream.ToArray();

                fs.Close();
                fs.Dispose();
            }

            return content;
        }
        catch (Exception ex)
        {
            Debug.LogError("ReadFileToObject failed!, Exception:" + filePath + ex);
            return content;
        }
    }

    //读取www文件到Object
    public static object ReadWWWFileToObject(string filePath)
    {
        object ret = new object();
        var filePathInLocal = "";
        filePath = filePath.Replace("\\", "/");
        if (!filePath.Contains(":"))
        {
            filePathInLocal = "file:///" + filePath;
        }
        else
        {
            filePathInLocal = filePath;
        }

        WWW www = new WWW(filePathInLocal);
        float fReadWWWFileTimeOut = 5.0f;
        float fCurrentTime = Time.realtimeSinceStartup;
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - fCurrentTime > fReadWWWFileTimeOut)
            {
                Debug.LogError("ReadFromFile TimeOut! File:" + filePathInLocal);
                // A timeout returns the plain fallback object, an error returns null, and success
                // returns the downloaded byte[]; callers must handle all three.
                return ret;
            }
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Error: " + www.error + "Path:" + filePath);
            return null;
        }

        ret = www.bytes;

        return ret;
    }

    //将路径转化为streamingAssetsPath下的file://路径
    //e.g: test/abc/text => "file://" + Application.streamingAssetsPath + "/test/abc/text";
    public static string ChangeResPath(string path)
    {
        string relativeStreamingAssetsPath = "";
        string splitStr = "/StreamingAssets/";
        if (path.Contains(splitStr))
        {
            relativeStreamingAssetsPath = path.Substring(path.IndexOf(splitStr) + splitStr.Length);
            return "file://" + Application.streamingAssetsPath + "/" + relativeStreamingAssetsPath;
        }
        return "file://" + Application.streamingAssetsPath + "/" + path;
    }
}
