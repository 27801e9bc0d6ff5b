/*
 * Unpacks a lab zip into a working folder, loads the lab document from it and writes the current
 * lab back to disk, keeping the paths involved in shared static fields. UnPackageLabZip sets
 * ZipFilePath, LabName and FilePath and extracts the archive; LoadLabDataFormMainFile then reads
 * the main file under FilePath, so LoadLabDataFromZip runs the two in that order. LoadLabObjData
 * hands the parsed model to LabModelInstance, while LoadLabObjDatafromjson fills a CircuitData,
 * first converting documents of another version through LabDataFactory. The path helpers fall back
 * to LabDefaultPath while LabName is empty, and the temp-file helpers work in the folder stored by
 * SetTempFilePath.
 */
using System;
using System.IO;
using LabDataConvert;
using RalvoRo.LabFramework;
using Ionic.Zip;
using LitJson;
using LabFramework;
using LabModel_2_0_0;
using UnityEngine;
using VLabObjDownLoad;

namespace RalvoRo
{
    public class RaldeDor
    {
        #region 变量
        public static string LabName = ""; // 不带后缀
        /// <summary>
        /// Folder of the last zip passed to UnPackageLabZip, with forward slashes and a trailing
        /// '/'.
        /// </summary>
        public static string ZipFilePath = "";
        /// <summary>
        /// Set by UnPackageLabZip and always ends with '/'.
        /// </summary>
        public static string FilePath = ""; //Lab文件所在目录
    
        public static bool IsSyncExperiment = false;

        /// <summary>
        /// Shared lab data returned by GetLabData; LoadLabObjData clears it at the start of every
        /// load.
        /// </summary>
        public static CircuitData m_lab = new CircuitData();
        public static string TempFileName = "temp";
        /// <summary>
        /// Folder used by the temp-file helpers, set only by SetTempFilePath; while it is empty the
        /// temp file name resolves against the process working directory.
        /// </summary>
        private static string TempFilePath = "";

        /// <summary>
        /// Both default paths are joined with backslashes and end with one, e.g. SystemTempPath
        /// "C:\T" gives "C:\T\" + LabDefaultName + "\".
        /// </summary>
        public static string LabDefaultPath
        {
            get { return VLabApplication.SystemTempPath + "\\" + LabConstants.LabDefaultName + "\\"; }
        }

        public static string LabDefaultResourcePath
        {
            get { return LabDefaultPath + LabConstants.EleResourceName + "\\"; }
        }

        public static string LabPlayerPath = "LabPlayer/LabPlayer.exe";
        public static string LabPlayerLabDataFileName = "预览文档";

        #endregion

        #region --解压实验包相关--

        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="scr">需要压缩的文件夹名</param>
        /// <param name="des">期望获得的压缩文件名</param>
        public static bool CompressFolder(string scr, string des, string zipFileName)
        {
            // All three arguments are required; des and zipFileName are joined directly, so des
            // must end with a separator.
            if (string.IsNullOrEmpty(scr) || string.IsNullOrEmpty(des) || string.IsNullOrEmpty(zipFileName))
            {
                return false;
            }

            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.Level9;
                    // AddDirectory adds the folder's contents, and Save writes them at Level9,
                    // DotNetZip's highest compression setting.
                    zip.AddDirectory(scr);
                    zip.Save(des + zipFileName);
                }
            }
            catch (Exception)
            {
                // Any failure while adding or saving is reported only through the false result;
                // nothing is logged.
                return false;
            }
           
            return true;
        }
        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="src">零件包路径</param>
        /// <param name="dst">要存储到的路径</param>
        public static bool DeCompressFolder(string src, string dst)
        {
            if (string.IsNullOrEmpty(src) || !File.Exists(src) || string.IsNullOrEmpty(dst))
            {
                return false;
            }
            try
            {
                UnityHelper.CheckDirectory(dst);
                // root is made absolute and given a trailing separator so IsInsideFolder compares
                // against a folder boundary: with root "C:\lab\" an entry resolving to "C:\lab2\x"
                // does not match, while a root without the separator would.
                string root = Path.GetFullPath(dst);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                using (ZipFile DeCompressZip = new ZipFile(src))
                {
                    // Every entry is checked before anything is extracted, so one entry that
                    // resolves outside dst, such as "../x.txt", rejects the whole archive and
                    // nothing is written.
                    foreach (ZipEntry entry in DeCompressZip)
                    {
                        if (!IsInsideFolder(root, entry.FileName))
                        {
                            Debug.LogErrorFormat("[RaldeDor] DeCompressFolder invalid entry: {0}", entry.FileName);
                            return false;
                        }
                    }
                    // Files already present in dst are replaced without prompting.
                    DeCompressZip.ExtractAll(dst, ExtractExistingFileAction.OverwriteSilently); //将压缩包解压到目标目录下
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from opening or extracting the archive are logged and reported as
                // false.
                Debug.LogErrorFormat("[RaldeDor] DeCompressFolder exception: {0}", ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves entryName against root with GetFullPath, which collapses ".." segments, and
        /// accepts it when the result starts with root; the second test accepts an entry that
        /// resolves to root itself, whose full path lacks the trailing separator. Comparison is
        /// ordinal, so case must match exactly.
        /// </summary>
        private static bool IsInsideFolder(string root, string entryName)
        {
            string target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.Ordinal)
                   || string.Equals(target + Path.DirectorySeparatorChar, root, StringComparison.Ordinal);
        }
        #endregion

        #region --- Load&Save Data to/from File ---

        /// <summary>
        /// 保存实验数据到文件
        /// </summary>
        /// <param name="AbsoluteFileName"></param>
        /// <returns></returns>
        public static bool SaveLabData(string AbsoluteFileName, string TimeStamp = "")
        {
            // FileMode.Create replaces an existing file; exceptions from opening or writing are
            // not caught here, and true is returned only after the text has been written.
            StreamWriter sOut = new StreamWriter(new FileStream(AbsoluteFileName, FileMode.Create));
            // The text comes from LabModelInstance.Instance.GetJson by way of GetLabInfo.
            string labDataStr = GetLabInfo(TimeStamp);

            sOut.WriteLine(labDataStr);

            sOut.Close();
            return true;
        }

        /// <summary>
        /// 保存实验数据到文件
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static bool SaveLabDataExt(string Path, string FileName, string TimeStamp = "")
        {
            // The folder is created first; Path and FileName are concatenated directly, so Path
            // needs a trailing separator.
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
           
            return SaveLabData(Path + FileName, TimeStamp);
        }
        
        /// <summary>
        /// 加载实验数据
        /// </summary>
        /// <param name="labfile">实验文件绝对路径</param>
        /// <returns></returns>
        public static bool LoadLabObjData(string labfile)
        {
            U3DUtil.LogAppInfo("LoadLabObjData:" + labfile);

            //通用处理
            if (string.IsNullOrEmpty(labfile))
            {
                return false;
            }

            try
            {
                //清理数据
                m_lab.Clear();

                //通用处理：直接从主文件加载内容
                string labStr = LabObjDownLoad.LoadLabDataFromMainFile(labfile);
                
                //转换为jd对象，初始化LabModel的labMis和labObj对象
                JsonData jd = JsonMapper.ToObject(labStr);
                
                // When CompareVersion returns false for the file's version, the parsed JsonData
                // goes through ConvertData; otherwise labStr is deserialized straight into
                // LabModel.
                string labModelVersion = "2.0.0";
                
                //读取lab版本
                string labFileVersion = string.Empty;
                // Only the lowercase "version" key is read here, unlike the capitalised "Version"
                // key read by LoadLabObjDatafromjson.
                if (jd.ContainsKey("version"))
                {
                    labFileVersion = (string) jd["version"];
                }
                Debug.Log("labModelVersion ============== " + labModelVersion + 
                          "\n   labFileVersion ============== " + labFileVersion);

                object outputObj = null;
                if (!CompatibilityUtility.CompareVersion(labModelVersion, labFileVersion))
                {
                    outputObj = CompatibilityUtility.ConvertData(labModelVersion, labFileVersion, jd);
                }
                else
                {
                    outputObj = JsonMapper.ToObject<LabModel>(labStr);
                }

                // as yields null when the conversion returns some other type; that case is only
                // logged and loading carries on.
                LabModel labModel = outputObj as LabModel;
                if (labModel == null)
                {
                    Debug.LogError("** labModel == null **");
                }
                
                //将文档模型绑定到每个目标场景
                LabModelInstance.Instance.SetData(jd, labModel);
            }
            catch (Exception ex)
            {
                // Any failure in reading, parsing or converting ends here: the stack trace is
                // logged and false is returned.
                U3DUtil.LogAppError("Fail to Load LabData," + ex.StackTrace);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Fills the caller's lab from a JSON string; a document whose "Version" differs, ignoring
        /// case, from LabDataFactory.LatestVersion is converted to the latest version first.
        /// </summary>
        public static bool LoadLabObjDatafromjson(string JsonData,ref CircuitData lab)
        {
            if (string.IsNullOrEmpty(JsonData) || lab == null)
            {
                return false;
            }

            try
            {
                //清理数据
                lab.Clear();
                
                //解析Json文档
                JsonData jd = JsonMapper.ToObject(JsonData);
                if(jd == null)
                {
                    return false;
                }
                // A document without a "Version" key is treated as "V07".
                string thisVersion = jd.ContainsKey("Version") ? (string) jd["Version"] : "V07";
                
                // Init Static Constructor
                LabDataFactory.Init();
                
                //创建工厂类
                LabDataFactory labDataFactory = new LabDataFactory();
                ILabData labDataResult = null;
                
                //文档需要转换
                if (!string.Equals(thisVersion, LabDataFactory.LatestVersion, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Conversion path: an object of the document's own version is loaded from the
                    // string, then CompatCalculator fills labDataResult from it.
                    ILabData oldLab = labDataFactory.CreateLabDataByVersion(thisVersion);
                    labDataResult = labDataFactory.CreateLatesVersion();
                    
                    //Load Instance
                    (oldLab as AbstractLabData).LoadDataFromString(JsonData);
                    
                    //计算结果
                    CompatCalculator calculator = new CompatCalculator(oldLab, labDataResult);
                    calculator.Init();
                    calculator.Calculate();
                }
                else    //文档不需要转换
                {
                    // Same-version path: the string is loaded straight into the latest-version
                    // object.
                    labDataResult = labDataFactory.CreateLatesVersion();
                    (labDataResult as AbstractLabData).LoadDataFromString(JsonData);
                }
                
                //文档映射到目标对象上
                LabDataV07 labDataV07 = labDataResult as LabDataV07;
                // Only a LabDataV07 result is copied into lab, field by field; any other type
                // leaves lab in its cleared state while the method still returns true.
                if (labDataV07 != null)
                {
                    lab.FileTimeStamp = labDataV07.FileTimeStamp;
                    lab.examId = labDataV07.examId;
                    lab.LabTitle = labDataV07.LabTitle;
                    lab.m_LabObject = labDataV07.m_LabObject;
                    lab.m_LabStepObj = labDataV07.m_LabStepObj;
                    lab.m_LabUIObject = labDataV07.m_LabUIObject;
                    lab.m_labScenes = labDataV07.m_labScenes;
                    lab.m_LabRecord = labDataV07.m_LabRecord;
                    lab.m_GlobalSetting = labDataV07.m_GlobalSetting;
                    lab.m_currentLabSceneID = labDataV07.m_currentLabSceneID;
                }
            }
            catch (System.Exception exp)
            {

                // Exceptions from parsing, conversion or copying are logged with full details and
                // reported as false; lab has already been cleared by then.
                U3DUtil.LogAppError("Fail to load Scene," + exp.ToString() + "," + exp.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// UnPackageLabZip has to run first because it sets FilePath, which LoadLabDataFormMainFile
        /// uses to find the main file.
        /// </summary>
        public static bool LoadLabDataFromZip(string zipFilePath)
        {
            if (!UnPackageLabZip(zipFilePath))
            {
                return false;
            }

            return LoadLabDataFormMainFile();
        }

        public static bool LoadLabDataFormMainFile()
        {
            // The main file is LabDataName + LabConfigSuffix inside the folder the zip was
            // extracted to.
            return LoadLabObjData(FilePath + LabConstants.LabDataName + LabConstants.LabConfigSuffix);
        }

        public static bool UnPackageLabZip(string zipFilePath)
        {
            if (string.IsNullOrEmpty(zipFilePath))
            {
                Debug.LogErrorFormat("[RaldeDor] lab file name is empty!");
                return false;
            }
            if (!File.Exists(zipFilePath))
            {
                Debug.LogErrorFormat("[RaldeDor] lab file[{0}] does not exist!", zipFilePath);
                return false;
            }
            
            // Every static path is rebuilt from this zip, so later calls to the path helpers point
            // at the new lab.
            ZipFilePath = Path.GetDirectoryName(zipFilePath).Replace("\\","/") + "/";

            string zipFileName = Path.GetFileName(zipFilePath);
            LabName     = Path.GetFileNameWithoutExtension(zipFilePath);
            
            // PS4 extracts under PersistentDataPath and every other platform under SystemTempPath;
            // both become forward-slash paths ending in '/'.
            if (Application.platform == RuntimePlatform.PS4)
            {
                FilePath = VLabApplication.PersistentDataPath.Replace("\\", "/") + "/" + LabName + "/";
            }
            else
            {
                FilePath = VLabApplication.SystemTempPath.Replace("\\", "/") + "/" + LabName + "/";
            }
            // Collapses the double slash left when the base path already ends with a separator:
            // SystemTempPath "C:\Temp\" and lab "demo" give "C:/Temp//demo/", which becomes
            // "C:/Temp/demo/". The folder's old contents are then cleared so files from an earlier
            // extraction do not remain beside the new ones.
            FilePath = FilePath.Replace("//", "/");
            
            // 清除解压的临时目录
            UnityHelper.DeleteDirectoryContent(FilePath);
            
            // 解析 .zip
            return DeCompressFolder(ZipFilePath + zipFileName, FilePath);
        }

        #endregion

        public static bool LoadLab2Scene(Transform parent)
        {
            return true;
        }

        public static string GetLabInfo(string TimeStamp = "")
        {
            return LabModelInstance.Instance.GetJson();
        }

        /// <summary>
        /// Returns the shared m_lab object itself, the same one LoadLabObjData clears.
        /// </summary>
        public static CircuitData GetLabData()
        {
            return m_lab;
        }

        #region ---路径管理---

        /// <summary>
        /// With no lab unpacked (LabName empty) the default folders are created when SystemTempPath
        /// is set and the default resource path is returned; otherwise the resource folder sits
        /// under FilePath.
        /// </summary>
        public static string GetResourceSavePath()
        {
            if (string.IsNullOrEmpty(LabName))
            {
                if(!string.IsNullOrEmpty(VLabApplication.SystemTempPath))
                    CreateSystemTempPath();
                
                return LabDefaultResourcePath;
            }

            // The trailing separator follows FilePath's style: a backslash if FilePath contains
            // one, else '/'. After UnPackageLabZip FilePath uses '/', so "C:/Temp/demo/" gives
            // "C:/Temp/demo/" + EleResourceName + "/".
            string sm = "";
            if (FilePath.Contains("\\"))
            {
                sm = "\\";
            }
            else
                sm = "/";

            return FilePath + LabConstants.EleResourceName + sm;
        }

        /// <summary>
        /// Returns FilePath for an unpacked lab; when LabName is empty it returns LabDefaultPath,
        /// first creating the default folders if SystemTempPath is set.
        /// </summary>
        public static string GetLabFilePath()
        {
            if (string.IsNullOrEmpty(LabName))
            {
                if (!string.IsNullOrEmpty(VLabApplication.SystemTempPath))
                    CreateSystemTempPath();
                
                return LabDefaultPath;
            }

            return FilePath;
        }

        /// <summary>
        /// Creates LabDefaultPath and its EleResourceName subfolder when they are missing;
        /// Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        public static void CreateSystemTempPath()
        {
            string SystemTempPath = LabDefaultPath;
            if (!Directory.Exists(SystemTempPath))
            {
                Directory.CreateDirectory(SystemTempPath);
            }

            string EleResourcePath = SystemTempPath + "\\" + LabConstants.EleResourceName;
            if (!Directory.Exists(EleResourcePath))
            {
                Directory.CreateDirectory(EleResourcePath);
            }
        }

        /// <summary>
        /// 清除_TempPath下的文件
        /// </summary>
        public static void ClearSystemTempPath()
        {
            // Deletes the current lab folder and then the default folder; with no lab loaded the
            // first path is the default folder too, and GetLabFilePath may create it just before
            // it is deleted. Delete errors are swallowed, so a folder still in use simply stays.
            string SystemTempPath = GetLabFilePath();
            if (Directory.Exists(SystemTempPath))
            {
                try
                {
                    Directory.Delete(SystemTempPath, true);
                }
                catch (System.Exception)
                {
                }
            }

            SystemTempPath = LabDefaultPath;
            if (Directory.Exists(SystemTempPath))
            {
                try
                {
                    Directory.Delete(SystemTempPath, true);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps the folder part of filePath including its last separator, preferring '/' and
        /// falling back to '\' only when there is no '/': "C:\a/b\c.lab" gives "C:\a/". With no
        /// separator, or one found at index 0, TempFilePath is left unchanged.
        /// </summary>
        public static void SetTempFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            int ind = filePath.LastIndexOf("/");
            if (ind == -1)
            {
                ind = filePath.LastIndexOf("\\");
            }

            if (ind > 0)
            {
                TempFilePath = filePath.Substring(0, ind + 1);
            }
        }

        /// <summary>
        /// The temp file is TempFileName + LabConfigSuffix inside TempFilePath; nothing happens if
        /// it does not exist.
        /// </summary>
        public static void DeleteTempFile()
        {
            if (File.Exists(TempFilePath + TempFileName + LabConstants.LabConfigSuffix))
            {
                File.Delete(TempFilePath + TempFileName + LabConstants.LabConfigSuffix);
            }
        }

        /// <summary>
        /// A null or empty timeStamp skips the save; otherwise the current lab JSON is written to
        /// the temp file, and TempFilePath is created if needed.
        /// </summary>
        public static void SaveTempFile(string timeStamp)
        {
            if (string.IsNullOrEmpty(timeStamp))
                return;

            SaveLabDataExt(TempFilePath, TempFileName + LabConstants.LabConfigSuffix, "");
        }

        #endregion
    }

   

}
