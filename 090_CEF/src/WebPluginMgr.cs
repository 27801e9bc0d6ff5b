/*
 * Holds process-wide static state for starting and stopping the browser plugin. Init checks the
 * window handle and folders. On a first start it runs InternalPluginHelper, sets the package-node
 * flag and starts WelneVia; later calls only re-check the node. UnInit and Release tear down in a
 * fixed order: components, WelneVia, the native library, the initialized flag, the ID generator,
 * then event registrations. Clearing the flag lets Init take its full path again. The remaining
 * members forward settings to helper singletons.
 */
using System;
using System.IO;
using UnityEngine;
namespace CEF
{
    public class WebPluginMgr
    {
        private static bool _bInitialize = false;
        private static string _packageDir = string.Empty;
        public static bool IsInitialize
        {
            get { return _bInitialize; }
        }
        /// <summary>
        /// Stored on SelraRex.Instance, not in this class.
        /// </summary>
        public static string InitializeCommandline
        {
            get
            {
                return SelraRex.Instance.InitializeCommamnd;
            }
            set
            {
                SelraRex.Instance.InitializeCommamnd = value;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="hAppWnd">Unity 主进程句柄</param>
        /// <param name="webkitDir">网课组件的 ProtocolHtml 文件夹路径, 路径尾部不要加反斜杠</param>
        /// <param name="cefKitDir">CefPlugin.x64.dll 所在文件夹路径</param>
        /// <param name="packageDir">兼容旧包的路径， 一般不需要</param>
        /// <param name="defaultStartPackageNode">是否启动公共包的多播道具服务</param>
        public static bool Init(IntPtr hAppWnd, string webkitDir,
            string cefKitDir, string packageDir = "", bool defaultStartPackageNode = false)
        {
            // Any exception, including those from the checks below, is caught and reported only as
            // a false return.
            bool result = true;
            try
            {
                if (hAppWnd == IntPtr.Zero)
                {
                    throw new ArgumentNullException("hAppWnd");
                }
                if (!Directory.Exists(webkitDir))
                    throw new DirectoryNotFoundException("webkitDir");
                if (!Directory.Exists(cefKitDir))
                    throw new DirectoryNotFoundException("cefKitDir");

                // An empty packageDir is allowed and skips the existence check.
                if (!string.IsNullOrEmpty(packageDir) && !Directory.Exists(packageDir))
                {
                    throw new DirectoryNotFoundException(packageDir);
                }
                // Arguments are checked even on repeat calls. The keep-alive check then uses the
                // packageDir passed now, not the stored _packageDir.
                if (_bInitialize)
                {
                    if (defaultStartPackageNode)
                    {
                        KitProcessHandler.CheckNodeKeepLive(packageDir);
                    }
                    return result;
                }
                // The flag is set only after the core starts successfully, so a failing core init
                // lets a later Init try again.
                _packageDir = packageDir;
                // _packageDir, assigned just above, keeps this call's value even when
                // WelneVia.Init then fails, and KeepCheckNodeAlive reads it.
                InternalPluginHelper.Init();
                KitProcessHandler.DefaultStartPackageNodeServer = defaultStartPackageNode;
                result = WelneVia.Init(hAppWnd, webkitDir, packageDir, cefKitDir);
                _bInitialize = result;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
        public static void UnInit()
        {
            WebComponentsMgr.UnInitialize();
            WelneVia.UnInit();
            /// 真机 网课插件会先执行 Release() 导致 SelraRex 对象被销毁后， 再被这里引用会出现 空指针
            if (UninitializeSelf_On_ApplicationQuit)
                QuariVikLib.Instance.ReleaseInPlayer();
            _bInitialize = false;
            IDGenerator.Reset();
            Event.UnRegister();
        }
        /// <summary>
        /// 释放相关资源
        /// </summary>
        public static void Release()
        {
            WebComponentsMgr.UnInitialize();
            WelneVia.UnInit();
            // Unlike UnInit, calls ReleaseInPlayer whatever UninitializeSelf_On_ApplicationQuit
            // holds.
            QuariVikLib.Instance.ReleaseInPlayer();
            _bInitialize = false;
            IDGenerator.Reset();
            Event.UnRegister();
        }
        /// <summary>
        /// 查询并确保道具服务保持开启
        /// </summary>
        public static void KeepCheckNodeAlive()
        {
            // Uses the packageDir stored by the last Init that reached a first start; it is empty
            // before that.
            KitProcessHandler.CheckNodeKeepLive(_packageDir);
        }
        /// <summary>
        /// 强制关闭所有道具服务
        /// </summary>
        public static void ForceCloseNode()
        {
            KitProcessHandler.ForceCloseNode();
        }
        /// <summary>
        /// 是否弹窗提示缺失道具服务
        /// </summary>
        public static bool external_dependency_node
        {
            get
            {
                return KitProcessHandler.external_dependency_node;
            }
            set
            {
                KitProcessHandler.external_dependency_node = value;
            }
        }
        /// <summary>
        /// 是否释放插件资源 on Application Quit
        /// </summary>
        public static bool UninitializeSelf_On_ApplicationQuit
        {
            get
            {
                return InternalPluginHelper.UntializeOnApplicationQuit;
            }
            set
            {
                InternalPluginHelper.UntializeOnApplicationQuit = value;
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static bool DefaultReleaseWindowProcInUnityEditorOnApplicationQuit { get; set; } = true;
        /// <summary>
        /// 日志输出开关
        /// </summary>
        public static bool logActive { set { LogUtil.active = value; } }

        /// <summary>
        /// Reads and writes UpdateTextureManager.Instance.UpdateRate directly and keeps no copy
        /// here.
        /// </summary>
        public static UpdateTextureRate UpdateTextureRate
        {
            get
            {
                return UpdateTextureManager.Instance.UpdateRate;
            }
            set
            {
                UpdateTextureManager.Instance.UpdateRate = value;
            }
        }
    }

}
