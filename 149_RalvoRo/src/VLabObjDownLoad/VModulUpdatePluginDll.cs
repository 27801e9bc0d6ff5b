/*
 * Updates managed assemblies by copying DLLs from a source folder into a target folder when they
 * are new or carry a higher file version. ReplaceDll handles VLab-prefixed DLLs for the running
 * app, mirrors any change into the bundled LabPlayer copy and then restarts the process.
 * RePlaceDll handles every DLL with optional progress reporting and leaves restarting to the
 * caller. Both share RePlaceFunc, which reports through its ref flag whether anything was copied.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using RalvoRo;

namespace VLabObjDownLoad {
    public class VModulUpdatePluginDll {
        /// <summary>
        /// 替换插件的dll
        /// </summary>
        /// <param name="srcPath">源路径</param>
        /// <param name="dstPath">目标路径,默认为Managed</param>
        /// <param name="message">重启时的提示信息</param>
        public static void ReplaceDll(string srcPath, string dstPath = "", string message = "") {
            try {
                if (string.IsNullOrEmpty(dstPath)) {
                    dstPath = Application.dataPath + "/Managed/";
                }

                // Exceptions below, including a malformed version string or a failed copy, are
                // caught and logged, so a failed update leaves the app running.
                bool dllChanged = ReplaceDllImpl(srcPath, dstPath);
                UnityEngine.Debug.LogFormat("[VModulUpdatePluginDll] replace editor managed dll. src:{0}, dst:{1}", srcPath, dstPath);
                if (dllChanged) {
                    dstPath = Application.streamingAssetsPath + "/LabPlayer/LabPlayer_Data/Managed";
                    // The player copy is updated only when the app's own folder changed, and its
                    // result is not checked before restarting.
                    ReplacePlayerDll(srcPath, dstPath);
                    UnityEngine.Debug.LogFormat("[VModulUpdatePluginDll] replace player managed dll. src:{0}, dst:{1}", srcPath, dstPath);
                    //重启
                    ReStartApplication(message);
                }
            }
            catch (System.Exception ex) {
                U3DUtil.LogAppError(string.Format("Fail to replace dll ex:{0}", ex.Message));
            }
        }

        public static void ReplacePlayerDll(string srcPath, string dstPath) {
            if (!Directory.Exists(dstPath)) {
                return;
            }

            ReplaceDllImpl(srcPath, dstPath);
        }

        private static bool ReplaceDllImpl(string srcPath, string dstPath) {
            bool dllChanged = false;
            // Sources are searched recursively but targets only at the top level, so a same-named
            // DLL in a target subfolder counts as absent.
            var srcDlls = Directory.GetFiles(srcPath, "VLab*.dll", SearchOption.AllDirectories);
            var dstDlls = Directory.GetFiles(dstPath, "VLab*.dll", SearchOption.TopDirectoryOnly);
            RePlaceFunc(ref dllChanged, dstPath, srcDlls, dstDlls);
            return dllChanged;
        }

        private static void RePlaceFunc(ref bool dllChanged, string dstPath, string[] srcDlls, string[] dstDlls, LabObjDownLoad labObjDownLoad = null) {
            if (srcDlls.Length == 0) {
                return;
            }

            // Target DLLs are keyed by file name, so each source is matched by name alone,
            // whatever subfolder it came from.
            var dstDict = new Dictionary<string, string>();
            if (dstDlls.Length != 0) {
                foreach (var path in dstDlls) {
                    var dllName = Path.GetFileName(path);
                    if (!dstDict.ContainsKey(dllName)) {
                        dstDict.Add(dllName, path);
                    }
                }
            }

            int index = 0;
            foreach (var path in srcDlls) {
                var dllName = Path.GetFileName(path);
                if (dstDict.ContainsKey(dllName)) {
                    string dstDllPath = dstDict[dllName];
                    FileVersionInfo srcVersionInfo = FileVersionInfo.GetVersionInfo(path);
                    FileVersionInfo dstVersionInfo = FileVersionInfo.GetVersionInfo(dstDllPath);
                    System.Version srcVersion = new System.Version(srcVersionInfo.FileVersion);
                    System.Version dstVersion = new System.Version(dstVersionInfo.FileVersion);
                    if (srcVersion > dstVersion) {
                        U3DUtil.LogAppWarn(string.Format("Replace dll {0}", path));
                        File.Copy(path, Path.Combine(dstPath, dllName), true);
                        dllChanged = true;
                    }
                }
                else {
                    // A DLL with no same-named target is always copied.
                    File.Copy(path, Path.Combine(dstPath, dllName), true);
                    dllChanged = true;
                }

                // Progress is the fraction of source files processed, so the 3rd of 4 reports
                // 0.75, and it is counted only when a callback is present.
                if (labObjDownLoad != null && labObjDownLoad.ProgressAcion != null) {
                    index++;
                    labObjDownLoad.ProgressAcion(labObjDownLoad, (float)index / (float)srcDlls.Length);
                }
            }
        }

        /// <summary>
        /// Unlike ReplaceDll, this matches every DLL, does not catch exceptions and does not
        /// restart; the return value tells the caller whether anything was copied.
        /// </summary>
        public static bool RePlaceDll(string srcPath, string dstPath, LabObjDownLoad labObjDownLoad = null) {
            bool dllChanged = false;

            var srcDlls = Directory.GetFiles(srcPath, "*.dll", SearchOption.AllDirectories);
            var dstDlls = Directory.GetFiles(dstPath, "*.dll", SearchOption.TopDirectoryOnly);
            RePlaceFunc(ref dllChanged, dstPath, srcDlls, dstDlls, labObjDownLoad);

            return dllChanged;
        }

        /// <summary>
        /// 启动应用：标记--ReStart，提示信息--Msg:,随后杀掉自己
        /// </summary>
        public static void ReStartApplication(string message) {
            var args = System.Environment.GetCommandLineArgs();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Skips args[0], which holds the executable path, and passes the rest again, each
            // followed by a space.
            if (args.Length > 1) {
                for (int i = 1; i < args.Length; ++i) {
                    builder.AppendFormat("{0} ", args[i]);
                }
            }

            builder.Append("--ReStart ");

            if (!string.IsNullOrEmpty(message)) {
                builder.AppendFormat("--Msg:{0} ", message);
            }

            // Derives the executable from the data folder, so App_Data becomes App.exe. Arguments
            // -a and message hi give "-a --ReStart --Msg:hi ", and this process is killed right
            // after the launch.
            Process.Start(Application.dataPath.Replace("_Data", ".exe"), builder.ToString());
            U3DUtil.LogAppWarn("Restart App use args:" + builder);
            Process.GetCurrentProcess().Kill();
        }
    }
}
