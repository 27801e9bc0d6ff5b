/*
 * Loads PluginConfig.json from StreamingAssets/LoginModule/ once, when the singleton is first
 * requested, and answers path and startup questions from it with built-in defaults. Each getter
 * falls back to a default when its setting is null or empty. A path starting with "/" is treated
 * as relative: the CSV path gets the StreamingAssets root prepended, while the prefab paths only
 * lose the slash.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;

namespace LoginModulePlugin
{
    public class PluginConfigMgr
    {
        /// <summary>
        /// Fields map to JSON keys through JsonProperty, and keys missing from the file keep these
        /// initial values.
        /// </summary>
        public class ConfigJsonData
        {
            [JsonProperty("OpenDlgAfterInited")]
            public bool mIsNeedOpen = false;
            [JsonProperty("CsvPath")]
            public string mCsvPath = null;
            [JsonProperty("PrefabPath")]
            public string mPrefabPath = null;

            [JsonProperty("PrefabPathForMobile")]
            public string mPrefabPathForMobile = null;
        }

        private static PluginConfigMgr mInstance = null;
        public static readonly string PLUGIN_CONFIG_FILE = "PluginConfig.json";
        private static readonly string PLUGIN_CONFIG_PATH = "/LoginModule/";

        /// <summary>
        /// The getters check this for null because deserializing the JSON text "null" gives null.
        /// </summary>
        private PluginConfigMgr.ConfigJsonData mSetting;
        public static PluginConfigMgr GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new PluginConfigMgr();
            }
            return mInstance;
        }
        private PluginConfigMgr()
        {
            mSetting = LoadConfig();
        }

        private ConfigJsonData LoadConfig()
        {
            // Built by plain concatenation, giving streamingAssetsPath +
            // "/LoginModule/PluginConfig.json".
            string jsonPath = Application.streamingAssetsPath + PLUGIN_CONFIG_PATH + PLUGIN_CONFIG_FILE;
            ConfigJsonData setting = new ConfigJsonData();
            if (string.IsNullOrEmpty(jsonPath))
            {
                return setting;
            }

            string content = null;
            // A missing file, an empty file or a parse error all leave the default settings, with
            // the parse error only logged. Their false flag means the dialog is not opened after
            // Initialize.
            if (File.Exists(jsonPath))
            {
                content = File.ReadAllText(jsonPath);
            }

            if (!string.IsNullOrEmpty(content))
            {

                try
                {
                    setting = JsonConvert.DeserializeObject<ConfigJsonData>(content);
                }
                catch (Exception e)
                {
                    Debug.Log("e:" + e.Message);
                }
            }
            return setting;
        }
        public string GetCsvPath()
        {
            if (mSetting == null || string.IsNullOrEmpty(mSetting.mCsvPath))
            {
                return Application.streamingAssetsPath + "/LoginModule/Localization/Localization_LoginModule.csv";
            }

            // For example, "/LoginModule/Lang.csv" becomes streamingAssetsPath +
            // "/LoginModule/Lang.csv", and any other value, such as an absolute path, is returned
            // as is.
            if (mSetting.mCsvPath.StartsWith("/"))
            {
                return Application.streamingAssetsPath + mSetting.mCsvPath;
            }
            return mSetting.mCsvPath;
        }
        public string GetPrefabPath()
        {
            if (mSetting == null || string.IsNullOrEmpty(mSetting.mPrefabPath))
            {
                return "LoginModule/Prefabs/DlgLoginPanel";
            }
            // For example, "/UI/Login" becomes "UI/Login"; only one leading slash is removed.
            if (mSetting.mPrefabPath.StartsWith("/"))
            {
                return mSetting.mPrefabPath.Substring(1);
            }
            return mSetting.mPrefabPath;
        }

        public string GetMobilePrefabPath()
        {
            if (mSetting == null || string.IsNullOrEmpty(mSetting.mPrefabPathForMobile))
            {
                return "Mobile/LoginModule/Prefabs/DlgLoginPanel";
            }
            if (mSetting.mPrefabPathForMobile.StartsWith("/"))
            {
                return mSetting.mPrefabPathForMobile.Substring(1);
            }
            return mSetting.mPrefabPathForMobile;
        }

        /// <summary>
        /// True is returned only when the settings object is null. A missing file gives default
        /// settings, whose flag is false.
        /// </summary>
        public bool IsOpenDlgAfterInited()
        {
            if (mSetting == null)
            {
                return true;
            }
            return mSetting.mIsNeedOpen;
        }
    }
}
