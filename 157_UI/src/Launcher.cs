/*
 * Bootstraps the game from its launch arguments. Start gets the argument set from the SDK and the
 * server hosts from ServerConfig.json. It copies the player and session values into a Bundle
 * stored on ApplicationContext, initialises authorization with a derived server time, and then
 * loads the Download scene. Awake hooks unhandled domain exceptions so they are written to the
 * console. The static helpers copy a directory tree, read a bundle value as a string, or list .exe
 * files; CopyPackage combines the first two to replace the package folder with the contents of the
 * package temp folder.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Context;
using GameLogic;
using UI;
using LitJson;
using VLAuthorization;
using PririNia.QuataDor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ResTransfer;
using ResTransfer.UserCenter;
using quadalia.Main;
using quadalia.MS;
using quadalia.Config;

public class Launcher : MonoBehaviour
{
    [SerializeField]
    private Text m_Load;

    [SerializeField]
    private Text m_Error;

    public void Awake()
    {
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
    }

    /// <summary>
    /// The handler only logs the exception and its IsTerminating flag; it does not prevent
    /// termination.
    /// </summary>
    public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // ExceptionObject need not be an Exception, in which case the as-cast yields null and the
        // log line carries no detail.
        Exception error = e.ExceptionObject as Exception;
        Console.WriteLine("detect exception: Unhandled- IsTerminating=" + e.IsTerminating + " " + error);
    }

    public void Start()
    {
        Screen.SetResolution(1280, 1020, false);
        //编辑器模式使用 EbArgs临时文件
        string tempFile = Application.streamingAssetsPath + "/EbArgs/Launcher.temp";
        EbGameSdk.Instance.Init(Application.isEditor, (Application.streamingAssetsPath + "/EbArgs/Launcher.temp"), 60);
        Lannerex.Args.EbArgs ebArgs = EbGameSdk.Instance.GetEbArgs();
        // Without arguments nothing else runs: no bundle is set and the Download scene is never
        // loaded.
        if (ebArgs == null)
        {
            Debug.LogError("ebArgs is null !!!");
            return;
        }
        Bundle bundle = new Bundle();
        try
        {
            string serCsHost = "";
            string serGsHost = "";
            string loginIp = "";
            int loginPort = 0;

            JsonData serverConfig = JsonData.ReadFromFile(Application.streamingAssetsPath + "/Config/ServerConfig.json");
            // A missing config file returns quietly after logging, while a file lacking any of the
            // four keys throws, which the catch below logs and rethrows.
            if (serverConfig == null)
            {
                Debug.LogError("Not Found ServerConfig !!!");
                return;
            }
            if (!serverConfig.ContainsKey("CsHost") || !serverConfig.ContainsKey("ServerHost") || !serverConfig.ContainsKey("LoginIp") || !serverConfig.ContainsKey("LoginPort"))
            {
                throw new ApplicationException("Not Found ServerHost CsHost or ServerHost Config");
            }
            serCsHost = serverConfig["CsHost"].AsString;
            serGsHost = serverConfig["ServerHost"].AsString;
            loginIp = serverConfig["LoginIp"].AsString;
            loginPort = serverConfig["LoginPort"].AsInt;
            GarreLor.ResFactory.Instance.Init(serCsHost, serGsHost, Application.persistentDataPath + "/", false, "lanbetec", 0);

            string userName = ebArgs.UserName;
            Debug.Log("ebArgs : EbUserId=" + ebArgs.EbUserId + " AccountId=" + ebArgs.AccountId + " GameId=" + ebArgs.GameId);
            if (userName == null)
                userName = "";

            // TimeStamp is subtracted from local time as milliseconds, e.g. a TimeStamp of 1500
            // gives a serverTime 1.5 seconds before now.
            DateTime serverTime = DateTime.Now.AddMilliseconds(-ebArgs.TimeStamp);

            // uint.Parse throws on a null, empty, negative or non-numeric EbUserId, which aborts
            // the launch through the catch block.
            bundle.PutValue("Lannerex.PlayerId", uint.Parse(ebArgs.EbUserId));
            bundle.PutValue("Lannerex.PlayerName", userName);
            bundle.PutValue("Lannerex.UserId", ebArgs.AccountId);
            bundle.PutValue("Lannerex.AccessToken", ebArgs.AccessToken);
            bundle.PutValue("Lannerex.MacKey", ebArgs.MacKey);
            bundle.PutValue("Lannerex.TimeStamp", ebArgs.TimeStamp);
            bundle.PutValue("Lannerex.MapId", ebArgs.GameId);
            bundle.PutValue("Lannerex.PackageGuid", ebArgs.PackageGuid);

            // In the editor the package is always read from the develop folder under
            // StreamingAssets, and the argument's PackagePath is ignored.
            string tempPackagePath = Application.isEditor ? Application.streamingAssetsPath + "/develop/GameDatas/package" : ebArgs.PackagePath;
            bundle.PutValue("Lannerex.PackagePath", tempPackagePath);
            // The bundle must be set before Download loads, because later scripts read the Lannerex.*
            // keys through ApplicationContext.
            Context.ApplicationContext.Instance.SetBundle(bundle);

            // Authorization receives both the derived server time and the current local time.
            VLAuthorization.Authorization.Instance.Init(ebArgs.AccessToken, ebArgs.MacKey, serverTime, DateTime.Now);
            EbGameSdk.Instance.Init(Application.isEditor, (Application.streamingAssetsPath + "/EbArgs/Launcher.temp"), 60);
            SceneManager.LoadScene("Download");
        }
        catch (Exception ex)
        {
            Debug.LogError("LauncherCmdParam Error : " + ex);
            // The bare throw keeps the original stack trace after logging.
            throw;
        }
    }
    void Update()
    {
    }

    /// <summary>
    /// 复制文件
    /// </summary>
    private void CopyPackage()
    {
        try
        {
            // Both paths come from the bundle, so an absent key yields an empty string. The
            // destination is deleted recursively before the copy, so files that are not in the
            // temp folder do not survive. If the temp folder is missing, CopyDirFiles returns
            // without copying and the destination stays deleted.
            string packageTemp = GetBundleValue("Lannerex.PackageTemp");
            string packagePath = GetBundleValue("Lannerex.PackagePath");

            //删除文件夹路径
            if (System.IO.Directory.Exists(packagePath))
            {
                System.IO.Directory.Delete(packagePath, true);
            }

            //拷贝文件夹
            CopyDirFiles(packageTemp, packagePath);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 文件夹复制文件操作
    /// </summary>
    public static void CopyDirFiles(string sourceDir, string destDir)
    {
        try
        {
            //判断源目录是否存在
            if (!System.IO.Directory.Exists(sourceDir))
            {
                // A missing source is not treated as an error: nothing is copied and no
                // destination is created.
                return;
            }

            //创建目录
            if (!System.IO.Directory.Exists(destDir))
            {
                System.IO.Directory.CreateDirectory(destDir);
            }

            //复制所有目录下的文件
            string[] files = System.IO.Directory.GetFiles(sourceDir, "*.*", System.IO.SearchOption.AllDirectories);
            int nLength = sourceDir.Length;

            foreach (string strFileName in files)
            {
                // Each destination path is built by cutting the source prefix off the found path,
                // so sourceDir must be spelled as GetFiles returns it; e.g. sourceDir "C:/a" and
                // file "C:/a/b/c.txt" give "/b/c.txt", which is appended to destDir.
                string sNewFilePath = strFileName.Substring(nLength);
                string destFileName = destDir + sNewFilePath;
                string destFilePath = System.IO.Path.GetDirectoryName(destFileName);
                if (!System.IO.Directory.Exists(destFilePath))
                {
                    System.IO.Directory.CreateDirectory(destFilePath);
                }
                // Existing destination files are overwritten.
                System.IO.File.Copy(strFileName, destFileName, true);
            }
        }
        catch (Exception ex)
        {
            string strError = string.Format("CopyDirFiles failed :{0}", ex.ToString());
        }
    }

    private static string GetBundleValue(string key)
    {
        // Returns an empty string, never null, when no bundle is set or the key is absent; any
        // other value is converted with ToString.
        Bundle bundle = ApplicationContext.Instance.GetBundle();
        if (bundle == null || bundle.GetValue(key) == null)
            return "";
        return bundle.GetValue(key).ToString();
    }

    /// <summary>
    /// 根据路径查找exe文件
    /// </summary>
    public static string[] FindExeFiles(string path)
    {
        //判断这个路径是否存在
        if (System.IO.Directory.Exists(path))
        {
            //存在，查找此路径下的指定文件
            return System.IO.Directory.GetFiles(path, "*.exe", System.IO.SearchOption.TopDirectoryOnly);
        }
        else
        {
            // Returns null rather than an empty array when the directory is missing, so callers
            // must check for null.
            Debug.LogWarning("The path is no exist!");
            return null;
        }
    }



}
