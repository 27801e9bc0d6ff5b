/*
 * Gathers global constants and paths: version strings, file extensions, package and executable
 * names, format strings for data and resource folders, and settable static download paths.
 */
using UnityEngine;

public class ConstantData
{

    public static string g_version = "v0.0.0.1";
    public static string LabObjVersion = "0.1.0.0";
    public static string LabPlayerVersion = "0.2.4.0";
    public static string DllDownLoadPath
    {
        get
        {
            return _dllDownLoadPath;
        }
        set
        {
            _dllDownLoadPath = value;
        }
    }

    private static string _dllDownLoadPath = "";

    public static string LabObjPackageName = "LabObjPackage";
    public static string LabExe = "LabEditor.exe";

    
    /// <summary>
    /// Used with string.Format: a base "D:/labs/" and name "lab1" give "D:/labs/lab1/"; the
    /// resource path below appends the element resource folder name and another slash.
    /// </summary>
    public static string LabDataPath = "{0}{1}/";  // 包资源路径
    public static string LabResourcePath = "{0}{1}/" + RalvoRo.LabFramework.LabConstants.EleResourceName + "/";

    public static string LabObjUnPackagePath
    {
        get
        {
            // Unlike the download properties below, this returns Unity's persistent data path and
            // never reads _labObjUnPackagePath.
            return UnityEngine.Application.persistentDataPath;
        }
    }

    public static string LabObjDownLoadPath
    {
        get
        {
            return _labObjUnPackagePath;
        }
        set
        {
            _labObjUnPackagePath = value;
        }
    }

    public static string LabObjState//ZIP文件的状态
    {
        get
        {
            return "PUBLISHED";
        }
    }
    /// <summary>
    /// Backing field shared by LabObjDownLoadPath and LabObjDownStorePath, so setting either one
    /// changes both.
    /// </summary>
    private static string _labObjUnPackagePath = "";
    public static string LabObjDownStorePath
    {
        get
        {
            return _labObjUnPackagePath;
        }
        set
        {
            _labObjUnPackagePath = value;
        }
    }
    /// <summary>
    /// 图片格式 
    /// \0*.png;*.jpg;*.jpeg;
    /// png(*.png)\0*.png
    /// )
    /// </summary>
    public static string ImageFormat = "\0*.png;*.jpg;*.jpeg;\0png(*.png)\0*.png";

    public static bool g_IsPlayer = false;
    public static string LabZipPath = null;

    public static string LabObjZipExt = ".ele";
    public static string LabEXT = ".raldedor";
}
