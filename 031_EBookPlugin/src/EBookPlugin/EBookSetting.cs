/*
 * Holds the reader settings in a singleton backed by StreamingAssets/EBook/Setting.json. Init
 * reads the file and parses it into EBookSettingInfo. On success it passes the update-check flag
 * to ResFactory and, when a proxy is named, sets the CEF command line to use it. The properties
 * read and write the in-memory info, and SaveChanged writes it back as JSON. If the file is
 * missing or unreadable, the field defaults stay in effect.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;
using GarreLor;

namespace EBookPlugin
{
    public class EBookSetting
    {
        /// <summary>
        /// 搜索算法
        /// </summary>
        public string SearchType
        {
            get
            {
                return settingInfo.searchType;
            }
            set
            {
                settingInfo.searchType = value;
            }
        }

        /// <summary>
        /// 是否需要检查更新
        /// </summary>
        public bool IsNeedCheckResInfo
        {
            get
            {
                return settingInfo.isNeedCheckResInfo;
            }
            set
            {
                settingInfo.isNeedCheckResInfo = value;
            }
        }

        /// <summary>
        /// The address pinged for the online state
        /// </summary>
        public string PingAddress
        {
            get
            {
                return settingInfo.pingAddress;
            }
        }

        /// <summary>
        /// This path is appended directly to streamingAssetsPath, so it must keep its leading
        /// slash.
        /// </summary>
        string settingConfig = "/EBook/Setting.json";
        private static EBookSetting mInstance = new EBookSetting();
        EBookSettingInfo settingInfo = new EBookSettingInfo();
        private EBookSetting() { }

        public static EBookSetting GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new EBookSetting();
            }
            return mInstance;
        }

        public void Init()
        {
            string content = LoadConfig();

            // A missing or unreadable file keeps the defaults and skips the ResFactory and proxy
            // steps entirely.
            if (content == null)
            {
                return;
            }
            EBookSettingInfo mInfo = JsonConvert.DeserializeObject<EBookSettingInfo>(content);
            if (mInfo == null)
            {
                return;
            }
            // The whole object is replaced. Newtonsoft builds a fresh EBookSettingInfo, so keys
            // absent from the JSON take the field initializers.
            settingInfo = mInfo;
            // Only Init forwards this flag. Setting IsNeedCheckResInfo later changes the stored
            // value but does not tell ResFactory.
            ResFactory.Instance.IsCheckUpdate(IsNeedCheckResInfo);
            // The browser (090) reaches the encyclopedia hosts through the proxy the setting names (this machine).
            if (!string.IsNullOrEmpty(settingInfo.proxyServer))
            {
                CEF.WebPluginMgr.InitializeCommandline = "--proxy-server=" + settingInfo.proxyServer;
            }
        }


        public void SaveChanged()
        {
            string content = JsonConvert.SerializeObject(settingInfo);
            string path = Application.streamingAssetsPath + settingConfig;

            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // FileMode.Create truncates an existing file, so the saved JSON fully replaces the
                // old contents. Write errors are logged and swallowed, and the in-memory settings
                // stay as they were set.
                FileStream fs = new FileStream(path, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(content);
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                Debug.Log("write settingconfig fail");
            }
        }

        string LoadConfig()
        {
            try
            {
                string path = Application.streamingAssetsPath + settingConfig;
                if (!File.Exists(path))
                {
                    return null;
                }
                StreamReader sr = new StreamReader(path);
                string content = sr.ReadToEnd();
                sr.Close();

                return content;
            }
            catch (Exception e)
            {
                Debug.Log("read settingconfig fail");
                return null;
            }
        }


    }

    public class EBookSettingInfo
    {
        /// <summary>
        /// The field names are the JSON keys used on load and on save.
        /// </summary>
        public string searchType = "";
        public bool isNeedCheckResInfo = true;
        /// <summary>The address EBookMain pings to tell online from offline.</summary>
        public string pingAddress = "203.0.113.10";
        /// <summary>The proxy the reader's browser opens outside pages through (e.g. http://localhost:8107, the local server's web service).</summary>
        public string proxyServer = "";
    }
}
