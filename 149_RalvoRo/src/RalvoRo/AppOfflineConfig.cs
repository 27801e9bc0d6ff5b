/*
 * Reads the offline resource paths from offlineconf.ini beside the data folder when the singleton
 * instance is constructed. If the file is missing, a warning is logged and both paths stay null.
 * If the file exists but a key is missing, that path is an empty string.
 */
using System.IO;
using IniAnalyze;
using UnityEngine;

namespace RalvoRo
{
    public class AppOfflineConfig : Singleton<AppOfflineConfig>
    {
        /// <summary>
        /// AssetBuild资源路径
        /// </summary>
        public string OffLabFilePath { get; private set; }

        /// <summary>
        /// obj.zip资源路径
        /// </summary>
        public string OffLabObjPath{ get; private set; }

        public AppOfflineConfig() {
            Init();
        }

        private void Init()
        {
            string configFile = Application.dataPath + "/../offlineconf.ini";

            if (!File.Exists(configFile))
            {
                Debug.LogWarningFormat("[Config] offline config file:{0} does not exist!", configFile);
                return;
            }

            IniFile iniFile = new IniFile();
            iniFile.ParseIni(configFile, false);

            OffLabFilePath = iniFile.GetString("Path", "OffLabFile", string.Empty);
            OffLabObjPath = iniFile.GetString("Path", "OffLabObjPath", string.Empty);
        }
    }
}
