/*
 * Holds application settings that are read once from an INI file when the singleton instance is
 * constructed, then served through getters and read-only properties. In a player the file sits
 * beside the data folder, and in the Unity editor it sits in the project root. If the file is
 * absent, the field initialisers below stay in effect. Each value read from the file falls back to
 * the default passed to GetString when its section or key is missing.
 */
using System.IO;
using IniAnalyze;
using UnityEngine;

namespace RalvoRo
{
    public class AppConfig : Singleton<AppConfig>
    {
        /// <summary>
        /// 是否预览模式
        /// </summary>
        public bool AppIsPreView { get; set; }
        /// <summary>
        /// 下载课件的地址
        /// </summary>
        private string eleRequestURL = "http://materials-service.example/v0.1/materials/urls";
        /// <summary>
        /// 当前状态
        /// </summary>
        private string eleState = "PUBLISHED";
        /// <summary>
        /// 当前版本
        /// </summary>
        private string vmoduleVersion = "1.0.0.0";

        private const string USER_CONFIG_PATH = "conf.ini";

        /// <summary>
        /// 版本更新平台，测试直接写死
        /// </summary>
        private string channel = "Internal";

        //项目的Host地址
        private string csHost = "http://content-host.example";

        public AppConfig() {
            InitConfig();
        }

        private void InitConfig()
        {
            //先读配置文件
            string configFile = Application.dataPath + "/../conf.ini";

            //读取的配置文件
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
                // In the editor dataPath ends in Assets, so removing that segment yields the
                // project root: <project>/Assets becomes <project>/, and conf.ini is appended to
                // it.
                configFile = Application.dataPath.Replace("Assets", "") + USER_CONFIG_PATH;
            }

            if (!File.Exists(configFile))
            {
                // Returning early keeps the hard-coded defaults, and unlike the offline config no
                // warning is logged.
                return;
            }

            IniFile iniFile = new IniFile();
            iniFile.ParseIni(configFile, false);

            //更新模块版本号，清掉旧文件，复制新文件。
            vmoduleVersion = iniFile.GetString("Version", "VModule_Version", "1.0.0.0");
            channel = iniFile.GetString("Version", "Channel", "ONLINE");

            //课件下载信息
            eleRequestURL = iniFile.GetString("LabObjDownLoad", "IP", "Internal");
            eleState = iniFile.GetString("LabObjDownLoad", "Status", "ONLINE");

            //请求服务器host信息
            csHost = iniFile.GetString("Server", "CSHost", "http://content-host.example");
        }

        public string GetLabEleState()
        {
            return eleState;
        }
        public string GetLabEleRequestURL()
        {
            return eleRequestURL;
        }

        public string GetVModuleVersion()
        {
            return vmoduleVersion;
        }

        public string Channel{
            get { return channel; }
        }

        public string CSHost {
            get { return csHost; }
        }
    }
}
