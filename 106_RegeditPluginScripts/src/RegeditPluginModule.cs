/*
 * Registers the running executable as the opener for .epub, .pdf and .ui files through a native
 * file-association library. Initialize resolves the executable path once, points the library at a
 * streaming-assets folder, then calls InitRegedit, which makes one association call per extension.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Tomato.Modularity;
using UnityEngine;
using Tomato;

namespace RegeditPlugin.Scripts
{
    [Module(ModuleName = "RegeditPlugin", OnDemand = true)]
    public class RegeditPluginModule : IModule
    {
        /// <summary>
        /// Stays empty until Initialize resolves it, so a repeated Initialize keeps the first
        /// resolved path.
        /// </summary>
        private string path = string.Empty;

        private string appName = "EBook.exe";

        private string updateAppName = "play.exe";

        private string fileAssocUtilPath = string.Empty;

        [DllImport("NDFileAssocLib", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UnAssocFileType([MarshalAs(UnmanagedType.LPStr)]string szAppProgId, [MarshalAs(UnmanagedType.LPStr)]string szFileExt);

        [DllImport("NDFileAssocLib", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AssocFileType([MarshalAs(UnmanagedType.LPStr)]string szAppProgId, [MarshalAs(UnmanagedType.LPWStr)]string wszAppPath, [MarshalAs(UnmanagedType.LPStr)]string szFileExt, int nIcon);

        [DllImport("NDFileAssocLib", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDirectoryInit([MarshalAs(UnmanagedType.LPWStr)]string wszWorkPath);

        public void Initialize(object parameter)
        {
            if(string.IsNullOrEmpty(path))
            {
                path = Environment.CurrentDirectory;
                // play.exe is preferred when present, and appName switches with it so the program
                // identifier matches the registered path.
                if (File.Exists(path + "/" + updateAppName))
                {
                    path = path + "/" + updateAppName;
                    appName = updateAppName;
                }
                else
                {
                    path = path + "/" + appName;
                }

            }

            fileAssocUtilPath = Application.streamingAssetsPath + "/NDFileAssocSDK/";
            InitRegedit();
        }

        public void InitRegedit()
        {
            // Empty when InitRegedit runs before Initialize, so the directory call is skipped.
            if (!string.IsNullOrEmpty(fileAssocUtilPath))
            {
                SetDirectoryInit(fileAssocUtilPath);
            }
            // Return codes are ignored, so each extension is attempted whatever the previous call
            // returned.
            AssocFileType(appName, path, ".epub", 0);
            AssocFileType(appName, path, ".pdf", 0);
            AssocFileType(appName, path, ".ui", 0);
        }
    }
}
